using UnityEngine;

// Progress bar: value (0..1) is the horizontal scale of the child "@fill".
public class GuiBar : MonoBehaviour
{
    public float value
    {
        get { return transform.Find("@fill").localScale.x; }
        set { transform.Find("@fill").localScale = new Vector3(value, 1, 1); }
    }
}
