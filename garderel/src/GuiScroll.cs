/*
 * A scroll area that moves its content along one axis (moveType). It takes no drag events itself:
 * whoever owns the gesture (GuiScrollParent) calls BeginDrag, Drag and EndDrag, so that nested
 * scroll areas can share one gesture. After a drag the content glides on and slows down; the
 * content stays within the window, its left (Hori) or top (Vert) edge at most at the window's.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class GuiScroll : UIBehaviour
{
    public enum MoveType
    {
        Hori,
        Vert,
    }

    public RectTransform content;
    public MoveType moveType;
    private const float decelerationRate = 0.135f;

    private bool m_dragging;
    private Vector2 m_velocity;
    private Vector2 m_prevPos;
    private Vector2 m_pointerStart;
    private Vector2 m_contentStart;

    public RectTransform viewRect { get { return transform as RectTransform; } }

    public void StopMovement()
    {
        m_velocity = Vector2.zero;
    }

    public void BeginDrag(PointerEventData eventData)
    {
        StopMovement();
        m_dragging = RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_pointerStart);
        m_contentStart = content.anchoredPosition;
    }

    public void Drag(PointerEventData eventData)
    {
        Vector2 local;
        if (m_dragging && RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local))
            content.anchoredPosition = Clamp(m_contentStart + local - m_pointerStart);
    }

    public void EndDrag(PointerEventData eventData)
    {
        m_dragging = false;
    }

    void LateUpdate()
    {
        float dt = Time.deltaTime;
        if (content == null || dt <= 0)
            return;
        var pos = content.anchoredPosition;
        if (m_dragging)
        {
            m_velocity = (pos - m_prevPos) / dt;
        }
        else if (m_velocity != Vector2.zero)
        {
            m_velocity *= Mathf.Pow(decelerationRate, dt);
            if (m_velocity.sqrMagnitude < 1)
                m_velocity = Vector2.zero;
            pos = Clamp(pos + m_velocity * dt);
            content.anchoredPosition = pos;
        }
        m_prevPos = pos;
    }

    private Vector2 Clamp(Vector2 np)
    {
        var pos = content.anchoredPosition;
        var view = viewRect.rect.size;
        var size = content.rect.size;
        if (moveType == MoveType.Hori)
            pos.x = Mathf.Clamp(np.x, Mathf.Min(0, view.x - size.x), 0);
        else
            pos.y = Mathf.Clamp(np.y, 0, Mathf.Max(0, size.y - view.y));
        return pos;
    }
}
