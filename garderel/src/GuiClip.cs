/*
 * Extends the scroll area so that each drag phase is first handled by the scroll area and then
 * passed on to an optional listener held in the matching field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiClip : ScrollRect
{
    /// <summary>
    /// Any listener may be left null; the handler then skips the forwarding step.
    /// </summary>
    public UnityEngine.EventSystems.IBeginDragHandler onBeginDrag;
    public UnityEngine.EventSystems.IDragHandler onDrag;
    public UnityEngine.EventSystems.IEndDragHandler onEndDrag;

    public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        if (onBeginDrag != null)
            onBeginDrag.OnBeginDrag(eventData);
    }

    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (onDrag != null)
            onDrag.OnDrag(eventData);
    }

    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        if (onEndDrag != null)
            onEndDrag.OnEndDrag(eventData);
    }
}
