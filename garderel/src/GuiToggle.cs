/*
 * An on/off button whose two child objects show its state. A click flips it; in a group without
 * forceToggle, a click can only turn it on. Turning on notifies the group, which switches every
 * other member off. Members join their group while enabled and leave it while disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class GuiToggle : MonoBehaviour, IPointerClickHandler, GuiToggleGroup.IEvent
{
    [SerializeField]
    private bool m_isOn;
    [SerializeField]
    private GuiToggleGroup m_group;
    [SerializeField]
    public GameObject active;
    [SerializeField]
    public GameObject disactive;

    public Util.Param1Actions<bool> onValueChanged = new Util.Param1Actions<bool>();

    /// <summary>
    /// Only a real change updates the visuals, informs the group and fires onValueChanged, so
    /// setting the same value does nothing.
    /// </summary>
    public bool isOn {
        get { return m_isOn; }
        set {
            if (m_isOn != value) {
                m_isOn = value;
                if (active)
                    active.SetActive(m_isOn);
                if (disactive)
                    disactive.SetActive(!m_isOn);
                if (m_isOn && group) {
                    group.Fire(this);
                }
                onValueChanged.Fire(m_isOn);
            }
        }
    }

    /// <summary>
    /// Moves membership from the old group to the new one.
    /// </summary>
    public GuiToggleGroup group {
        get { return m_group; }
        set {
            if (m_group != value) {
                if (m_group)
                    m_group.Rmv(this);
                m_group = value;
                if (m_group)
                    m_group.Add(this);
            }
        }
    }

    void OnEnable()
    {
        if (active)
            active.SetActive(m_isOn);
        if (disactive)
            disactive.SetActive(!m_isOn);
        if (group) {
            group.Add(this);
        }
    }

    void OnDisable()
    {
        if (group)
            group.Rmv(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!group || group.forceToggle)
            isOn = !m_isOn;
        else {
            if (!m_isOn)
                isOn = true;
        }
    }

    /// <summary>
    /// Called by the group when another member turns on.
    /// </summary>
    public void OnToggle(GuiToggle sender)
    {
        if (isOn)
            isOn = false;
    }
}
