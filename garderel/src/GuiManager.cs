/*
 * Keeps one instance of each frame, loaded by name through BundleManager under a root that
 * survives scene loads. Show creates and initialises a frame on first use, moves it to the end of
 * m_shown, parents it, lifts it to the last sibling, then lifts every top-most frame above it and
 * may run a template tween. Hiding removes a frame from m_shown; Uninitialize hides all, then
 * uninitialises and destroys every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

// Frames by view name: one instance each, initialised on first show, stacked in show order.
public class GuiManager : Singleton<GuiManager>
{
    public interface IMeta
    {
    }

    readonly Dictionary<string, BehaviorWrapper> m_frames = new Dictionary<string, BehaviorWrapper>();
    /// <summary>
    /// Ordered by show time; the last entry is the newest.
    /// </summary>
    readonly List<BehaviorWrapper> m_shown = new List<BehaviorWrapper>();
    Transform m_root;
    TweenPosition m_tweenPosition;
    TweenScale m_tweenScale;

    // Makes the root that frames are shown under.
    public void Initialize()
    {
        // Runs again on every Show but builds the root only once.
        if (!m_root)
        {
            m_root = new GameObject("GuiManager").transform;
            Object.DontDestroyOnLoad(m_root);
        }
    }

    public void Uninitialize()
    {
        HideAll();
        // m_root is kept, so a later Show reuses it.
        foreach (var w in new List<BehaviorWrapper>(m_frames.Values))
        {
            w.CallUnInitialize();
            Object.Destroy(w.gameObject);
        }
        m_frames.Clear();
    }

    public BehaviorWrapper ShowFrame(string name, Transform parent = null)
    {
        return Show(name, parent, true);
    }

    public Tt ShowFrame<Tt>() where Tt : class
    {
        return garderel.LSharpScript.T.As<Tt>(ShowFrame(typeof(Tt).Name));
    }

    public void HideFrame(BehaviorWrapper frame)
    {
        // A frame not in m_shown is still told to hide.
        m_shown.Remove(frame);
        frame.Hide(true);
    }

    public void HideFrame(string name)
    {
        BehaviorWrapper frame;
        if (m_frames.TryGetValue(name, out frame))
        {
            HideFrame(frame);
        }
    }

    public void HideAll()
    {
        // Hides from the newest frame down until none is left.
        while (m_shown.Count > 0)
        {
            HideFrame(m_shown[m_shown.Count - 1]);
        }
    }

    public BehaviorWrapper ReplaceAll(string name, bool anim = true)
    {
        HideAll();
        return Show(name, null, anim);
    }

    public BehaviorWrapper BringToTop(string name)
    {
        return Show(name, null, false);
    }

    // Top-most frames (overlays) are not counted.
    public bool IsTop(string name)
    {
        // With no non-overlay frame shown, the answer is false.
        var top = m_shown.FindLast(w => !TopMost(w));
        return top != null && top.name == name;
    }

    // The show animations of FrameParam.DisplayAnim take their values from these tweens.
    public void Templ(TweenPosition position, TweenScale scale)
    {
        m_tweenPosition = position;
        m_tweenScale = scale;
    }

    BehaviorWrapper Show(string name, Transform parent, bool anim)
    {
        Initialize();
        BehaviorWrapper frame;
        if (!m_frames.TryGetValue(name, out frame))
        {
            var go = Object.Instantiate(Singleton<BundleManager>.Inst().LoadSync<GameObject>(name), m_root);
            go.name = name;
            frame = go.GetComponent<BehaviorWrapper>();
            m_frames.Add(name, frame);
            frame.CallInitialize();
        }
        // A frame already shown only moves to the end, without animation: with m_shown [A, B],
        // showing A gives [B, A] and no tween.
        anim &= !m_shown.Remove(frame);
        m_shown.Add(frame);
        frame.Show(parent ? parent : m_root, true);
        frame.transform.SetAsLastSibling();
        // Overlays are raised again after the new frame, so it lands just below them.
        foreach (var w in m_shown)
        {
            if (TopMost(w)) w.transform.SetAsLastSibling();
        }
        // Frames that are not IGuiFrame get no animation.
        if (anim) PlayAnim(frame as IGuiFrame);
        return frame;
    }

    static bool TopMost(BehaviorWrapper w)
    {
        var f = w as IGuiFrame;
        return f != null && f.TopMost;
    }

    void PlayAnim(IGuiFrame f)
    {
        if (f == null) return;
        var go = ((Component)f).gameObject;
        // Nothing plays until Templ has supplied the matching template tween.
        if (f.displayAnim == FrameParam.DisplayAnim.PopFrame && m_tweenScale)
        {
            // The template's from value replaces the start value that Begin set.
            TweenScale.Begin(go, m_tweenScale.duration, m_tweenScale.to).from = m_tweenScale.from;
        }
        else if (f.displayAnim == FrameParam.DisplayAnim.FirstLevelFrame && m_tweenPosition)
        {
            TweenPosition.Begin(go, m_tweenPosition.duration, m_tweenPosition.to).from = m_tweenPosition.from;
        }
    }
}
