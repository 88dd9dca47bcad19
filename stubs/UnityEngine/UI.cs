// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events):
// only the members the scripts call. Nothing is drawn; the player example reads their state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    /// <summary>A listener that throws is logged and the others still run.</summary>
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) Host.Guard(() => c()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) Host.Guard(() => c(arg0)); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>
    /// There is no interactable state here. Host.Click invokes onClick on any active, enabled
    /// button, whereas Unity skips a button that is not interactable.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
        public int fontSize = 14;
    }

    public class Image : MonoBehaviour
    {
        float _fill = 1f;
        public Sprite sprite;
        public Sprite overrideSprite;
        public Color color = Color.white;
        public float fillAmount { get => _fill; set => _fill = Math.Max(0f, Math.Min(1f, value)); }
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    /// <summary>One field at a time has the focus; it loses it when it is deactivated.</summary>
    public class InputField : MonoBehaviour
    {
        internal static InputField focused;
        public string text = "";
        public bool isFocused => focused == this && isActiveAndEnabled;
        public void ActivateInputField() => focused = this;
        void OnDisable() { if (focused == this) focused = null; }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        int _value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>A new value is kept within the options and raises onValueChanged when it changes.</summary>
        public int value
        {
            get => _value;
            set
            {
                if (value == _value || options.Count == 0) return;
                _value = Math.Max(0, Math.Min(options.Count - 1, value));
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions() { options.Clear(); _value = 0; }
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        float _value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
