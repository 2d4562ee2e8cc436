/*
 * Sends each drag gesture of a scroll area to a single handler. At drag start, the event and the
 * dominant axis of its movement are passed to checkInner, which must be set before any drag. The
 * GuiScroll it returns, or this object when it returns null, receives BeginDrag, every Drag and
 * EndDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
public class GuiScrollParent : GuiScroll, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [System.NonSerialized]
    private System.Func<PointerEventData, MoveType, GuiScroll> m_checkInner;
    [System.NonSerialized]
    private GuiScroll m_processor;

    public System.Func<PointerEventData, MoveType, GuiScroll> checkInner
    {
        get { return m_checkInner; }
        set { m_checkInner = value; }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Other buttons never pick a handler, so their Drag and EndDrag calls are ignored.
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (!IsActive())
            return;

        var dragType = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y) ? MoveType.Hori : MoveType.Vert;
        m_processor = m_checkInner(eventData, dragType);
        if (m_processor == null)
            m_processor = this;
        m_processor.BeginDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_processor != null) {
            m_processor.EndDrag(eventData);
            m_processor = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_processor != null)
            m_processor.Drag(eventData);
    }
}
