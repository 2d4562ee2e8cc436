using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using config;
using garderel;
using garderel.tab;
using Xunit;

namespace Tests.Data
{
    [Collection("Core")]
    public class ConfigDataTests
    {
        static string DataDir()
        {
            var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_garderel", "data"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "001_garderel", "data");
        }

        [Fact]
        public void ShippedTablesLoadAndComeBackEqualThroughTheZip()
        {
            CSVHelper.linesConverter = (type, bytes) =>
                Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.TrimEnd('\r').Split(UserDefineFormatParser.FieldSplit).ToList()).ToList();
            var mgr = Fresh();
            foreach (var t in mgr.tables)
                ((Util.ICSVSerializer)t).UnMarsh(CSVHelper.linesConverter("txt", File.ReadAllBytes(Path.Combine(DataDir(), t.GetType().Name + ".txt"))), 1);

            Assert.All(mgr.tables, t => Assert.True(t.count > 0));
            Assert.Equal(10, item.Inst().Find(4001).levels.Count);
            Assert.Equal(7, activity.Inst().Find(1).days.Count);
            Assert.Equal(1000, DeJson.Serializer.Read<CConf>(CodeStr.StrValue(1001)).estates[0]);

            var before = mgr.tables.Select(Bytes).ToList();
            var path = Path.GetTempFileName();
            mgr.SaveBinaryZipFile(path, null);
            mgr = Fresh();
            mgr.LoadBinaryZipFile(File.ReadAllBytes(path), null, true);
            File.Delete(path);
            Assert.Equal(before, mgr.tables.Select(Bytes).ToList());
            Fresh();
        }

        // The tables are singletons: drop the loaded ones so that others start empty.
        static CSVTableManager Fresh()
        {
            var old = CSVTableManager.Inst();
            if (old != null)
            {
                foreach (var t in old.tables) t.GetType().GetMethod("Destroy").Invoke(t, null);
                old.Destroy();
            }
            return new CSVTableManager();
        }

        static byte[] Bytes(ITableBase table)
        {
            var ms = new MemoryStream();
            table.Write(new Util.RawStream(ms), null);
            return ms.ToArray();
        }
    }
}
