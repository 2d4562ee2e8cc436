using UnityEngine;

// Progress bar: value (0..1) is the horizontal scale of the child "@fill".
public class GuiBar : MonoBehaviour
{
    float m_value;

    public float value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            transform.Find("@fill").localScale = new Vector3(value, 1, 1);
        }
    }
}
