// Stand-in for UnityEngine.UI selectables (Unity engine, not available here): Selectable, Navigation, Button, Toggle, Slider, Dropdown with working values and events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;

        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        // Whether a player could use it now: interactable, enabled and on an active object.
        protected bool IsUsable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => UnityEventBase.Own(ref m_OnClick, this); set => m_OnClick = value; }

        // Host hook (the `click` command): a click as the player makes it; listener exceptions are logged as the event system does.
        public void Press()
        {
            if (!IsUsable()) return;
            try { onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => UnityEventBase.Own(ref m_OnValueChanged, this); set => m_OnValueChanged = value; }

        /// <summary>
        /// No ToggleGroup exists here; in Unity a group can switch other toggles off when this one
        /// turns on.
        /// </summary>
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => UnityEventBase.Own(ref m_OnValueChanged, this); set => m_OnValueChanged = value; }

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            // There is no wholeNumbers option here; Unity rounds the clamped value when it is on.
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        public DropdownEvent onValueChanged { get => UnityEventBase.Own(ref m_OnValueChanged, this); set => m_OnValueChanged = value; }

        public List<OptionData> options { get => m_Options ??= new List<OptionData>(); set { m_Options = value; RefreshShownValue(); } }

        // As in Unity: ignored while there are no options or when unchanged; clamped to the option range.
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        private void Set(int input, bool notify)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        /// <summary>
        /// Empty here; Unity writes the selected option's text and image into the caption.
        /// </summary>
        public void RefreshShownValue() { }
    }
}
