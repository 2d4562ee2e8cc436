// Stands in for the Unity engine (UnityEngine.UI): ScrollRect (drag moves the content, velocity carries it on) and GraphicRaycaster.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic }

        [SerializeField] RectTransform m_Content;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        // Only Unrestricted movement is played: the content is never pulled back into the view.
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public Vector2 velocity { get; set; }

        bool m_Dragging;
        Vector2 m_CursorStart, m_ContentStart, m_PrevPosition;

        RectTransform viewRect { get { return (RectTransform)transform; } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !m_Content) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_CursorStart);
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 cursor;
            if (!m_Dragging || !RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out cursor)) return;
            m_Content.anchoredPosition = m_ContentStart + cursor - m_CursorStart;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

        // While dragging the velocity follows the content; after it the content coasts on, slowing down.
        protected virtual void LateUpdate()
        {
            float dt = Time.deltaTime;
            if (!m_Content || dt <= 0) return;
            if (m_Dragging)
                velocity = (m_Content.anchoredPosition - m_PrevPosition) / dt;
            else if (velocity != Vector2.zero)
            {
                velocity *= Mathf.Pow(0.135f, dt);
                if (velocity.sqrMagnitude < 1) velocity = Vector2.zero;
                m_Content.anchoredPosition += velocity * dt;
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        // Screen-space overlay: the UI's world coordinates are screen pixels.
        public virtual Camera eventCamera { get { return null; } }

        // The active graphics below this object whose rect holds the point, top-most (last drawn) first.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
                if (graphics[i].IsActive() && RectTransformUtility.RectangleContainsScreenPoint(graphics[i].rectTransform, eventData.position, eventCamera))
                    resultAppendList.Add(new RaycastResult { gameObject = graphics[i].gameObject });
        }
    }
}
