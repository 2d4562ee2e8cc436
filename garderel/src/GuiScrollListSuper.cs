/*
 * Turns a uGUI scroll clip into a paged list that always comes to rest with one item at a snap
 * point. Drags arrive from the parent GuiClip. On release, the drag speed is projected forward to
 * pick a target index. LateUpdate then steps the content each frame: first it decays the fling
 * speed (Impluse), then it moves at a floor speed (Smooth) until it crosses the target and snaps
 * there. Whenever the transform moves, Constraint clamps the content to the list bounds and
 * recomputes the focused index, and the focus events fire around the display refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;

public class GuiScrollListSuper<TItem, TItemDef, TValue> : GuiBasicListSuper<TItem, TItemDef, TValue>,
                                                           IBeginDragHandler, IEndDragHandler
    where TItem: BehaviorWrapper, IListItemBase<TValue>
    where TItemDef: Component
{
    /// <summary>
    /// Speed of the slides started by SlidePrev, SlideNext and SlideTo.
    /// </summary>
    public float speed = 500f;
    /// <summary>
    /// Floor speed while snapping, and also the speed below which a fling changes from decaying to
    /// constant-speed snapping.
    /// </summary>
    public float extremum = 200f;
    /// <summary>
    /// Decay rate per second of the fling speed; v / dec is also the extra distance a release is
    /// projected to travel.
    /// </summary>
    public float dec = 5f;
    /// <summary>
    /// Largest number of items one fling may move away from the current focus.
    /// </summary>
    public int MaxInpulse = 5;
    /// <summary>
    /// Flips x, so a later item shifts the content left when horizontal and up when vertical.
    /// </summary>
    private static Vector2 sign = new Vector2(-1f, 1f);

    public Param1Actions<int> onFocus = new Param1Actions<int>();
    public Param1Actions<int> onLoseFocus = new Param1Actions<int>();
    public ParamActions onArrive = new ParamActions();
    private ClipState m_clipState;

    /// <summary>
    /// Target index of the running slide, or -1 when none is pending.
    /// </summary>
    protected int m_goto;
    protected int m_curFocus;
    protected int m_lastFocus;

    private GuiClip clip;
    private Vector2 lastPos;
    static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
    static Vector2 Div(Vector2 a, Vector2 b) { return new Vector2(a.x / b.x, a.y / b.y); }
    /// <summary>
    /// Needs a GuiClip on this object or a parent. The clip's movement is made unrestricted so that
    /// only Constraint bounds the content, and center becomes the anchored position at which item 0
    /// is snapped.
    /// </summary>
    public override void OnInitialize()
    {
        base.OnInitialize();
        clip = GetComponentInParent<GuiClip>();
        clip.movementType = ScrollRect.MovementType.Unrestricted;
        clip.onBeginDrag = this;
        clip.onEndDrag = this;

        coffset = Mul(logic.size, sign);
        center = 0.5f * (Mul(clipWindow.rect.size, -sign) + coffset);
    }
    public override void OnShow()
    {
        base.OnShow();
        lastPos = m_cachedRc.anchoredPosition;
        m_clipState = ClipState.Normal;
        m_goto = -1;
    }
    public override void OnHide()
    {
        // A slide still running when the list is hidden is finished at once, so the list reappears
        // at its target; onArrive does not fire here.
        if (m_goto >= 0) {
            var pos = m_cachedRc.anchoredPosition;
            var np = Mul(logic.size * m_goto, sign) + center;
            _SetPos(ref pos, np);
            m_cachedRc.anchoredPosition = pos;
            m_goto = -1;
        }
        base.OnHide();
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops any running slide and records the start position and time that OnEndDrag uses to
        // get the release speed.
        m_clipState = ClipState.Normal;
        lastPos = m_cachedRc.anchoredPosition;
        t = Time.time;
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        // Clears the clip's own inertia so that only the snapping logic moves the content.
        clip.velocity = Vector2.zero;
        v = (m_cachedRc.anchoredPosition - lastPos) / (Time.time - t);
        // A speed decaying by exp(-dec * t) still covers v / dec in total, so the release point is
        // pushed forward by that amount and converted to item units along the layout axis.
        var itemPos = Div(Mul(m_cachedRc.anchoredPosition - center + v / dec, sign), logic.size);
        m_goto = Mathf.RoundToInt(_GetPos(itemPos));
        // Example: focus 2, MaxInpulse 5 and a projection of 10 give a target of 7, which is then
        // clamped to the list; Max keeps the upper bound at 0 for an empty list.
        if (m_goto - m_curFocus > MaxInpulse)
            m_goto = m_curFocus + MaxInpulse;
        if (m_curFocus - m_goto > MaxInpulse)
            m_goto = m_curFocus - MaxInpulse;
        m_goto = Mathf.Clamp(m_goto, 0, Mathf.Max(values.Count - 1, 0));
        m_clipState = ClipState.Impluse;
    }

    virtual protected void LateUpdate()
    {
        if (values.Count <= 0)
            return;

        switch (m_clipState) {
        case ClipState.Smooth:
            DoSmooth();
            break;
        case ClipState.Impluse:
            DoImpulse();
            break;
        case ClipState.Normal: break;
        }

        if (transform.hasChanged) {
            transform.hasChanged = false;
            Constraint();
            // Both flags are always true, so every move fires onLoseFocus for the previous index
            // before the display refresh and onFocus for the new index after it.
            bool doLose = true;
            bool doFocus = true;
            if (doLose || m_curFocus != m_lastFocus)
                if (m_lastFocus >= 0)
                    onLoseFocus.Fire(m_lastFocus);
            logic.UpdateDisplayItem(true);
            transformChanged.Fire();

            if (doFocus || m_curFocus != m_lastFocus) {
                m_lastFocus = m_curFocus;
                if (m_lastFocus >= 0)
                    onFocus.Fire(m_lastFocus);
            }
        }
    }

    /// <summary>
    /// Returns true when the next frame's step reaches or passes the target, that is, when the
    /// distances to the target before and after the step have opposite signs or one is zero.
    /// Example: target 0, position 10, step -12 gives (-2)(10) = -20, so it arrives. It also
    /// overwrites lastPos.
    /// </summary>
    bool CheckArrive(int go, Vector2 offset)
    {
        lastPos = m_cachedRc.anchoredPosition;
        var target = Mul(logic.size * go, sign) + center;
        var cur = m_cachedRc.anchoredPosition + v * Time.deltaTime;
        return _GetPos(Mul(cur - target, lastPos - target)) <= 0;
    }

    /// <summary>
    /// Snaps the layout-axis coordinate to item at, stops all motion, clears the target and fires
    /// onArrive; Goto uses it to jump without animation.
    /// </summary>
    void Arrived(int at)
    {
        var pos = m_cachedRc.anchoredPosition;
        var np = Mul(logic.size * at, sign) + center;
        _SetPos(ref pos, np);
        m_cachedRc.anchoredPosition = pos;
        clip.velocity = Vector2.zero;
        m_goto = -1;
        m_clipState = ClipState.Normal;
        onArrive.Fire();
    }

    private void DoImpulse()
    {
        // Exponential decay, so the speed falls by the same factor per second at any frame rate.
        v *= 1 / Mathf.Exp(dec * Time.deltaTime);
        if (v.sqrMagnitude < extremum * extremum)
            m_clipState = ClipState.Smooth;
        DoSmooth();
    }

    private void DoSmooth()
    {
        // Keeps at least extremum speed toward the target so the content cannot creep to a halt
        // or move away before reaching it.
        var to = _GetPos(Mul(logic.size * m_goto, sign) + center - m_cachedRc.anchoredPosition);
        if (v.sqrMagnitude < extremum * extremum || _GetPos(v) * to < 0) {
            v = Vector2.zero;
            _SetPos(ref v, Vector2.one * Mathf.Sign(to) * extremum);
        }
        var offset = v * Time.deltaTime;
        if (CheckArrive(m_goto, offset)) {
            Arrived(m_goto);
        } else
            m_cachedRc.anchoredPosition += offset;
    }

    public override void SetValues(IList<TValue> values)
    {
        base.SetValues(values);
        // No onLoseFocus fires for an index of the old values.
        m_lastFocus = -1;
    }

    Vector2 center;
    Vector2 coffset;

    Vector2 v;
    float t;

    private void Constraint()
    {
        var pos = m_cachedRc.anchoredPosition;
        var c = Mul(m_cachedRc.anchoredPosition - center, sign);

        // Past the first item: snap back to center.
        if (_GetPos(c) < 0) {
            _SetPos(ref pos, center);
            m_cachedRc.anchoredPosition = pos;
        } else if (_GetPos(c - m_cachedRc.rect.size + logic.size) > 0) {
            _SetPos(ref pos, Mul(m_cachedRc.rect.size, sign) + center - coffset);
            m_cachedRc.anchoredPosition = pos;
        }

        var itemPos = Div(Mul(pos - center, sign), logic.size);
        // Rounds the layout-axis component half up to the nearest index; 2.5 gives 3 and 2.4 gives 2.
        m_curFocus = Mathf.FloorToInt(_GetPos(itemPos) + 0.5f);
    }

    float _GetPos(Vector2 pos)
    {
        switch (layout) {
        case LayoutType.Hori: return pos.x;
        case LayoutType.Vert: return pos.y;
        }
        return pos.x;
    }

    /// <summary>
    /// Copies only the layout-axis coordinate and leaves the other one untouched.
    /// </summary>
    void _SetPos(ref Vector2 pos, Vector2 np)
    {
        switch (layout) {
        case LayoutType.Hori: pos.x = np.x; break;
        case LayoutType.Vert: pos.y = np.y; break;
        }
    }
    /// <summary>
    /// Offset of the content from where item index would sit when snapped; it is zero when that
    /// item is at the snap point.
    /// </summary>
    public Vector2 Distance(int index)
    {
        var offset = Mul(logic.size * index, sign);
        return m_cachedRc.anchoredPosition - offset - center;
    }
    /// <summary>
    /// Starts a constant-speed slide to the previous item when one exists; SlideNext mirrors it in
    /// the opposite direction.
    /// </summary>
    public void SlidePrev()
    {
        if (m_curFocus - 1 >= 0) {
            m_goto = m_curFocus - 1;
            var vel = clip.velocity;
            _SetPos(ref vel, Mul(Vector2.one * speed, -sign));
            v = vel;
            m_clipState = ClipState.Smooth;
        }
    }

    public void SlideNext()
    {
        if (m_curFocus + 1 < values.Count) {
            m_goto = m_curFocus + 1;
            var vel = clip.velocity;
            _SetPos(ref vel, Mul(Vector2.one * speed, sign));
            v = vel;
            m_clipState = ClipState.Smooth;
        }
    }

    public void SlideTo(int offset)
    {
        // Clamps the index into the list and slides there unless that item already has focus.
        var to = Mathf.Clamp(offset, 0, values.Count - 1);
        if (m_curFocus != to) {
            m_goto = to;
            var vel = clip.velocity;
            _SetPos(ref vel, Mul(Vector2.one * speed, to > m_curFocus ? sign : -sign));
            v = vel;
            m_clipState = ClipState.Smooth;
        }
    }

    public void Goto(int index)
    {
        Arrived(index);
    }

    Vector2 displayCount {
        get {
            return new Vector2(displayRow, displayColumn);
        }
    }
}
