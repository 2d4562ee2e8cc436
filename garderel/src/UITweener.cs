using System;
using UnityEngine;

// A Tweener with one step, OnStep(factor); messageProcessed returning true replaces that step.
// The step waits for the first Play, so the factor-0 sample at Awake leaves the pose that Begin reads.
public class UITweener : Tweener
{
    public bool useCurve;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public Func<float, bool> messageProcessed;

    [Serializable]
    class Step : Impl
    {
        [SerializeField] public UITweener owner;

        protected override void OnStep(Tweener tweener, float factor, float scale)
        {
            owner.Apply(factor);
        }
    }

    Step m_step;

    public UITweener()
    {
        Add(m_step = new Step { owner = this, disable = true });
    }

    protected override void OnBegin()
    {
        m_step.disable = false;
        base.OnBegin();
    }

    void Apply(float factor)
    {
        if (useCurve && animationCurve != null) factor = animationCurve.Evaluate(factor);
        if (messageProcessed == null || !messageProcessed(factor)) OnStep(factor);
    }

    protected virtual void OnStep(float factor)
    {
    }
}
