/*
 * Drives a one-dimensional swipe carousel of count items spaced delta apart, reporting the scroll
 * offset and the focused item to a listener. Drag calls move the offset directly. On release, the
 * drag speed becomes a decaying impulse, and Update turns it into a constant-speed glide that
 * snaps onto an item. Update must run every frame for glides to move and for focus changes to be
 * reported.
 */
using UnityEngine;

/// <summary>
/// 3D滑动的对象 2D靠moibleScale
/// </summary>
public class Drag3DObj
{
    public float dec = 1;

    // count 滑动的个数 ，每个滑动的delta 点击的偏移度让他弹回到一定的数值
    private int count;
    private float delta;
    private float m_decelerationRate = 0.8f;
    private float m_offset;
    private float m_velocity;
    /// <summary>
    /// Speed below which an impulse stops decaying and becomes a constant glide. Initialize sets it
    /// to delta per second.
    /// </summary>
    private float m_extremum;
    private int m_to;
    private int m_lastFocus;
    private ClipState m_clipState;
    private float t;
    private float lastPos;
    public I3DDragListener listener;

    public void Initialize(int count, float delta, float offset)
    {
        this.count = count;
        this.delta = delta;
        m_offset = offset;
        m_velocity = 0.0f;
        m_extremum = delta;
        m_lastFocus = -1;
        m_clipState = ClipState.Normal;
    }

    /// <summary>
    /// 拖拽的偏移量
    /// </summary>
    public float offset
    {
        get { return m_offset; }

        // Clamps to 0 through (count-1)*delta. The value is stored only inside the listener call,
        // so offset changes only while a listener is set.
        set
        {
            if (value < 0.0f)
            {
                value = 0.0f;
            }
            if (value > (count - 1) * delta)
            {
                value = (count - 1) * delta;
            }
            if (listener != null)
            {
                listener.OnSlipping(m_offset = value);
            }
        }
    }

    /// <summary>
    /// 拖的量：和屏幕偏移量有关
    /// </summary>
    public void Update()
    {
        // 拖拽状态
        switch (m_clipState)
        {
            case ClipState.Impluse:
                DoImpluse();
                break;

            case ClipState.Smooth:
                DoSmooth();
                break;
        }

        // Focus events fire only when the nearest item changes. m_lastFocus starts at -1, so the
        // first Update sends OnFocus without OnLoseFocus.
        int focus = CenterAt(m_offset);
        if (focus != m_lastFocus)
        {
            if (m_lastFocus >= 0 && listener != null)
            {
                listener.OnLoseFocus(m_lastFocus);
            }
            m_lastFocus = focus;
            if (m_lastFocus >= 0 && listener != null)
            {
                listener.OnFocus(m_lastFocus);
            }
        }
    }

    public void OnBeginDrag(Vector2 screenPos)
    {
        m_clipState = ClipState.Normal;
        lastPos = offset;
        t = Time.time;
    }

    public void OnDrag(Vector2 screenPos, Vector2 deltaMov)
    {
        offset += deltaMov.x;
        m_clipState = ClipState.Normal;
    }

    public void OnEndDrag(Vector2 screenPos)
    {
        // Average speed over the whole drag. The target is where exponential decay at rate dec
        // comes to rest, offset + v/dec: offset 250, speed 320, dec 1 and delta 100 give 570,
        // which is item 6, capped at count-1.
        m_velocity = (offset - lastPos) / (Time.time - t);
        m_to = CenterAt(offset + m_velocity / dec);
        m_clipState = ClipState.Impluse;
    }

    // 激烈
    private void DoImpluse()
    {
        m_velocity *= 1f / Mathf.Exp(dec * Time.deltaTime);

        // 如果速度小于极限值
        if (Mathf.Abs(m_velocity) < m_extremum)
        {
            // Below the threshold the glide continues at 2*delta per second, heading for the
            // target item.
            m_velocity = Mathf.Sign(m_to * delta - offset) * delta * 2;
            m_clipState = ClipState.Smooth;
        }
        DoSmooth();
    }

    // 平滑 匀速到m_To
    private void DoSmooth()
    {
        var dt = Time.deltaTime;
        var ds = m_velocity * dt;
        // The product is zero or negative when this step reaches or crosses the target position,
        // so the offset snaps onto it instead of overshooting.
        if ((offset + ds - m_to * delta) * (offset - m_to * delta) <= 0.0f)
        {
            offset = m_to * delta;
            m_clipState = ClipState.Normal;
        }
        else
        {
            offset += ds;
        }
    }

    public void SlidePrev()
    {
        int current = CenterAt(m_offset);
        if (current > 0)
        {
            m_to = current - 1;
            m_velocity = -delta * 2;
            m_clipState = ClipState.Smooth;
        }
    }

    public void SlideNext()
    {
        int current = CenterAt(m_offset);
        if (current < count - 1)
        {
            m_to = current + 1;
            m_velocity = delta * 2;
            m_clipState = ClipState.Smooth;
        }
    }

    public void SlideTo(int offset, float time = 0.5f)
    {
        if (offset < 0 || offset >= count)
        {
            return;
        }
        m_to = offset;
        // offset is an item index here. The speed covers the distance in time seconds: item 1 to 4
        // with delta 100 and time 0.5 gives 600 per second.
        m_velocity = (m_to - CenterAt(m_offset)) * delta / time;
        m_clipState = ClipState.Smooth;
    }

    public void Goto(int index)
    {
        m_clipState = ClipState.Normal;
        m_velocity = 0;
        offset = delta * Mathf.Clamp(index, 0, count - 1);
    }

    /// <summary>
    /// 根据offest计算出按照多少度数添加index
    /// </summary>
    /// <param name="offset"></param>
    /// <returns></returns>
    private int CenterAt(float offset)
    {
        // Nearest item: offset 260 with delta 100 gives 2.6, rounded to 3 and clamped to 0 through
        // count-1.
        return Mathf.Clamp(Mathf.RoundToInt(offset / delta), 0, count - 1);
    }
}
