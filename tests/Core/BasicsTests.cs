/*
 * Checks the utility basics: the FastRandom generator's sequence, ranges and shuffle spread, the
 * static Helper functions, the TypeId and RangeValue value types, Refresher timing, the two
 * singleton bases, and the Logger level filter. Capture records each logger call as a one-letter
 * level prefix plus the message, so the test can compare exactly which calls passed the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garderel;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class BasicsTests
    {
        class One : Singleton<One> { }
        class Two : CSingleton<Two> { }
        class Keyed { public string name = "n"; [PrimaryKey] public int id = 4; }
        internal class Capture : ILogger
        {
            public List<string> lines = new List<string>();
            public void Debug(string msg, Exception e) { lines.Add("D" + msg); }
            public void Info(string msg, Exception e) { lines.Add("I" + msg); }
            public void Warn(string msg, Exception e) { lines.Add("W" + msg); }
            public void Error(string msg, Exception e) { lines.Add("E" + msg); }
            public void Fatal(string msg, Exception e) { lines.Add("F" + msg); }
        }

        [Fact]
        public void RandomIsTheJavaSequenceAndStaysInRange()
        {
            // Seed 42 must give this exact first value, and equal seeds must give equal longs, so
            // the sequence is fixed per seed.
            Assert.Equal(-1170105035, new FastRandom(42).Next());
            Assert.Equal(new FastRandom(7).NextLong(), new FastRandom(7).NextLong());
            var r = new FastRandom(3);
            for (int i = 0; i < 200; i++)
            {
                // Range(-5, 5) excludes its upper bound, so values fall in -5 to 4.
                Assert.InRange(r.Range(-5, 5), -5, 4);
                Assert.InRange(r.NextDouble(), 0, 1);
            }
            // Between(0, 10, 10) asks for 10 values out of 0 to 9, so sorted they must be exactly
            // 0 through 9, each once.
            var picked = r.Between(0, 10, 10);
            Assert.Equal(Enumerable.Range(0, 10), picked.OrderBy(x => x));
            var list = Enumerable.Range(0, 20).ToList();
            r.Shuffle(list);
            Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));
            // 27000 shuffles of three items spread over the 6 permutations, about 4500 each; the
            // 4300 to 4700 band checks that no ordering is favoured.
            var perms = Enumerable.Range(0, 27000).Select(_ => { var l = new List<int> { 0, 1, 2 }; r.Shuffle(l); return string.Concat(l); }).GroupBy(p => p).ToList();
            Assert.Equal(6, perms.Count);
            Assert.All(perms, g => Assert.InRange(g.Count(), 4300, 4700));
            // Select weights each item with the selector and returns an index: with weights 0, 5,
            // 0, only index 1 can win.
            Assert.Equal(1, r.Select(new[] { 0, 5, 0 }, x => x));
            var chosen = new List<int>();
            // Two picks from three equal-weight items must land in chosen as two different values.
            r.NoDuplicateSelect(chosen, 2, new[] { 1, 2, 3 }, x => 1);
            Assert.Equal(2, chosen.Distinct().Count());
        }

        [Fact]
        public void HelperValueTypesSingletonsAndLogger()
        {
            Assert.True(Helper.IsValidChinese('\u996d') && !Helper.IsValidChinese('a') && Helper.IsAlphabet('Q') && Helper.IsValidLetter('_'));
            Assert.True(Helper.HasImplementedRawGeneric(typeof(List<int>), typeof(IList<>)));
            Assert.Equal(4, Helper.CaculateKey<int>(new Keyed()));
            var t = new DateTime(2019, 2, 9, 19, 18, 2);
            Assert.Equal(t, Helper.FromClock(Helper.Clock(t)));
            Assert.True(Helper.SameDay(Helper.Clock(t), Helper.Clock(t.Date)) && !Helper.SameDay(Helper.Clock(t), Helper.Clock(t.AddDays(1))));
            var bytes = new byte[] { 1, 2, 3 };
            Helper.Reverse(bytes);
            Assert.True(Helper.Compare(bytes, new byte[] { 3, 2, 1 }) && !Helper.Compare(bytes, new byte[] { 3, 2 }));

            var id = (TypeId)12034;
            // 12034 splits into main 12 and subs 34 (12 * 1000 + 34), prints as 12:34, and casts
            // back to 12034.
            Assert.Equal((12, 34, "12:34", 12034), (id.main, id.subs, id.ToString(), (int)id));
            Assert.True(id == (TypeId)12034 && id != (TypeId)12035);
            var range = new RangeValue(3, 4);
            // 3 of 4 formats as 3/4 and 3-4, and its percent is 3 / 4 = 0.75.
            Assert.Equal(("3/4", "3-4", 0.75f), (range.ToStyle1(), range.ToStyle2(), range.Percent()));

            var refresher = new Refresher(100, 0);
            // Refresher(100, 0) carries the excess past each trigger: 60 is false, 120 is true
            // with 20 left over, 20 + 60 = 80 is false, and 80 + 30 = 110 is true.
            Assert.Equal(new[] { false, true, false, true }, new[] { 60, 60, 60, 30 }.Select(refresher.Update));

            var one = new One();
            Assert.Same(one, One.Inst());
            // A second construction while an instance exists throws, and Destroy clears Instance.
            Assert.Throws<Exception>(() => new One());
            one.Destroy();
            Assert.Null(One.Instance);
            var two = new Two();
            // CSingleton keeps the same one-instance rule.
            Assert.Throws<Exception>(() => new Two());
            two.Destroy();

            var capture = new Capture();
            // Each new Logger becomes Logger.Instance. At the default level, Debug is filtered
            // out, so only Ii and Ee reach capture from this logger.
            var log = new Logger(capture);
            Assert.Same(log, Logger.Instance);
            log.Debug("d");
            log.Info("i");
            log.Error("e");
            // At LogLevel.Debug, the debug line d2 is recorded.
            log = new Logger(capture, LogLevel.Debug);
            log.Debug("d2");
            log.Warn("w");
            // A logger with no sink replaces Logger.Instance and leaves capture's lines as they
            // were.
            new Logger(null);
            Assert.Equal(new[] { "Ii", "Ee", "Dd2" }, capture.lines);
        }
    }
}
