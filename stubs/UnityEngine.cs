// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, box raycasts, input,
// and Engine, the host's frame loop that calls Awake, Start, Update and OnDrawGizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public static T[] FindObjectsOfType<T>() where T : Object => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        bool active = true;

        public GameObject(string name) { this.name = name; all.Add(this); transform = AddComponent<Transform>(); }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() { var found = new List<T>(); Collect(transform, found); return found.ToArray(); }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children) Collect(child, found);
        }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public class MonoBehaviour : Behaviour
    {
        class Routine { public IEnumerator body; public float wait; }
        readonly List<Routine> routines = new List<Routine>();

        public void StartCoroutine(IEnumerator routine) { var r = new Routine { body = routine }; routines.Add(r); Step(r, 0); }
        public void StopAllCoroutines() => routines.Clear();
        internal void StepCoroutines(float dt) { foreach (var r in routines.ToArray()) Step(r, dt); }

        void Step(Routine r, float dt)
        {
            if ((r.wait -= dt) > 0) return;
            if (r.body.MoveNext()) r.wait = (r.body.Current as WaitForSeconds)?.seconds ?? 0;
            else routines.Remove(r);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position; Quaternion r = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        /// <summary>
        /// Only a direct child whose name matches exactly is found; Unity also accepts a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.name == childName);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public static Camera current;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract float Cast(Vector3 origin, Vector3 direction);
    }

    // An axis-aligned box around its transform's position; a ray starting inside does not hit it.
    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        internal override float Cast(Vector3 origin, Vector3 direction)
        {
            Vector3 min = transform.position + center - size / 2, max = transform.position + center + size / 2;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0) { if (origin[i] < min[i] || origin[i] > max[i]) return -1; continue; }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            direction = direction.normalized;
            if (direction.magnitude == 0) return false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Cast(origin, direction);
                if (d >= 0 && d <= maxDistance && (hit.collider == null || d < hit.distance))
                    hit = new RaycastHit { point = origin + direction * d, distance = d, collider = c };
            }
            return hit.collider != null;
        }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };
        /// <summary>
        /// An unknown name is added here and given the next index; Unity returns -1 for a layer
        /// that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName) { if (!layers.Contains(layerName)) layers.Add(layerName); return layers.IndexOf(layerName); }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public enum KeyCode { E, Space, Mouse1 }

    // The host presses and releases keys and sets axes; down and up states last one frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// An axis that was never set gives 0 here, and a set value is returned as is. Unity throws
        /// ArgumentException for an axis not set up in the Input Manager and smooths keyboard axes
        /// such as Horizontal and Vertical.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { held.Clear(); EndFrame(); axes.Clear(); }
    }

    public static class Time { public static float deltaTime; }
    public static class Application { public static bool isPlaying = true; }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
        /// <summary>
        /// These draw nothing here; Unity draws the ray or line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3, Vector3)>();
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to));
    }

    public class CanvasGroup : Component { public float alpha = 1; }
    public class AudioClip : Object { }
    public class Texture : Object { }

    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// No sound plays here; the clip is only recorded for the host to print.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Animator : Behaviour
    {
        public string state;
        public float normalizedTime;
        public void Play(string stateName, int layer, float time) { state = stateName; normalizedTime = time; }
        public void StopPlayback() { }
    }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ExecuteInEditModeAttribute : Attribute { }
    public class ContextMenuAttribute : Attribute { public ContextMenuAttribute(string itemName) { } }

    // The host's frame loop.
    public static class Engine
    {
        static IEnumerable<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled);

        static void Call(Component c, string method) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Application.isPlaying = true;
            Component[] pending;
            while ((pending = Object.FindObjectsOfType<Component>().Where(c => !c.awoken).ToArray()).Length > 0)
                foreach (var c in pending) { c.awoken = true; Call(c, "Awake"); }
            foreach (var b in Live().Where(b => !b.started).ToArray())
                if (b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().Where(b => b.started).ToArray())
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) b.StepCoroutines(deltaTime);
            Input.EndFrame();
        }

        public static void EditorFrame()
        {
            Application.isPlaying = false;
            foreach (var b in Live().Where(b => b.GetType().IsDefined(typeof(ExecuteInEditModeAttribute), true)).ToArray()) Call(b, "Update");
            Gizmos.lines.Clear();
            Camera.current = Camera.main;
            foreach (var b in Live().ToArray()) Call(b, "OnDrawGizmos");
            Camera.current = null;
        }

        // Empties the scene and the input, for a new scene in the same process.
        public static void Clear()
        {
            GameObject.all = new List<GameObject>();
            Input.Clear();
            AudioSource.played.Clear();
            Gizmos.lines.Clear();
        }
    }
}
