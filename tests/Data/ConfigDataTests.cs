/*
 * Loads every shipped config table from its text file and spot-checks a few values. It then saves
 * all the tables to a binary zip, reloads them into a new manager, and compares each table's
 * written bytes with those from before the save. Fresh destroys the singleton tables between
 * loads, and the frame tests also use LoadShipped and Fresh.
 */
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
        // A shipped table's text, its lines split at tabs as the host's converter splits them.
        internal static void LoadShipped(Util.ICSVSerializer table)
        {
            // The converter is a static field, so it stays set after this call returns.
            CSVHelper.linesConverter = (type, bytes) =>
                Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.TrimEnd('\r').Split(UserDefineFormatParser.FieldSplit).ToList()).ToList();
            // Each table reads garderel.config/data/<its type name>.txt under the repository root.
            table.UnMarsh(CSVHelper.linesConverter("txt", File.ReadAllBytes(Path.Combine(Tests.Game.StartTests.Repo, "garderel.config/data", table.GetType().Name + ".txt"))), 1);
        }

        [Fact]
        public void ShippedTablesLoadAndComeBackEqualThroughTheZip()
        {
            var mgr = Fresh();
            foreach (var t in mgr.tables) LoadShipped((Util.ICSVSerializer)t);

            Assert.All(mgr.tables, t => Assert.True(t.count > 0));
            Assert.Equal(10, item.Inst().Find(4001).levels.Count);
            Assert.Equal(7, activity.Inst().Find(1).days.Count);
            Assert.Equal(1000, DeJson.Serializer.Read<CConf>(CodeStr.StrValue(1001)).estates[0]);

            // Each table's bytes are taken before the save, in the manager's order, so the
            // reloaded tables can be compared one by one.
            var before = mgr.tables.Select(Bytes).ToList();
            var path = Path.GetTempFileName();
            mgr.SaveBinaryZipFile(path, null);
            mgr = Fresh();
            mgr.LoadBinaryZipFile(File.ReadAllBytes(path), null, true);
            File.Delete(path);
            Assert.Equal(before, mgr.tables.Select(Bytes).ToList());
            // Dropping the reloaded tables leaves empty singletons for the other tests in the Core
            // collection.
            Fresh();
        }

        // The tables are singletons: drop the loaded ones so that others start empty.
        internal static CSVTableManager Fresh()
        {
            var old = CSVTableManager.Inst();
            if (old != null)
            {
                // Destroy is looked up on each table's concrete type and called before the
                // manager's own Destroy.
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
