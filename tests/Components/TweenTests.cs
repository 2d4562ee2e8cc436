/*
 * Exercises the tween components under the engine test harness: each test builds game objects,
 * starts tweens, advances simulated time with Run, and checks the blended values midway and at the
 * end. The Tweener tests drive several impls from one component and check easing, ping-pong, loop
 * and reverse timing. The UI test uses the static Begin helpers, and the last test checks a button
 * that scales while pressed. All tests share the Core collection, so xUnit runs them one after
 * another rather than in parallel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class TweenTests : EngineTest
    {
        [Fact]
        public void TweenerDrivesItsImplsToTheEndAndStops()
        {
            var go = Make("tweened", typeof(RectTransform), typeof(Image));
            // The mover's parent is offset, so its local and world poses differ.
            var holder = Make("holder");
            holder.transform.position = new Vector3(0, 2, 0);
            var mover = Child(holder, "mover");
            // Setting the world position under a holder raised by 2 leaves the mover at local (4,
            // -2, 0).
            mover.transform.position = new Vector3(4, 0, 0);
            var target = Make("target");
            target.transform.position = new Vector3(0, 10, 0);
            target.transform.localScale = Vector3.one * 3;
            var tw = go.AddComponent<Tweener>();
            // No transform is set on this impl, and the assertions read the tweened object's own
            // anchoredPosition, so it acts on the Tweener's object.
            tw.Add(new Tweener.TweenerPosition { to = new Vector3(10, 0, 0) });
            // xyz = X limits the scale blend to the x axis: at half time x goes from 1 to 2, while
            // y stays 1 even though to.y is 9.
            tw.Add(new Tweener.TweenerScale { transform = go.transform, xyz = Tweener.XYZ.X, to = new Vector3(3, 9, 9) });
            tw.Add(new Tweener.TweenColor { graphic = go.GetComponent<Image>(), from = Color.black, to = Color.white });
            tw.Add(new Tweener.TweenerTransform { transform = mover.transform, to = target.transform });
            int stops = 0;
            tw.onStop.Add(() => stops++);

            tw.Play();
            // The midway values below imply a one-second duration: position 0 to 10 gives 5 at t =
            // 0.5, scale 1 to 3 gives 2, and green 0 to 1 gives 0.5.
            Run(0.5f);
            Near(5, ((RectTransform)go.transform).anchoredPosition.x);
            Near(2, go.transform.localScale.x);
            Assert.Equal(1, go.transform.localScale.y);
            Near(0.5f, go.GetComponent<Image>().color.g);
            // Midway from its pose when the tween began to the target's.
            Near(2, mover.transform.position.x);
            // World y blends from 0 to the target's 10, and scale from 1 to 3, so both read their
            // midpoints, just as x goes from 4 to 0 and reads 2.
            Near(5, mover.transform.position.y);
            Near(2, mover.transform.localScale.z);

            // The total is now 1.1 s, past the end, so every value lands exactly on its target,
            // the tweener disables itself, and onStop fires once.
            Run(0.6f);
            Assert.Equal(10, ((RectTransform)go.transform).anchoredPosition.x);
            Assert.Equal(new Vector3(0, 10, 0), mover.transform.position);
            Assert.False(tw.enabled);
            Assert.False(tw.playing);
            Assert.Equal(1, stops);
        }

        [Fact]
        public void TweenerEasesLoopsPingPongsAndReverses()
        {
            var go = Make("tweened");
            var tw = go.AddComponent<Tweener>();
            var pos = new Tweener.TweenerPosition { transform = go.transform, to = new Vector3(1, 0, 0), method = Tweener.Method.EaseIn };
            tw.Add(pos);
            // SampleAt evaluates the tween directly at t = 0.5 without playing it, and EaseIn
            // bends the curve so x reads about 0.293 instead of 0.5.
            tw.SampleAt(0.5f, false);
            Near(0.293f, go.transform.localPosition.x);

            pos.method = Tweener.Method.Linear;
            int cycles = 0;
            tw.onOnce.Add(() => cycles++);
            tw.style = Tweener.Style.PingPong;
            // Under PingPong, after 1.2 s the forward pass has ended at 1 and the return pass is
            // 0.2 in, so x = 1 - 0.2 = 0.8, and onOnce has fired for the finished pass.
            tw.Play();
            Run(1.2f);
            Near(0.8f, go.transform.localPosition.x);
            Assert.Equal(1, cycles);

            tw.style = Tweener.Style.Loop;
            // Loop restarts from 0 on each cycle: 1.3 s is one full cycle plus 0.3, so x = 0.3 and
            // onOnce fires a second time.
            tw.Play();
            Run(1.3f);
            Near(0.3f, go.transform.localPosition.x);
            Assert.Equal(2, cycles);

            tw.Stop();
            // On a stopped tween, ContinuePlay(false) alone leaves it idle. The call with true as
            // its second argument plays it backward, and the 0.75 reading after 0.25 s shows that
            // the backward run starts from 1.
            tw.ContinuePlay(false);
            Assert.False(tw.playing);
            tw.ContinuePlay(false, true);
            Run(0.25f);
            Near(0.75f, go.transform.localPosition.x);
            // Backward, a loop wraps from 0 round to 1.
            Run(1);
            // Going backward, 0.75 s reaches 0; the wrap counts as the third cycle, and the
            // remaining 0.25 s goes back from 1 to 0.75.
            Near(0.75f, go.transform.localPosition.x);
            Assert.Equal(3, cycles);
        }

        [Fact]
        public void UITweenersBlendTheirPropertyOverTheirDuration()
        {
            var ui = Make("ui", typeof(RectTransform));
            var painted = Make("painted", typeof(MeshRenderer));
            var turned = Make("turned");
            var moved = Make("moved");
            var to = Make("to");
            to.transform.position = new Vector3(0, 8, 0);
            to.transform.localScale = Vector3.one * 2;
            var renderer = painted.GetComponent<MeshRenderer>();
            // Each tween starts from the pose the object has when Begin is called.
            ((RectTransform)ui.transform).anchoredPosition = new Vector2(4, 0);
            painted.transform.localScale = Vector3.one * 2;
            turned.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));

            // All five tweens last 0.5 s, so Run(0.25f) is their midpoint: anchored x 4 to 10
            // gives 7, scale 2 to 3 gives 2.5, blue 0 to 1 gives 0.5, and rotation 30 to 90 gives
            // 60.
            TweenPosition.Begin(ui, 0.5f, new Vector3(10, 0, 0));
            TweenScale.Begin(painted, 0.5f, Vector3.one * 3);
            global::TweenColor.Begin(painted, 0.5f, Color.black, Color.white, renderer);
            TweenRotation.Begin(turned, 0.5f, new Vector3(0, 0, 90));
            // The moved object starts at the origin with unit scale, so at half time its position
            // y is 4 (half of 8) and its scale is 1.5 (half way from 1 to 2).
            TweenTransform.Begin(moved, 0.5f, to.transform);
            Run(0.25f);
            Near(7, ((RectTransform)ui.transform).anchoredPosition.x);
            Near(2.5f, painted.transform.localScale.x);
            Near(0.5f, renderer.material.color.b);
            // The Euler angle is read back from a quaternion, so the check allows half a degree of
            // tolerance.
            Near(60, turned.transform.localRotation.eulerAngles.z, 0.5f);
            Near(4, moved.transform.position.y);
            Near(1.5f, moved.transform.localScale.x);

            // The total of 0.55 s overshoots 0.5, so each tween lands exactly on its target and
            // TweenTransform disables itself.
            Run(0.3f);
            Assert.Equal(new Vector2(10, 0), ((RectTransform)ui.transform).anchoredPosition);
            Assert.Equal(Vector3.one * 3, painted.transform.localScale);
            Assert.Equal(Color.white, renderer.material.color);
            Near(90, turned.transform.localRotation.eulerAngles.z, 0.5f);
            Assert.Equal(new Vector3(0, 8, 0), moved.transform.position);
            Assert.False(moved.GetComponent<TweenTransform>().enabled);
        }

        [Fact]
        public void ButtonClickPlaysItsTweenWhilePressed()
        {
            Fresh(() => new MusicManager());
            var go = Make("button", typeof(RectTransform), typeof(Image));
            // The press tween is the TweenScale added before ButtonClick: it shrinks the button to
            // 0.8 over 0.2 s.
            var press = go.AddComponent<TweenScale>();
            press.to = Vector3.one * 0.8f;
            press.duration = 0.2f;
            go.AddComponent<garderel.ui.ButtonClick>();

            EventSystem.Press(go);
            // 0.3 s is longer than the 0.2 s duration, so holding the press leaves the scale at
            // 0.8.
            Run(0.3f);
            Near(0.8f, go.transform.localScale.x);
            // Releasing must snap the scale straight back to one with no time passing, and must
            // disable the tween.
            EventSystem.Release(go);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.False(press.enabled);
        }
    }
}
