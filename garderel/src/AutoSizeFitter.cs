/*
 * Keeps a target RectTransform sized to this object's size plus a margin, checked every
 * LateUpdate, in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自适应更改大小
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (RectTransform))]
public class AutoSizeFitter : MonoBehaviour
{
    [System.Flags]
    public enum Layout
    {
        Width = 1,
        Height = 2,
    }

    public RectTransform target;

    public int type;

    public Vector2 append;

    public Vector2 minSize;

    //宽高
    private int m_width, m_height;

    //当前组件
    private RectTransform m_cachedRc;

    private void OnEnable()
    {
        m_cachedRc = GetComponent<RectTransform>();
        m_width = Mathf.RoundToInt(m_cachedRc.sizeDelta.x);
        m_height = Mathf.RoundToInt(m_cachedRc.sizeDelta.y);
        Notify();
    }

    // 初始化不能检测到 手动更新
    private void LateUpdate()
    {
        // Sizes are compared as rounded ints, so sub-pixel changes do not trigger a resize.
        if (m_width != Mathf.RoundToInt(m_cachedRc.sizeDelta.x) ||
            m_height != Mathf.RoundToInt(m_cachedRc.sizeDelta.y))
        {
            m_width = Mathf.RoundToInt(m_cachedRc.sizeDelta.x);
            m_height = Mathf.RoundToInt(m_cachedRc.sizeDelta.y);
            Notify();
        }
    }

    private void Notify()
    {
        if (target)
        {
            // type is a bit mask of Layout flags that selects which axes follow. Each selected
            // axis becomes own size plus append, never below minSize: width 200 with append 20 and
            // minimum 300 gives 300, while width 400 gives 420.
            if ((type & (int) Layout.Width) != 0)
            {
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                    append.x + m_width > minSize.x ? append.x + m_width : minSize.x);
            }
            if ((type & (int) Layout.Height) != 0)
            {
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    append.y + m_height > minSize.y ? append.y + m_height : minSize.y);
            }
        }
    }
}
