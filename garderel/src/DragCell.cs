/*
 * Makes a UI cell clickable, long-pressable and draggable, reporting each gesture through event
 * lists. A drag moves the cell under the pointer within its parent, and on release the cell goes
 * back to its saved place. When swapable, the cell found under the pointer is passed to
 * onSwapable. LongPressTime doubles as the press flag, holding the press timestamp while pressed
 * and 0 otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;

[RequireComponent(typeof (RectTransform))]
public class DragCell : MonoBehaviour,
    IPointerClickHandler,
    IPointerDownHandler,
    IPointerUpHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
    // 父节点
    private Transform m_parent;

    // 本地坐标
    private Vector3 m_localPosition;

    private bool m_dragging;

    public bool draggle;

    public bool swapable;

    private const float LongPressDuration = 0.3f;

    // longpress展示
    private float LongPressTime;

    private PointerEventData m_ev;

    public bool LongPressBegin
    {
        // True while a press is held, since a recorded realtimeSinceStartup is taken to exceed one
        // second. A press within the first second after startup is not seen.
        get { return LongPressTime > 1.0f; }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public Param1Actions<PointerEventData> onClick = new Param1Actions<PointerEventData>();

    /// <summary>
    /// 按下事件
    /// </summary>
    public Param1Actions<PointerEventData> onPress = new Param1Actions<PointerEventData>();

    /// <summary>
    /// 释放事件
    /// </summary>
    public Param1Actions<PointerEventData> onRelease = new Param1Actions<PointerEventData>();

    /// <summary>
    /// 长按事件
    /// </summary>
    public Param1Actions<PointerEventData> onStationary = new Param1Actions<PointerEventData>();

    /// <summary>
    /// 拖拽事件
    /// </summary>
    public Param1Actions<PointerEventData> onDrag = new Param1Actions<PointerEventData>();

    public Param2Actions<PointerEventData, DragCell> onSwapable = new Param2Actions<PointerEventData, DragCell>();

    public ITouchMessage message { get; set; }

    /// <summary>
    /// 点击事件 
    /// </summary>
    public void OnPointerClick(PointerEventData ev)
    {
        // Clicks that ended a drag are ignored.
        if (ev.eligibleForClick && !ev.dragging)
        {
            onClick.Fire(ev);
        }
    }

    /// <summary>
    /// 点击按下的时间 然后延迟一下发送时间
    /// </summary>
    public void OnPointerDown(PointerEventData ev)
    {
        m_ev = ev;
        LongPressTime = Time.realtimeSinceStartup;
        onPress.Fire(ev);
    }

    /// <summary>
    /// 一段时间鼠标抬起
    /// </summary>
    public void OnPointerUp(PointerEventData ev)
    {
        LongPressTime = 0.0f;
        onRelease.Fire(ev);
    }

    /// <summary>
    /// 鼠标脱落
    /// </summary>
    public void OnPointerExit(PointerEventData ev)
    {
        OnPointerUp(ev);
    }

    /// <summary>
    /// 在动画结束后执行
    /// </summary>
    private void LateUpdate()
    {
        // Once the press is held past LongPressDuration, onStationary fires every frame until a
        // release or a drag clears LongPressTime.
        if (LongPressBegin && Time.realtimeSinceStartup > (LongPressTime + LongPressDuration))
        {
            onStationary.Fire(m_ev);
        }
    }

    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="sender"></param>
    public void OnBeginDrag(PointerEventData sender)
    {
        if (!draggle)
        {
            return;
        }
        if (m_dragging)
        {
            // A drag still in progress is restored first, so its saved parent and position are not
            // overwritten.
            ReleaseDrag();
        }
        m_dragging = true;
        m_parent = transform.parent;
        m_localPosition = transform.localPosition;
    }

    /// <summary>
    /// 拖拽中的类型
    /// </summary>
    /// <param name="ev"></param>
    public void OnDrag(PointerEventData ev)
    {
        // Any drag movement cancels a pending long press.
        LongPressTime = 0.0f;
        if (!m_dragging)
        {
            return;
        }
        Vector2 localPoint = Vector2.zero;
        RectTransform rt = transform.parent as RectTransform;
        if (rt)
        {
            // A RectTransform parent maps the screen point into its local space through the press
            // camera. Other parents go through the camera's world point.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, ev.position, ev.pressEventCamera, out localPoint);
            transform.localPosition = localPoint;
        }
        else
        {
            Vector3 worldPoint = ev.pressEventCamera.ScreenToWorldPoint(ev.position);
            transform.localPosition = transform.parent.worldToLocalMatrix.MultiplyPoint3x4(worldPoint);
        }
        onDrag.Fire(ev);
    }

    public void OnEndDrag(PointerEventData ev)
    {
        if (!m_dragging)
        {
            return;
        }
        DragCell hit = null;
        if (swapable)
        {
            // Raycasts the UI under the pointer with the GraphicRaycaster above this cell. The
            // first result outside this cell decides: hit becomes its DragCell ancestor, or null
            // if it has none. If every result belongs to this cell, hit stays this.
            var results = new System.Collections.Generic.List<RaycastResult>();
            transform.GetComponentInParent<GraphicRaycaster>().Raycast(ev, results);
            for (int i = 0; i < results.Count; i++)
            {
                GameObject go = results[i].gameObject;
                if (go)
                {
                    hit = go.GetComponentInParent<DragCell>();
                    if (hit != this)
                    {
                        break;
                    }
                }
            }
        }
        // The cell is restored before onSwapable fires, so listeners see it back in place. The
        // event fires even when the cell is not swapable, with hit null.
        ReleaseDrag();
        onSwapable.Fire(ev, hit);
    }

    public void ReleaseDrag()
    {
        if (m_dragging)
        {
            m_dragging = false;
            transform.SetParent(m_parent);
            transform.localPosition = m_localPosition;
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Losing application focus ends any drag and puts the cell back.
        if (!focus)
        {
            ReleaseDrag();
        }
    }
}
