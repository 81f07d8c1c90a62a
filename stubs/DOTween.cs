// Stand-in for DOTween (DG.Tweening): linear tweens, stepped each frame by a component of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Func<float, bool> step;
        Action complete;
        bool killed;
        public Tweener OnComplete(Action action) { complete = action; return this; }
        // A killed tween sets nothing more and does not complete.
        public void Kill() => killed = true;
        internal bool Step(float dt) { if (killed) return true; if (!step(dt)) return false; complete?.Invoke(); return true; }
    }

    public static class DOTween
    {
        static Runner runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Start(getter, setter, (from, t) => from + (endValue - from) * t, endValue, duration);

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Start(getter, setter, (from, t) => Vector3.Lerp(from, endValue, t), endValue, duration);

        public static Tweener To(Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            var end = Quaternion.Euler(endValue);
            return Start(getter, setter, (from, t) => Quaternion.Lerp(from, end, t), end, duration);
        }

        // Starts from the getter's value at the first step and sets the end value exactly at the last.
        static Tweener Start<T>(Func<T> getter, Action<T> setter, Func<T, float, T> lerp, T endValue, float duration)
        {
            if (runner == null || !GameObject.all.Contains(runner.gameObject)) runner = new GameObject("[DOTween]").AddComponent<Runner>();
            bool started = false;
            T from = default;
            float elapsed = 0;
            var tween = new Tweener();
            tween.step = dt =>
            {
                if (!started) { from = getter(); started = true; }
                elapsed += dt;
                bool done = elapsed >= duration;
                // The value always moves linearly here, while DOTween's default ease is OutQuad.
                setter(done ? endValue : lerp(from, elapsed / duration));
                return done;
            };
            runner.tweens.Add(tween);
            return tween;
        }

        class Runner : MonoBehaviour
        {
            internal readonly List<Tweener> tweens = new List<Tweener>();
            void Update() { foreach (var t in tweens.ToArray()) if (t.Step(Time.deltaTime)) tweens.Remove(t); }
        }
    }
}
