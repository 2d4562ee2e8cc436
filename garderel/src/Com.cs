/*
 * A tweening MonoBehaviour that advances a normalised progress factor over time and pushes it into
 * a set of value animators, which write position, rotation, scale, a whole transform pose, a
 * texture offset or a UI colour. Play stamps the start time and direction, then LateUpdate calls
 * Advance each frame. Advance moves the factor by elapsed time, applies the Once, Loop or PingPong
 * rule, then runs Sample over every Impl, and each Impl eases the factor before writing its
 * target. Stop disables the component, which ends the per-frame updates. The UITweener subclasses
 * at the end each blend a single property through an OnStep(factor) override.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
public class Tweener : MonoBehaviour
{
    #region 各向主题
    /// <summary>
    /// Axis mask for the Impls that take a mask. Zero (XYZ) means all axes, and the single-axis
    /// values are bit flags, so XZ = 1|4 = 5 writes x and z and keeps the old y.
    /// </summary>
    public enum XYZ
    {
        XYZ = 0,
        X = 1,
        Y = 2,
        Z = 4,
        XY = X | Y,
        XZ = X | Z,
        YZ = Y | Z
    }

    #endregion

    #region 方程枚举
    /// <summary>
    /// Easing shape that Impl.Sample applies to the raw 0..1 factor before it reaches OnStep.
    /// </summary>
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut
    }
    #endregion

    #region style枚举
    /// <summary>
    /// Once clamps the factor and stops at an end, Loop wraps it back into 0..1, and PingPong
    /// reflects it and reverses the direction.
    /// </summary>
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }
    #endregion

    #region 代理
    public delegate bool StepManual(float factor, float scale);
    #endregion

    [SerializeField] public Style style = Style.Once;
    [SerializeField] public bool ignoreTimeScale = true;
    /// <summary>
    /// Seconds added to the start time by Play. Advance returns early until the clock reaches that
    /// time.
    /// </summary>
    [SerializeField] public float delay = 0;
    [SerializeField] public bool autoPlay = false;
    /// <summary>
    /// Signed change of the factor per second. Its magnitude is 1/duration and its sign is the
    /// playback direction; Play, ContinuePlay and PingPong flip the sign.
    /// </summary>
    [SerializeField] private float m_amountPerDelta =  1f;
    [SerializeField] private float m_duration = 1f;
    /// <summary>
    /// Clock time at which progress begins: the time Play was called plus delay, on real or scaled
    /// time according to ignoreTimeScale.
    /// </summary>
    [NonSerialized] private float m_startTime;
    /// <summary>
    /// Clock reading at the previous Advance. Elapsed time is measured from it, so it must use the
    /// same clock as m_startTime.
    /// </summary>
    [NonSerialized] private float m_last;
    /// <summary>
    /// Current progress, kept within 0..1 after each Advance and passed to every Impl by Sample.
    /// </summary>
    [NonSerialized] private float m_tweenFactor;
    [NonSerialized] private bool m_playing;
    #region 需要子类重写的方法；

    protected virtual void OnStep(float multi,float orign)
    {
    }

    protected virtual void OnBegin()
    {
        for (int i = 0; i < Count; i++) Get(i).Begin(this);
        onBegin.Fire();
    }
    protected virtual void OnStop()
    {
        onStop.Fire();
    }
    #endregion
    #region 值方式 impl

    /// <summary>
    /// Add sorts Impls into these lists by runtime type. Sample, Get and Count all walk them in
    /// this same order: base, position, rotation, scale, transform, UV, colour.
    /// </summary>
    [SerializeField] private List<Impl> m_bases = new List<Impl>();
    [SerializeField] private List<TweenerPosition> m_tps = new List<TweenerPosition>();
    [SerializeField] private List<TweenerRotation> m_trs = new List<TweenerRotation>();
    [SerializeField] private List<TweenerScale> m_tss = new List<TweenerScale>();
    [SerializeField] private List<TweenerTransform> m_tts = new List<TweenerTransform>();
    [SerializeField] private List<TweenerUV> m_tuvs = new List<TweenerUV>();
    [SerializeField] private List<TweenColor> m_tclrs = new List<TweenColor>();
    /// <summary>
    /// Total number of Impls across all typed lists; valid Get indices run from 0 to Count-1.
    /// </summary>
    public int Count
    {
        get {
            return m_bases.Count + m_tps.Count + m_trs.Count + m_tss.Count + m_tts.Count + m_tuvs.Count + m_tclrs.Count;
        }
    }

    /// <summary>
    /// Maps one flat index across the lists in declaration order, subtracting each list's size in
    /// turn. With 2 base entries and 3 positions, index 4 becomes 4-2=2, which is below 3, so
    /// m_tps[2] is returned. An index that is negative or at least Count returns null.
    /// </summary>
    public Impl Get(int index)
    {
        if (index < m_bases.Count) return m_bases[index];
        if ((index -= m_bases.Count) < m_tps.Count) return m_tps[index];
        if ((index -= m_tps.Count) < m_trs.Count) return m_trs[index];
        if ((index -= m_trs.Count) < m_tss.Count) return m_tss[index];
        if ((index -= m_tss.Count) < m_tts.Count) return m_tts[index];
        if ((index -= m_tts.Count) < m_tuvs.Count) return m_tuvs[index];
        if ((index -= m_tuvs.Count) < m_tclrs.Count) return m_tclrs[index];
        return null;
    }

    /// <summary>
    /// Dispatches on runtime type, so a subclass of one of the concrete Impls lands in that type's
    /// list. Any other Impl goes to m_bases.
    /// </summary>
    public void Add(Impl impl)
    {
        if (impl is TweenerPosition)
        {
            m_tps.Add(impl as TweenerPosition);
        }
        else if (impl is TweenerRotation)
        {
            m_trs.Add(impl as TweenerRotation);
        }
        else if (impl is TweenerScale)
        {
            m_tss.Add(impl as TweenerScale);
        }
        else if (impl is TweenerTransform)
        {
            m_tts.Add(impl as TweenerTransform);
        }
        else if (impl is TweenerUV)
        {
            m_tuvs.Add(impl as TweenerUV);
        }
        else if (impl is TweenColor)
        {
            m_tclrs.Add(impl as TweenColor);
        }
        else
        {
            m_bases.Add(impl);
        }
    }
    /// <summary>
    /// Uses the same type dispatch as Add, so an Impl is looked for in the list it was added to. An
    /// Impl not present leaves every list unchanged.
    /// </summary>
    public void Rmv(Impl impl)
    {
        if (impl is TweenerPosition)
        {
            m_tps.Remove(impl as TweenerPosition);
        }
        else if (impl is TweenerRotation)
        {
            m_trs.Remove(impl as TweenerRotation);
        }
        else if (impl is TweenerScale)
        {
            m_tss.Remove(impl as TweenerScale);
        }
        else if (impl is TweenerTransform)
        {
            m_tts.Remove(impl as TweenerTransform);
        }
        else if (impl is TweenerUV)
        {
            m_tuvs.Remove(impl as TweenerUV);
        }
        else if (impl is TweenColor)
        {
            m_tclrs.Remove(impl as TweenColor);
        }
        else
        {
            m_bases.Remove(impl);
        }
    }
    #endregion
    #region 接口
    /// <summary>
    /// 如果单位化，duration应该为位移/速度
    /// </summary>
    public float duration { get { return m_duration; } set { if (!Mathf.Approximately(m_duration, value)) { m_duration = value > 0 ? value : 1f; m_amountPerDelta = 1f / m_duration; } } }

    /// <summary>
    /// Setting true restarts forward from factor 0 through Play, and setting false calls Stop.
    /// Assigning the current value does nothing, so it neither restarts nor fires callbacks.
    /// </summary>
    public bool playing
    {
        get {
            return m_playing;
        }
        set
        {
            if (playing != value)
            {
                m_playing = value;
                if (m_playing)
                {
                    Play(true);
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    #endregion
    #region event
    /// <summary>
    /// onBegin fires from OnBegin inside Play, onStop from Stop, and onOnce each time a Loop or
    /// PingPong cycle crosses an end.
    /// </summary>
    public Util.ParamActions onBegin = new Util.ParamActions();
    public Util.ParamActions onStop = new Util.ParamActions();
    public Util.ParamActions onOnce = new Util.ParamActions();
    #endregion
    #region impl
    /// <summary>
    /// One animated value. Sample eases the factor, optionally maps it through a curve into a
    /// multiplier, then hands both to stepManual or to the subclass OnStep.
    /// </summary>
    public class Impl
    {
        #region impl 常量
        private const float pi2 = 6.28318548f;
        #endregion
        #region impl 属性
        [SerializeField] public Method method = Method.Linear;
        [SerializeField] public bool useCurve;
        /// <summary>
        /// Default curve rises from 0 to 1. It is only read when useCurve is set, and its output
        /// becomes the scale argument rather than replacing the factor.
        /// </summary>
        [SerializeField, HideInInspector] public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
        /// <summary>
        /// When set, Sample returns immediately and the target keeps its last written value.
        /// </summary>
        [NonSerialized] public bool disable;
        /// <summary>
        /// Optional override step receiving the eased factor and the multiplier. Returning true
        /// suppresses OnStep, and returning false lets OnStep run as well.
        /// </summary>
        [NonSerialized] public Func<float, float, bool> stepManual;
        #endregion
        #region impl 需重写方法
        protected virtual void OnBegin(Tweener tweener)
        {
        }
        protected virtual void OnStop(Tweener tweener)
        {
        }
        protected virtual void OnStep(Tweener tweener, float factor, float scale)
        {
        }
        #endregion
        #region impl 方法
        public void Begin(Tweener tweener) { OnBegin(tweener); }
        public void Sample(Tweener tweener, float val)
        {
            if (disable) return;
            #region 处理方程 曲线
            // Worked values at a raw factor of 0.5: EaseIn gives 1-sin(π/4)≈0.293, and EaseOut
            // gives sin(π/4)≈0.707. Linear and any unlisted value pass the factor through
            // unchanged.
            switch (method)
            {
                case Method.EaseIn:
                    val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                    break;
                case Method.EaseOut:
                    val = Mathf.Sin(0.5f * Mathf.PI * val);
                    break;
                case Method.EaseInOut:
                    // Subtracting sin(2πt)/2π keeps both ends fixed and flattens them. At 0.25
                    // this gives 0.25-1/(2π)≈0.091, and at 0.5 the sine term is zero, so the
                    // result is 0.5.
                    val -= Mathf.Sin(val * pi2) / pi2;
                    break;
                case Method.BounceIn:
                    val = BounceLogic(val);
                    break;
                case Method.BounceOut:
                    // Mirrors BounceLogic in time and value, so the bounces fall at the start of
                    // the motion instead of the end.
                    val = 1f - BounceLogic(1f - val);
                    break;
            }
            // The multiplier stays 1 unless a curve is enabled and present. The eased factor, not
            // the raw one, is what the curve is evaluated at.
            float multi = 1;
            if (useCurve)
            {
                if (animationCurve != null)
                {
                    multi = animationCurve.Evaluate(val);
                }
            }
            #endregion
            #region step
            // A manual step that returns true replaces the built-in step for this sample.
            if (stepManual != null && stepManual(val, multi))
            {
            }
            else
            {
                OnStep(tweener, val, multi);
            }
            #endregion
        }
        /// <summary>
        /// Piecewise parabolas over segments ending at 1/2.75, 2/2.75, 2.5/2.75 and 1. Each later
        /// segment is centred at its midpoint with a floor of 0.75, 0.9375 and 0.984375. For
        /// example, 0.818181 sits at the third vertex and returns 0.9375.
        /// </summary>
        private float BounceLogic(float val)
        {
            if (val < 0.363636f)	// 0.363636 = (1/ 2.75)
            {
                val = 7.5685f * val * val;
            }
            else if (val < 0.727272f)	// 0.727272 = (2/ 2.75)
            {

                val -= 0.545454f;	// 0.545454f = (1.5f / 2.75f)
                val = 7.5625f * val * val + 0.75f;
            }
            else if (val < 0.90909f)	// 0.90909 = (2.5/ 2.75)
            {
                val -= 0.818181f;  // 0.818181 = (2.25 / 2.75)
                val = 7.5625f * val * val + 0.9375f;
            }
            else
            {
                val -= 0.9545454f; // 0.9545454 = (2.625f / 2.75f)
                val = 7.5625f * val * val + 0.984375f;
            }
            return val;
        }
        /// <summary>
        /// Copies only the masked components of newV into oldV. For example, with mask Y, old
        /// (1,2,3) and new (7,8,9), the result is (1,8,3).
        /// </summary>
        protected Vector3 PXYZ(XYZ xyz, Vector3 oldV, Vector3 newV)
        {
            if (xyz == XYZ.XYZ) return newV;
            else
            {
                if ((xyz & XYZ.X) == XYZ.X)
                {
                    oldV.x = newV.x;
                }
                if ((xyz & XYZ.Y) == XYZ.Y)
                {
                    oldV.y = newV.y;
                }
                if ((xyz & XYZ.Z) == XYZ.Z)
                {
                    oldV.z = newV.z;
                }
                return oldV;
            }
        }
        #endregion
    }
    /// <summary>
    /// Blends a local or anchored position between from and to, filtered by the axis mask.
    /// </summary>
    [Serializable]
    public class TweenerPosition : Impl
    {
        [SerializeField] public XYZ xyz = XYZ.XYZ;
        [SerializeField] public Transform transform;
        [SerializeField] public Vector3 from;
        [SerializeField] public Vector3 to;
        protected override void OnBegin(Tweener tweener)
        {
            if (!transform) transform = tweener.transform;
        }

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            // Both endpoints are multiplied by the curve multiplier. With from (0,0,0), to
            // (10,0,0), factor 0.5 and multiplier 0.5, the result is (2.5,0,0).
            var v = (from * (1f - factor) + to * factor) * scale;
            // A RectTransform is moved by anchoredPosition, so UI elements animate relative to
            // their anchors; other transforms use localPosition.
            var rect = transform as RectTransform;
            if (rect != null)
                rect.anchoredPosition = (xyz == XYZ.XYZ) ? v : PXYZ(xyz, rect.anchoredPosition, v);
            else transform.localPosition = (xyz == XYZ.XYZ) ? v : PXYZ(xyz, transform.localPosition, v);
        }
    }
    /// <summary>
    /// Blends Euler angles linearly between from and to, so going from 0 to 350 degrees sweeps
    /// through 175 rather than taking the short way round.
    /// </summary>
    [Serializable]
    public class TweenerRotation : Impl
    {
        [SerializeField] public XYZ xyz = XYZ.XYZ;
        [SerializeField] public Transform transform;
        [SerializeField] public Vector3 from;
        [SerializeField] public Vector3 to;
        protected override void OnBegin(Tweener tweener)
        {
            if (!transform) transform = tweener.transform;
        }

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            var v = (from * (1f - factor) + to * factor) * scale;
            // With all axes, the rotation is built fresh from the blended angles. With a mask, the
            // current localEulerAngles are read back and only the masked axes are replaced.
            if (xyz == XYZ.XYZ)
                transform.localRotation = Quaternion.Euler(v);
            else transform.localEulerAngles = PXYZ(xyz, transform.localEulerAngles, v);
        }
    }
    /// <summary>
    /// Blends localScale between from and to, which both default to one. The curve multiplier
    /// scales the result, so a curve output of 0 collapses the object.
    /// </summary>
    [Serializable]
    public class TweenerScale : Impl
    {
        [SerializeField] public XYZ xyz = XYZ.XYZ;
        [SerializeField] public Transform transform;
        [SerializeField] public Vector3 from = Vector3.one;
        [SerializeField] public Vector3 to = Vector3.one;
        protected override void OnBegin(Tweener tweener)
        {
            if (!transform) transform = tweener.transform;
        }

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            var v = (from * (1f - factor) + to * factor) * scale;
            if (xyz == XYZ.XYZ)
                transform.localScale = v;
            else transform.localScale = PXYZ(xyz, transform.localScale, v);
        }
    }
    /// <summary>
    /// Moves a transform from a pose recorded at OnBegin toward the live pose of the to transform,
    /// blending position, scale and rotation at once.
    /// </summary>
    [Serializable]
    public class TweenerTransform : Impl
    {
        [SerializeField] public Transform transform;
        [SerializeField] public Transform from;
        [SerializeField] public Transform to;
        [NonSerialized] private Vector3 m_tmpPos;
        [NonSerialized] private Quaternion m_tmpRot;
        [NonSerialized] private Vector3 m_tmpScale;
        protected override void OnBegin(Tweener tweener)
        {
            if (!transform) transform = tweener.transform;
            m_tmpPos = transform.position;
            m_tmpRot = transform.rotation;
            m_tmpScale = transform.localScale;
        }

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            // With no target nothing is written. Rotation uses Slerp, while only the position is
            // multiplied by the curve multiplier.
            if (to)
            {
                transform.position = (m_tmpPos * (1f - factor) + to.position * factor) * scale;
                transform.localScale = m_tmpScale * (1f - factor) + to.localScale * factor;
                transform.rotation = Quaternion.Slerp(m_tmpRot, to.rotation, factor);
            }
        }
    }
    /// <summary>
    /// Scrolls a material's texture offset for the named texture property between two 2D offsets.
    /// Only the X and Y bits of the mask apply.
    /// </summary>
    [Serializable]
    public class TweenerUV : Impl
    {
        [SerializeField] public XYZ xyz = XYZ.XYZ;
        [SerializeField] public Renderer render;
        [SerializeField] public Vector2 from;
        [SerializeField] public Vector2 to;
        [SerializeField] public string texName = "_MainTex";
        public Material matUV
        {
            get { return render ? render.material : null; }
        }

        private Vector2 GetTextureOffset()
        {
            // Without a renderer material, the offset read for masked writes falls back to zero.
            if (!matUV) return Vector2.zero;
            return matUV.GetTextureOffset(texName);
        }
        protected override void OnBegin(Tweener tweener)
        {
            if (!render) render = tweener.GetComponent<Renderer>();
        }

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            if (matUV)
            {
                var v = (from * (1f - factor) + to * factor) * scale;
                if (xyz == XYZ.XYZ)
                {
                    matUV.SetTextureOffset(texName, v);
                }
                else
                {
                    // For a partial mask, the current offset is read back so the unmasked axis
                    // keeps its value.
                    var oldV = GetTextureOffset();
                    if ((xyz & XYZ.X) == XYZ.X)
                    {
                        oldV.x = v.x;
                    }
                    if ((xyz & XYZ.Y) == XYZ.Y)
                    {
                        oldV.y = v.y;
                    }
                    matUV.SetTextureOffset(texName, oldV);
                }
            }
        }
    }

    /// <summary>
    /// Blends a UI Graphic's colour. The multiplier scales all four channels, alpha included.
    /// </summary>
    [Serializable]
    public class TweenColor : Impl
    {
        [SerializeField] public Color from;
        [SerializeField] public Color to;
        [SerializeField] public Graphic graphic;
        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            graphic.color = (from * (1f - factor) + to * factor) * scale;
        }
    }
    #endregion
    #region 基础

    /// <summary>
    /// Applies factor 0 to every Impl once at startup and then stops, which disables the component
    /// and fires onStop.
    /// </summary>
    private void Awake()
    {
        SampleAt(0, true);
    }

    /// <summary>
    /// Re-enabling a component with autoPlay set restarts it forward from the beginning.
    /// </summary>
    private void OnEnable()
    {
        if (autoPlay) Play();
    }
    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="forward">正方向</param>
    public void Play(bool forward = true)
    {
        // Stop disables the component, so Play enables it again to let LateUpdate keep calling
        // Advance.
        if (!enabled) 
        {
            enabled = true;
        }
        m_playing = true; 
        // m_last is set to the start time, so the first frame after the delay measures elapsed
        // time from the start rather than from the call. With delay 0.5 at time 10, the start time
        // is 10.5.
        m_last = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        m_startTime = m_last + delay;
        m_last = m_startTime;
        m_amountPerDelta = Mathf.Abs(m_amountPerDelta);
        if (!forward) m_amountPerDelta = -m_amountPerDelta;
        // Reverse play begins at factor 1 and counts down; forward play begins at 0.
        m_tweenFactor = (m_amountPerDelta < 0) ? 1f : 0f;
        OnBegin();
        // The immediate Advance samples the starting state when there is no delay, because elapsed
        // time is zero. With a delay it returns without sampling.
        Advance();
    }

    /// <param name="replay">是否从当前反向如果当前已处于正反向末端</param>
    public void ContinuePlay(bool forward = true , bool replay = false) 
    {
        // The component is enabled first so that a call which only changes direction still gets
        // per-frame updates.
        if (!enabled)
        {
            enabled = true;
        }

        // While already playing, only the direction changes and the factor continues from where it
        // is, with no restart or onBegin.
        if (m_playing)
        {
            m_amountPerDelta = Mathf.Abs(m_amountPerDelta) * (forward ? 1f : -1f);
        }
        else
        {
            // Without replay, a stopped tween restarts only from the end it would start from.
            // Forward requires the factor to be at 0, and reverse requires it to be at 1. For
            // example, forward at 0.5 does nothing, and forward at 1 also does nothing.
            if (replay || (forward != Mathf.Approximately(m_tweenFactor, 1f) && !forward != Mathf.Approximately(m_tweenFactor, 0f)))
            {
                Play(forward);
            }
        }
    }
    /// <summary>
    /// 停止动画
    /// </summary>
    public void Stop()
    {
        // Disabling halts LateUpdate, so the last sampled values stay on the targets.
        if (enabled)
        {
            enabled = false;    
        };
        // onStop fires on every call, even if the tween was not playing.
        m_playing = false;
        OnStop();
    }
    /// <summary>
    /// 展示percent部分
    /// </summary>
    /// <param name="stop">是否停止</param>
    public void SampleAt(float percent,bool stop = true) 
    {
        // Out-of-range input is clamped, so SampleAt(1.4) shows the end state. Sampling happens
        // before any Stop, so it applies even to a stopped tween.
        m_tweenFactor = Mathf.Clamp01(percent);
        Sample();
        if (stop) Stop();
    }
    #endregion
    #region Advance核心轮询方法
    /// <summary>
    /// Runs after regular Update, so its writes land after other scripts have moved the same
    /// objects that frame.
    /// </summary>
    void LateUpdate()
    {
        if (m_playing) Advance();
    }
    protected void Advance()
    {
        // Must read the same clock Play used, or the difference from m_last would be meaningless.
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (now < m_startTime)
        {
            return;
        }
        // A long stall produces one large step. The style rules below bring the factor back into
        // range however far it overshoots.
        float deltaTime = now - m_last;
        m_last = now;
        m_tweenFactor += m_amountPerDelta * deltaTime;
        var onceOver = false;
        switch (style)
        {
            case Style.Loop:
                // Loop keeps the fractional part of an overshoot past either end, so 1.3 becomes
                // 0.3 and -0.3 becomes 0.7.
                if (m_tweenFactor > 1f || m_tweenFactor < 0f)
                {
                    m_tweenFactor -= Mathf.Floor(m_tweenFactor);
                    onceOver = true;
                }
                break;
            case Style.PingPong:
                if (m_tweenFactor > 1 ||
                    m_tweenFactor < 0)
                {
                    // Mathf.PingPong reflects the overshoot, so 1.2 becomes 0.8 and -0.1 becomes
                    // 0.1, and the direction then reverses.
                    m_tweenFactor = Mathf.PingPong(m_tweenFactor, 1);
                    m_amountPerDelta = -m_amountPerDelta;
                    onceOver = true;
                }
                break;
            case Style.Once:
                {
                    if (m_tweenFactor > 1f ||
            m_tweenFactor < 0)
                    {
                        // Clamping pins the factor exactly at 0 or 1, so the final sample shows
                        // the end state before Stop runs.
                        m_tweenFactor = Mathf.Clamp01(m_tweenFactor);
                        onceOver = true;
                    }
                }
                break;
        }
        Sample();
        // The end-of-cycle step runs after sampling, so callbacks see targets already at their
        // wrapped or final values.
        if (onceOver)
        {
            switch (style)
            {
                case Style.Once:
                    Stop();
                    break;
                case Style.Loop:
                case Style.PingPong:
                    onOnce.Fire();
                    break;
            }
        }

    }
    #endregion
    #region 采样取值阶段
    /// <summary>
    /// Visits the lists in declaration order and each list from last to first. If an Impl's step
    /// removes that same Impl from its list, the remaining entries are still visited.
    /// </summary>
    private void Sample()
    {
        // 值方式
        for (int i = m_bases.Count - 1; i >= 0; i--)
        {
            m_bases[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_tps.Count - 1; i >= 0; i--)
        {
            m_tps[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_trs.Count - 1; i >= 0; i--)
        {
            m_trs[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_tss.Count - 1; i >= 0; i--)
        {
            m_tss[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_tts.Count - 1; i >= 0; i--)
        {
            m_tts[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_tuvs.Count - 1; i >= 0; i--)
        {
            m_tuvs[i].Sample(this, m_tweenFactor);
        }
        for (int i = m_tclrs.Count - 1; i >= 0; i--)
        {
            m_tclrs[i].Sample(this, m_tweenFactor);
        }
    }
    #endregion
    #region 获取impl实例
    /// <summary>
    /// Returns the first entry of the list matching T exactly. A T that only derives from one of
    /// these types matches no branch and yields null, even if Add placed such objects in a list.
    /// </summary>
    public T GetImpl<T>() where T : Impl
    {
        Type ty = typeof(T);
        if (ty == typeof(Tweener.Impl))
            return m_bases.Count > 0 ? m_bases[0] as T : null;
        else if (ty == typeof(Tweener.TweenerPosition))
            return m_tps.Count > 0 ? m_tps[0] as T : null;
        else if (ty == typeof(Tweener.TweenerRotation))
            return m_trs.Count > 0 ? m_trs[0] as T : null;
        else if (ty == typeof(Tweener.TweenerScale))
            return m_tss.Count > 0 ? m_tss[0] as T : null;
        else if (ty == typeof(Tweener.TweenerTransform))
            return m_tts.Count > 0 ? m_tts[0] as T : null;
        else if (ty == typeof(Tweener.TweenerUV))
            return m_tuvs.Count > 0 ? m_tuvs[0] as T : null;
        else if (ty == typeof(Tweener.TweenColor))
            return m_tclrs.Count > 0 ? m_tclrs[0] as T : null;
        return null;
    }
    #endregion
}

/// <summary>
/// Tweens this GameObject's position from from to to through the OnStep(factor) override.
/// </summary>
public class TweenPosition : UITweener
{
    [SerializeField]
    public Vector3 from;
    /// <summary>
    /// 终位置（相对于本地transform）
    /// </summary>
    [SerializeField]
    public Vector3 to;

    /// <summary>
    /// Reads and writes anchoredPosition for UI rect transforms and localPosition otherwise,
    /// matching how TweenerPosition picks its target.
    /// </summary>
    public Vector3 position
    {
        get
        {
            var uiRectTransform = transform as RectTransform;
            if (uiRectTransform != null) return uiRectTransform.anchoredPosition;
            else return transform.localPosition;
        }
        set
        {
            var uiRectTransform = transform as RectTransform;
            if (uiRectTransform != null)
            {
                uiRectTransform.anchoredPosition = value;
            }
            else transform.localPosition = value;
        }
    }
    protected override void OnStep(float factor)
    {
        position = from * (1f - factor) + to * factor;
    }
    /// <summary>
    /// 创建静态方法（会自己识别用哪一个position替代）
    /// </summary>
    public static TweenPosition Begin(GameObject go)
    {
        // Reuses an existing component so that repeated calls retarget one tween rather than
        // stacking several.
        var tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        // The current position becomes the start, so the tween continues from wherever the object
        // is now.
        tween.from = tween.position;
        tween.Play();
        return tween;
    }
    /// <summary>
    /// to and duration are assigned after Begin(go) has already called Play.
    /// </summary>
    public static TweenPosition Begin (GameObject  go,float duration, Vector3 pos)
    {
        var tween = Begin(go);
        tween.to = pos;
        tween.duration = duration;
        return tween;
    }
}

/// <summary>
/// Tweens local rotation by blending Euler angles and rebuilding a quaternion each step.
/// </summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Quaternion rotation
    {
        get
        {
            return transform.localRotation;
        }
        set
        {
            transform.localRotation = value;
        }
    }
    public static TweenRotation Begin(GameObject go, float duration, Vector3 eulerAngles)
    {
        var tween = go.GetComponent<TweenRotation>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenRotation>();
        }
        // The start angles come from the current rotation's Euler form, whose components lie in
        // 0..360.
        tween.from = tween.rotation.eulerAngles;
        tween.to = eulerAngles;
        tween.duration = duration;
        tween.Play();
        return tween;
    }
    protected override void OnStep(float factor)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
    }
}

/// <summary>
/// Tweens localScale between from and to, which both default to one.
/// </summary>
public class TweenScale  : UITweener
{
    [SerializeField]
    public Vector3 from = Vector3.one;
    [SerializeField]
    public Vector3 to =  Vector3.one;
    public Vector3 scale
    {
        get
        {
            return transform.localScale;
        }
        set
        {
            transform.localScale = value;
        }
    }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        // The current scale becomes the start, so a retarget continues smoothly from the present
        // size.
        tween.from = tween.scale;
        tween.to = scale;
        tween.duration = duration;
        tween.Play();
        return tween;
    }
    protected override void OnStep(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}


/// <summary>
/// Tweens world position, rotation and local scale toward a target transform, starting from another
/// transform or from a pose recorded when Begin runs.
/// </summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    private Vector3 tmpPos;
    private Quaternion tmpRot;
    private Vector3 tmpScale;

    public static TweenTransform Begin(GameObject go, float duration, Transform to)
    {
        return Begin(go, duration, null, to);
    }
    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        var tween = go.GetComponent<TweenTransform>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenTransform>();
        }
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        // With no from transform, the current world position, world rotation and local scale are
        // stored as fixed start values.
        if(from == null)
        {
            tween.tmpPos = tween.transform.position;
            tween.tmpRot = tween.transform.rotation;
            tween.tmpScale = tween.transform.localScale;
        }
        tween.Play();
        return tween;
    }

    /// <summary>
    /// With a from transform, both endpoints are read live each step, so moving either transform
    /// changes the path mid-tween.
    /// </summary>
    protected override void OnStep(float factor)
    {
        // No target means no change on this step.
        if (to == null) return;
        if (from != null)
        {
            transform.position = from.position * (1f - factor) + to.position * factor;
            transform.localScale = from.localScale * (1f - factor) + to.localScale * factor;
            transform.rotation = UnityEngine.Quaternion.Slerp(from.rotation, to.rotation, factor);
        }else
        {
            transform.position = tmpPos * (1f - factor) + to.position * factor;
            transform.localScale = tmpScale * (1f - factor) + to.localScale * factor;
            transform.rotation = UnityEngine.Quaternion.Slerp(tmpRot, to.rotation, factor);
        }
    }
}
