/*
 * Forwards pointer and drag events from a UI rectangle to an optional ITouchMessage receiver and
 * adds a long-press signal. A press records its start time, a release, exit or drag clears it, and
 * each OnUpdate call reports OnStationary while the press is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
[RequireComponent(typeof(RectTransform))]
public class TouchMessageFrame : LSharpFrame, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler,
                         IBeginDragHandler, IDragHandler, IEndDragHandler
{
  const float LongPressDuration = .3f;
  /// <summary>
  /// Press start time from realtimeSinceStartup, or 0 when no press is held.
  /// </summary>
  float LongPressTime;
  PointerEventData m_ev;

  public bool LongPressBegin { get { return LongPressTime > 1f; } }

  #region ITouchMessage
  public ITouchMessage message { get; set; }

  public void OnPointerClick(PointerEventData ev)
  {
    if (message != null)
    {
      message.OnPointerClick(ev);
    }
  }

  public void OnPointerDown(PointerEventData ev)
  {
    m_ev = ev;
    LongPressTime = Time.realtimeSinceStartup;
    if (message != null)
    {
      message.OnPointerDown(ev);
    }
  }

  public void OnPointerUp(PointerEventData ev)
  {
    if (message != null)
    {
      message.OnPointerUp(ev);
    }
    OnPointerRelease();
  }

  public void OnPointerExit(PointerEventData ev)
  {
    OnPointerRelease();
    if (message != null)
    {
      message.OnPointerExit(ev);
    }
  }

  public void OnBeginDrag(PointerEventData ev)
  {
    if (message != null)
    {
      message.OnBeginDrag(ev);
    }
  }

  public void OnDrag(PointerEventData ev)
  {
    LongPressTime = 0f;
    if (message != null)
    {
      message.OnDrag(ev);
    }
  }

  public void OnEndDrag(PointerEventData ev)
  {
    if (message != null)
    {
      message.OnEndDrag(ev);
    }
  }
  #endregion

  /// <summary>
  /// Fires on every call once the hold passes 0.3 seconds, not just once. For example, a press at
  /// 12.0 reports from 12.31 onward until a release or drag resets the time.
  /// </summary>
  public void OnUpdate()
  {
    if (LongPressBegin && Time.realtimeSinceStartup > LongPressTime + LongPressDuration)
    {
      if (message != null)
      {
        message.OnStationary(m_ev);
      }
    }
  }

  void OnPointerRelease()
  {
    LongPressTime = 0f;
  }
}
}
