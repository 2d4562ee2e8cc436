// Stands in for DOTween (DG.Tweening): transform tweens run each frame by the engine's player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal System.Action<float> step;
        internal float duration, elapsed;
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            // The start value is read here, when the tween is made, whereas DOTween reads it when
            // the tween first starts playing.
            float from = target.localPosition.x;
            return TweenRunner.Add(new Tween
            {
                target = target,
                duration = duration,
                step = f =>
                {
                    Vector3 p = target.localPosition;
                    // The move here is linear, unlike DOTween, whose default ease is OutQuad.
                    p.x = from + (endValue - from) * f;
                    target.localPosition = p;
                }
            });
        }
    }

    // DOTween Pro's inspector-made animation; its tweens are set in the editor, and the views here set none.
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay() { }
        public void DORewind() { }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static Tween Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                float f = t.duration > 0 ? Mathf.Min(t.elapsed / t.duration, 1) : 1;
                t.step(f);
                if (f < 1)
                    continue;
                tweens.Remove(t);
                if (t.onComplete != null)
                    t.onComplete();
            }
        }
    }
}
