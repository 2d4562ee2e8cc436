// Stands in for the Unity engine (UnityEngine.UI): Button, Toggle and Slider driven by the EventSystems stand-in.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn != value) { m_IsOn = value; onValueChanged.Invoke(value); } }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) isOn = !isOn;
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
