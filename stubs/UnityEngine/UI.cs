// Stand-in for Unity's UI, events and TextMesh Pro packages (these machines lack Unity): images,
// buttons with their UnityEvent, toggles, sliders, texts and input fields.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// isOn is a bare field here that raises nothing, unlike Unity's Toggle, which fires
        /// onValueChanged.
        /// </summary>
        public bool isOn;
    }

    /// <summary>The value always stays within minValue..maxValue.</summary>
    public class Slider : Behaviour
    {
        private float _value, _minValue, _maxValue = 1;
        /// <summary>
        /// fillRect is never resized here, unlike Unity's Slider, which moves its anchors with the
        /// value.
        /// </summary>
        public RectTransform fillRect;
        public float value { get => _value; set => _value = Mathf.Clamp(value, _minValue, _maxValue); }
        public float minValue { get => _minValue; set { _minValue = value; this.value = _value; } }
        public float maxValue { get => _maxValue; set { _maxValue = value; this.value = _value; } }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
