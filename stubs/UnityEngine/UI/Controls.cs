// Stands in for the Unity engine (UnityEngine.UI): Button, Toggle (and ToggleGroup) and Slider driven by the EventSystems stand-in.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        // A press is taken by the button itself, not by a press handler above it.
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }

        [SerializeField] bool m_IsOn;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        // In a group, the others turn off before this one reports on; without allowSwitchOff the last one on stays on.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value || !value && group != null && !group.allowSwitchOff && !group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        protected override void OnEnable() { if (group != null) group.toggles.Add(this); }
        protected override void OnDisable() { if (group != null) group.toggles.Remove(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal bool AnyOtherOn(Toggle toggle) => toggles.Exists(t => t != toggle && t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value != value) { m_Value = value; onValueChanged.Invoke(value); }
            }
        }
    }
}
