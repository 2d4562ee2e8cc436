/*
 * Checks the tab-separated config pipeline: rows are parsed into table records, queried, saved to
 * a binary zip file and reloaded, and each record's serialized bytes are compared before and
 * after. Bytes turns any ISerializable into its raw byte form and is also used by the protocol
 * tests, while Rows splits tab-delimited lines into cells. The end covers a keyless table read
 * from a stream, and list parsing under a comma-decimal culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using garderel;
using garderel.tab;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class ConfigTests
    {
        internal static byte[] Bytes(ISerializable s)
        {
            var ms = new MemoryStream();
            s.Write(new RawStream(ms));
            return ms.ToArray();
        }

        static List<List<string>> Rows(params string[] rows)
        {
            return rows.Select(r => r.Split('\t').ToList()).ToList();
        }

        public class Row : ISerializable
        {
            public int v;
            public void Write(IStream os) { os.WriteInt32(v); }
            public void Read(IStream os) { v = os.ReadInt32(); }
        }
        /// <summary>
        /// Row has no field marked PrimaryKey, so this table holds plain Row values read one after
        /// another.
        /// </summary>
        public class NoKeyTable : config.ConfigTable<NoKeyTable, int, Row> { }

        [Fact]
        public void TabRowsToRecordsThroughZipAndBack()
        {
            var mgr = Data.ConfigDataTests.Fresh();
            // id type group root | lv name icon model des cost value upAwardMoney attr (a list of classes)
            item.Inst().UnMarsh(Rows(
                "id\ttype\tgroup\troot\tlv\tname\ticon\tmodel\tdes\tcost\tvalue\tupAwardMoney\tattr",
                "1\t2005\tg\tr\t1\tdesk\ti\tm\td\t10\t1\t5\t60,Speed,2,0|40,CoinMax,3,1",
                "\t\t\t\t2\tdesk2\ti\tm\td\t20\t2\t6\t",
                "2\t3001\tg2\tr2\t1\tpc\ti\tm\td\t30\t3\t7\t100,Coin,1,1"), 1);
            messageTip.Inst().UnMarsh(Rows("id\tdes", "1001\t{0} has {1}", "1002\tplain"), 1);
            exp.Inst().UnMarsh(Rows("lv\ttotalExp\tmoney\tdes", "1\t0\t0\ta", "2\t100\t5\tb", "3\t250\t9\tc"), 1);

            // The second data row has a blank id, so it becomes desk's second level rather than a
            // third item: the count is 2 and the level names are desk and desk2.
            var desk = item.Inst().Find(1);
            Assert.Equal(2, item.Inst().count);
            Assert.Equal(new[] { "desk", "desk2" }, desk.levels.Select(l => l.name));
            // The attr cell holds two entries split on '|', each with fields split on ','; the
            // empty cell on the desk2 row gives an empty list.
            Assert.Equal(new[] { EffectType.Speed, EffectType.CoinMax }, desk.levels[0].attr.Select(a => a.type));
            Assert.Equal(3, desk.levels[0].attr[1].value);
            Assert.Empty(desk.levels[1].attr);
            // Type 2005 splits into main 2.
            Assert.Equal(2, desk.type.main);
            Assert.Equal("pc", item.Inst().Find(it => it.group == "g2").levels[0].name);
            // Message 1001 fills {0} and {1} with the arguments, and an unknown code gives an
            // empty string.
            Assert.Equal("x has 3", CodeStr.StrValue(1001, "x", 3));
            Assert.Equal("", CodeStr.StrValue(9999));

            // 150 total exp is past level 2's 100 but below level 3's 250, so the result is level
            // 2 with 50 of the 150 (250 - 100) needed for the next level.
            var lv = exp.Inst().GetLvExp(150);
            Assert.Equal((2, 50, 150), (lv.lv, lv.exp.current, lv.exp.max));
            // 300 is past the last row, so the result is level 3 with a max of 0.
            Assert.Equal((3, 0), (exp.Inst().GetLvExp(300).lv, exp.Inst().GetLvExp(300).exp.max));

            // The serialized bytes of each record are the baseline for the zip round-trip.
            var before = item.Inst().RecordList.Select(Bytes).Concat(messageTip.Inst().RecordList.Select(Bytes)).ToList();
            var path = Path.GetTempFileName();
            mgr.SaveBinaryZipFile(path, null);
            // A fresh manager starts from empty tables, so the comparison reads only reloaded
            // data; task was never filled and stays empty.
            Data.ConfigDataTests.Fresh().LoadBinaryZipFile(File.ReadAllBytes(path), null, false);
            File.Delete(path);
            var after = item.Inst().RecordList.Select(Bytes).Concat(messageTip.Inst().RecordList.Select(Bytes)).ToList();
            Assert.Equal(before, after);
            Assert.Equal("plain", CodeStr.StrValue(1002));
            Assert.Equal(0, task.Inst().count);

            // A table with no primary key read from a stream; float and double lists with empty elements, on a comma-decimal culture.
            var ms = new MemoryStream();
            // Both wrappers write to one MemoryStream in order: an int 1, then the row's value 7.
            new RawStream(ms).WriteInt32(1);
            new RawStream(ms).WriteInt32(7);
            ms.Position = 0;
            new NoKeyTable().Read(new RawStream(ms), null, true);
            Assert.Equal(7, NoKeyTable.Inst().First().v);
            NoKeyTable.Inst().Destroy();
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so "1.5" must parse the same under it;
            // finally restores the culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // An empty element on either side of '|' becomes 0.
                Assert.Equal(new List<float> { 1.5f, 0f }, config.UserDefineFormatParser.ConvertToList(typeof(List<float>), "1.5|"));
                Assert.Equal(new List<double> { 0d, 0.25 }, config.UserDefineFormatParser.ConvertToList(typeof(List<double>), "|0.25"));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
