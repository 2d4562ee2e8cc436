/*
 * Runs coroutines through nested enumerators, a custom wait instruction and a parallel group, and
 * checks the log order update by update under Coroutine.manager, along with pause, stop and
 * completion callbacks. Main logs m1 to m4 around each kind of yield, and Steps logs one entry per
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class CoroutineTests
    {
        /// <summary>
        /// done is the flag the coroutine waits on: m3 is logged only after the test sets it.
        /// </summary>
        class Wait : IYieldInstruction { public bool done { get; set; } }

        static IEnumerator Steps(List<string> log, string name, int n)
        {
            for (int i = 1; i <= n; i++)
            {
                log.Add(name + i);
                yield return null;
            }
        }

        static IEnumerator Main(List<string> log, Wait w)
        {
            log.Add("m1");
            yield return Steps(log, "c", 2);
            log.Add("m2");
            yield return w;
            log.Add("m3");
            // A LinkedList of enumerators runs its members side by side: a1 and b1 come together,
            // then b2.
            yield return new LinkedList<IEnumerator>(new[] { Steps(log, "a", 1), Steps(log, "b", 2) });
            log.Add("m4");
        }

        [Fact]
        public void NestedWaitsParallelPauseAndStop()
        {
            Coroutine.custom = e => true;
            var log = new List<string>();
            var w = new Wait();
            var helper = new CoroutineHelper();
            int finished = 0;
            var co = helper.StartCoroutine(Main(log, w), () => finished++);
            var other = helper.StartCoroutine(Steps(log, "x", 100), null, false);
            // The first step runs inside StartCoroutine, so m1 is already logged before any
            // Update.
            Assert.Equal(new[] { "m1" }, log);

            // StopAll kills both coroutines and still calls co's finish callback once.
            helper.StopAll();
            Assert.Equal(Coroutine.State.Killed, other.state);
            Assert.Equal(Coroutine.State.Killed, co.state);
            Assert.Equal(1, finished);

            log.Clear();
            co = helper.StartCoroutine(Main(log, w), () => finished++);
            helper.PauseAll();
            // While paused, the Update advances nothing.
            Coroutine.manager.Update();
            Assert.Equal(Coroutine.State.Paused, co.state);
            Assert.Equal(new[] { "m1" }, log);
            helper.UnpauseAll();
            for (int i = 0; i < 4; i++) Coroutine.manager.Update();
            Assert.Equal(new[] { "m1", "c1", "c2", "m2" }, log);
            w.done = true;
            for (int i = 0; i < 4; i++) Coroutine.manager.Update();
            Assert.Equal(new[] { "m1", "c1", "c2", "m2", "m3", "a1", "b1", "b2", "m4" }, log);
            Assert.Equal((Coroutine.State.Done, 2), (co.state, finished));
            // One more Update clears the finished coroutine, so HasRunning is false.
            Coroutine.manager.Update();
            Assert.False(helper.HasRunning());

            Coroutine.custom = null;
            log.Clear();
            // With custom cleared, both n1 and n2 appear by the end of a single Update.
            helper.StartCoroutine(Steps(log, "n", 2));
            Coroutine.manager.Update();
            Assert.Equal(new[] { "n1", "n2" }, log);
        }
    }
}
