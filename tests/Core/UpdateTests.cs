/*
 * Checks that an asset manifest survives a write and read, that an update package built against an
 * old manifest rejects a truncated copy and turns an old directory into the new one, and that
 * SafeFile keeps its last complete write. Each test gets a fresh temporary directory with a "d"
 * subfolder from Dir, and the manifests come from md5 and name pairs through Manifest. Each test
 * deletes its own directories at the end.
 */
using System.Collections.Generic;
using System.IO;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class UpdateTests
    {
        /// <summary>
        /// Each call gets a new directory because of the random file name, and the "d" subfolder
        /// lets tests write "d/..." paths at once.
        /// </summary>
        static string Dir(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "core-" + name + "-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "d"));
            return dir;
        }

        /// <summary>
        /// Arguments come as md5 and name pairs. An odd count throws IndexOutOfRangeException on
        /// the unpaired last md5.
        /// </summary>
        static AssetMetaManifest Manifest(params string[] md5AndNames)
        {
            var hashs = new List<AssetMetaInfo>();
            for (int i = 0; i < md5AndNames.Length; i += 2) hashs.Add(new AssetMetaInfo(md5AndNames[i], md5AndNames[i + 1], 3));
            var m = new AssetMetaManifest(hashs, new Dictionary<string, string> { { "a", "bundle1" } });
            // The manifest is written once into a discarded stream, so callers receive one that
            // has already been through Write. The package test reads versionMD5 from manifests it
            // never writes itself.
            m.Write(new RawStream(new MemoryStream()));
            return m;
        }

        [Fact]
        public void ManifestWritesItsMd5AndReadsBack()
        {
            // The entries are given out of name order. Reading back lists them by name, so d/a.bin
            // with md5 m1 comes first.
            var m = Manifest("m2", "d/b.bin", "m1", "d/a.bin");
            var ms = new MemoryStream();
            m.Write(new RawStream(ms));
            // 32 characters is the length of an MD5 written as hex.
            Assert.Equal(32, m.versionMD5.Length);
            ms.Position = 0;
            var back = new AssetMetaManifest();
            back.Read(new RawStream(ms));
            Assert.Equal(m.versionMD5, back.versionMD5);
            Assert.Equal(new[] { "d/a.bin", "d/b.bin" }, back.hashs.ConvertAll(h => h.name));
            Assert.Equal("m1", back.hashs[0].versionMD5);
            Assert.Equal("bundle1", back.GetFileMapping("ui/A.prefab"));
        }

        [Fact]
        public void PackageBuiltCheckedAndApplied()
        {
            var src = Dir("src");
            var dst = Dir("dst");
            File.WriteAllText(Path.Combine(src, "d/a.bin"), "new a");
            File.WriteAllText(Path.Combine(src, "d/c.bin"), "c");
            File.WriteAllText(Path.Combine(src, "top.txt"), "top");
            File.WriteAllText(Path.Combine(dst, "d/a.bin"), "old a");
            File.WriteAllText(Path.Combine(dst, "d/b.bin"), "b");
            // Against the old manifest, d/a.bin changes its md5, d/c.bin is new and d/b.bin is
            // gone. Applying the package must rewrite a, add c and delete b.
            var old = Manifest("1", "d/a.bin", "1", "d/b.bin");
            var now = Manifest("2", "d/a.bin", "1", "d/c.bin");

            var pkg = new MemoryStream();
            new ABUpdateFile().Create(pkg, src + "/", now, old, new Dictionary<string, string> { { "k", "v" } });
            pkg.Position = 0;
            Assert.True(new ABUpdateFile().CheckValid(new MemoryStream(pkg.ToArray())));
            // The same bytes minus the last one must fail the check.
            var cut = new MemoryStream(pkg.ToArray(), 0, (int)pkg.Length - 1);
            Assert.False(new ABUpdateFile().CheckValid(cut));

            string seen = null;
            // The callback receives the old and new manifest MD5s and the map that Create stored
            // in the package.
            Assert.True(new ABUpdateFile().Parse(pkg, dst, (from, dest, map) => seen = from + ">" + dest + ":" + map["k"]));
            Assert.Equal(old.versionMD5 + ">" + now.versionMD5 + ":v", seen);
            Assert.Equal("new a", File.ReadAllText(Path.Combine(dst, "d/a.bin")));
            Assert.Equal("c", File.ReadAllText(Path.Combine(dst, "d/c.bin")));
            // top.txt is in neither manifest, yet it still reaches the destination.
            Assert.Equal("top", File.ReadAllText(Path.Combine(dst, "top.txt")));
            Assert.False(File.Exists(Path.Combine(dst, "d/b.bin")));
            Directory.Delete(src, true);
            Directory.Delete(dst, true);
        }

        [Fact]
        public void SafeFileKeepsTheLastWholeWrite()
        {
            var dir = Dir("safe");
            var name = Path.Combine(dir, "cfg.assetInfo");
            using (var f = new SafeFile()) f.Open(name, false).WriteString("first");
            using (var f = new SafeFile()) Assert.Equal("first", f.Open(name, true).ReadString());

            // Only the inner stream is closed, and SafeFile never finishes. The half-written
            // "half" must not replace "first".
            var crashed = new SafeFile().Open(name, false);
            crashed.WriteString("half");
            ((IOStream)crashed).os.Close();
            using (var f = new SafeFile()) Assert.Equal("first", f.Open(name, true).ReadString());
            using (var f = new SafeFile()) f.Open(name, false).WriteString("second");
            using (var f = new SafeFile()) Assert.Equal("second", f.Open(name, true).ReadString());
            // An explicit Close before Dispose, and Dispose on a SafeFile that was never opened,
            // must both leave "third" readable without throwing.
            using (var f = new SafeFile()) { f.Open(name, false).WriteString("third"); f.Close(); }
            new SafeFile().Dispose();
            using (var f = new SafeFile()) Assert.Equal("third", f.Open(name, true).ReadString());
            Directory.Delete(dir, true);
        }
    }
}
