// Stand-in for Unity's UI package (UnityEngine.UI): RawImage, Image and Slider.
using System;

namespace UnityEngine.UI
{
    public class RawImage : Behaviour { public Texture texture; }
    public class Image : Behaviour { public Color color; }

    // The value stays within 0..1; onValueChanged fires when it changes.
    public class Slider : Behaviour
    {
        float current;
        public readonly SliderEvent onValueChanged = new SliderEvent();
        public float value { get => current; set { value = Mathf.Clamp(value, 0, 1); if (value == current) return; current = value; onValueChanged.Invoke(value); } }

        public class SliderEvent
        {
            Action<float> listeners;
            public void AddListener(Action<float> listener) => listeners += listener;
            internal void Invoke(float value) => listeners?.Invoke(value);
        }
    }
}
