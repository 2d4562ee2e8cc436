/*
 * Wraps a legacy Animation component for one character: Initialize binds it to a root transform,
 * adding the component if absent, and prefixes every clip state name with "@". Play, CrossFade and
 * queued playback go through the component, and bone transforms found by name are cached until the
 * next Initialize or UnInitialize. IdleShow runs a looping coroutine that alternates a show clip
 * and an idle clip. Its deadline lives in m_idleShowPatch, which IdleShowPlay also writes, and
 * Stop, UnInitialize and a new IdleShow end it through IdleShowPatch.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Util;

public class SkinAnimation
{
    public void Initialize(Transform root, AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate)
    {
        m_transform = root;

        // Buffer the animation component.
        m_animation = m_transform.GetComponent<Animation>();
        // The bone cache is dropped because cached transforms belong to the previous root.
        m_boneMap.Clear();

        if (null == m_animation)
            m_animation = m_transform.gameObject.AddComponent<Animation>();

        m_animation.enabled = false;
        m_animation.cullingType = cullingType;
        m_animation.enabled = true;

        foreach (AnimationState state in m_animation)
        {
            // Names already starting with "@" are skipped, so repeated Initialize calls do not
            // stack prefixes.
            if (state.name.StartsWith("@"))
                continue;

            state.name = "@" + state.name;
        }

        IdleShowPatch();
    }

    public void UnInitialize()
    {
        IdleShowPatch();
        m_transform = null;
        m_animation = null;
        m_boneMap.Clear();
    }

    /// <summary>
    /// Kills the running idle/show coroutine, if any, so at most one loop drives the component.
    /// </summary>
    private void IdleShowPatch()
    {
        if (null != m_cor)
        {
            m_cor.Kill();
            m_cor = null;
        }
    }

    public void FinishWith(string before, string after, float speed = 1f)
    {
        if (null == m_animation)
            return;

        // If the first clip exists, the second is queued to start after it completes; if not, the
        // second plays at once.
        if (Play(before, speed))
        {
            var clip = m_animation[after];
            if (clip)
            {
                clip.speed = speed;
                m_animation.PlayQueued(after, QueueMode.CompleteOthers);
            }
        }
        else
        {
            Play(after, speed);
        }
    }

    public bool Play(string clipName, float speed = 1f)
    {
        if (null == m_animation)
            return false;

        AnimationState clip = m_animation[clipName];
        if (clip)
        {
            clip.speed = speed;
            // A clip already playing is not restarted, so calling Play every frame keeps it
            // running; only its speed changes.
            if (!m_animation.isPlaying || !m_animation.IsPlaying(clip.name))
            {
                m_animation.Play(clip.name);
            }

            return true;
        }

        return false;
    }

    public void Stop()
    {
        IdleShowPatch();
        // Stop currently animation.
        if (null != m_animation)
            m_animation.Stop();
    }

    CoroutineHelper m_corMgr = new CoroutineHelper();
    public void IdleShow(string show, string idle, float min, float max)
    {
        IdleShowPatch();
        if (m_animation)
        {
            m_cor = m_corMgr.StartCoroutine(DisplayMe(show, idle, min, max), null, true);
        }
    }

    /// <summary>
    /// Each cycle plays show, cross-fades to idle 0.3s before show ends to match CrossFade's
    /// default fade, waits a random min..max, and plays show again. For a 2s show with min 3 and
    /// max 5, idle starts fading at 1.7s and show returns between 4.7s and 6.7s.
    /// </summary>
    IEnumerator DisplayMe(string show, string idle, float min, float max)
    {
        float showTime = GetAnimationLength(show);
        Play(show);

        while (true)
        {
            m_idleShowPatch = Time.time + showTime - .3f;
            while (Time.time <= m_idleShowPatch)
                yield return null;

            CrossFade(idle);

            m_idleShowPatch = Time.time + Random.Range(min, max);
            while (Time.time <= m_idleShowPatch)
                yield return null;

            Play(show);
        }
    }

    public void IdleShowPlay(string clipName, string idle)
    {
        if (m_animation)
        {
            AnimationState clip = m_animation[clipName];
            if (clip)
            {
                clip.speed = 1;
                if (!m_animation.isPlaying || !m_animation.IsPlaying(clip.name))
                {
                    m_animation.Play(clip.name);
                    m_animation.PlayQueued(idle, QueueMode.CompleteOthers);
                }

                // This overwrites the shared deadline, so if the DisplayMe loop is waiting, its
                // current wait now ends when this clip does.
                m_idleShowPatch = Time.time + clip.length;
            }
        }
    }

    public void CrossFade(string clipName, float length = .3f)
    {
        if (m_animation)
            m_animation.CrossFade(clipName, length);
    }

    public void FreezeAnimation()
    {
        // Affects only the component's default clip; other playing states keep their speed.
        if (m_animation && m_animation.clip)
        {
            AnimationState state = m_animation[m_animation.clip.name];
            if (null != state)
                state.speed = 0;
        }
    }

    public void UnfreezeAnimation()
    {
        if (m_animation && m_animation.clip)
        {
            AnimationState state = m_animation[m_animation.clip.name];
            if (null != state)
                state.speed = 1;
        }
    }

    public string GetActiveAnimation()
    {
        if (!m_animation || !m_animation.clip)
            return string.Empty;

        return m_animation.clip.name;
    }

    public float GetAnimationLength(string clipName)
    {
        // With no component this returns 1, while an unknown clip name returns 0.
        if (null == m_animation)
            return 1;

        AnimationState state = m_animation[clipName];
        return state != null ? state.length : 0;
    }

    public WrapMode GetAnimationWrapMode(string clipName)
    {
        if (null == m_animation)
            return WrapMode.Default;

        AnimationState state = m_animation[clipName];
        return state != null ? state.wrapMode : WrapMode.Default;
    }

    public bool IsPlaying(string clipName)
    {
        if (null == m_animation)
            return false;

        return m_animation.IsPlaying(clipName);
    }

    Transform m_transform;
    Animation m_animation = null;
    Dictionary<string, Transform> m_boneMap =
        new Dictionary<string, Transform>();

    Util.Coroutine m_cor = null;
    float m_idleShowPatch = 0;

    public Transform GetBone(string name)
    {
        if (null == m_animation)
            return null;

        Transform t;
        // Only found bones are cached, so a name that is not found is searched again on each call.
        if (!m_boneMap.TryGetValue(name, out t))
        {
            t = UnityHelper.FindChild(m_transform, name);
            if (t != null)
            {
                m_boneMap.Add(name, t);
            }
        }

        return t;
    }
}
