/*
 * Builds and applies a binary patch between two asset manifests. A patch holds a header (version,
 * total length, crc, reserve), the from and dest MD5s, the changed files with their bytes, the
 * names to remove and a name mapping. Create diffs the manifests, writes the patch and then writes
 * the real length back into the header. Parse checks the header against the stream length before
 * it writes files under a base path, refusing any name that resolves outside it. SafeFile writes
 * through a .tmp file and keeps a .bak copy, and UpdateVersion only declares request and response
 * shapes.
 */
namespace Util
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class ABUpdateFile
    {
        public int                   version;
        public long                  length;
        public int                   crc;
        public int                   reserve;
        public string                from;
        public string                dest;

        /// <summary>
        /// Reads only the 20-byte header. The patch is valid when the version matches and the
        /// stored length equals the length of the whole stream.
        /// </summary>
        public bool CheckValid(Stream fs)
        {
            using (var ds = new RawStream(fs))
            {
                try {
                    this.version = ds.ReadInt32();
                    this.length  = ds.ReadInt64();
                    this.crc     = ds.ReadInt32();
                    this.reserve = ds.ReadInt32();
                    return this.version == VERSION
                        && this.length == ds.Length;
                }
                catch (Exception) {
                    return false;
                }
            }
        }

        /// <summary>
        /// Appends every top-level file in srcPath whose name lacks ".assetInfo", with an empty MD5
        /// and size 0. When old is null, upds is now.hashs itself, so these entries are added to
        /// the caller's manifest.
        /// </summary>
        void CreateMapping(string srcPath, List<AssetMetaInfo> upds)
        {
            var files = Directory.GetFiles(srcPath, "*.*", SearchOption.TopDirectoryOnly);  
            for (int i=0; i<files.Length; i++)
            {
                var file = files[i];
                if (!file.Contains(IDownloader.postfix)) 
                {
                    upds.Add( new AssetMetaInfo(string.Empty, Path.GetFileName(file), 0));
                }
            }
        }

        /// <summary>
        /// An entry counts as changed when it is missing from old or its MD5 or size differs. A
        /// name is removed when old has it and now does not. A null old ships every current entry.
        /// </summary>
        public void Create(Stream os, string srcPath, IMetaManifest now, IMetaManifest old, Dictionary<string, string> mapping)
        {
            var objNow = now.hashs;

            var objUpdated = new List<AssetMetaInfo>();
            var objShouldBeRemoved = new List<string>();

            if (old == null) 
            {
                objUpdated = objNow;
            }
            else
            {
                for (int i=0; i<objNow.Count; i++)
                {
                    var p = objNow[i];
                    var oldInfo = old.hashs.Find(it => it.name == p.name);
                    if (oldInfo == null || oldInfo.versionMD5 != p.versionMD5 || oldInfo.size != p.size)
                    {
                        objUpdated.Add(p);
                    }
                }

                for (int i=0; i<old.hashs.Count; i++)
                {
                    var p = old.hashs[i];
                    if (!objNow.Exists(it=>it.name == p.name))
                    {
                        objShouldBeRemoved.Add(p.name);
                    }
                }
            }

            this.CreateMapping(srcPath, objUpdated);

            this.version = VERSION;
            this.length  = 0;
            this.crc     = 0;
            this.reserve = 0;
            this.from    = old != null ? old.versionMD5 : string.Empty;
            this.dest    = now.versionMD5;

            // The length is written as 0 for now and replaced once the whole patch is known.
            using (var ds = new RawStream(os))
            {
                ds.WriteInt32(this.version);
                ds.WriteInt64(this.length);
                ds.WriteInt32(this.crc);
                ds.WriteInt32(this.reserve);
                ds.WriteString(this.from);
                ds.WriteString(this.dest);

                ds.WriteInt32(objUpdated.Count);
                var bytes = PoolByteArrayAlloc.Alloc(4096);
                for (int i=0; i<objUpdated.Count; i++)
                {
                    var p = objUpdated[i];
                    p.Write(ds);
                    // The path is built by plain concatenation, so srcPath must end with a
                    // separator.
                    using (var fe = File.OpenRead(srcPath + p.name))
                    {
                        // The Int32 size prefix tells Parse exactly how many content bytes follow
                        // this entry.
                        ds.WriteInt32((int)fe.Length);

                        while (fe.Position < fe.Length)
                        {
                            var size = fe.Read(bytes, 0, bytes.Length);
                            ds.Write(bytes, 0, size);
                        }
                    }
                }

                this.WriteRmv(ds, objShouldBeRemoved);
                this.WriteMap(ds, mapping);

                this.length = ds.Length;
                // Offset 4 skips the Int32 version, so this overwrites the Int64 length. The patch
                // must start at offset 0 of os for this offset and the stored length to line up.
                ds.Seek(4, SeekOrigin.Begin);
                ds.WriteInt64(this.length);

                PoolByteArrayAlloc.Free(bytes);
            }
        }

        public delegate void AfterParse(string from, string dest, Dictionary<string, string> mapping);
        /// <summary>
        /// Any exception, whether a bad header, an unsafe name or a truncated stream, returns
        /// false. Files written before the failure stay on disk.
        /// </summary>
        public bool Parse(Stream os, string path, AfterParse afterParse) 
        {
            using (var ds = new RawStream(os))
            {
                try
                {
                    var ver = ds.ReadInt32();
                    this.length = ds.ReadInt64();
                    this.crc = ds.ReadInt32();
                    this.reserve = ds.ReadInt32();
                    // The header is read completely before either check, so length, crc and
                    // reserve are set even when the patch is rejected.
                    if (ver != VERSION) return false;
                    if (this.length != os.Length) return false;

                    this.from = ds.ReadString();
                    this.dest = ds.ReadString();

                    var bytes = PoolByteArrayAlloc.Alloc(4096);
                    
                    var updCount = ds.ReadInt32();
                    for (int i=0; i<updCount; i++)
                    {
                        var p = new AssetMetaInfo();
                        p.Read(ds);

                        if (!IsInsideBase(path, p.name))
                        {
                            throw new InvalidDataException(p.name);
                        }

                        var name = Path.Combine(path, p.name);
                        // File.OpenWrite does not truncate, so without this delete a shorter new
                        // file would keep the old file's trailing bytes.
                        if (File.Exists(name)) File.Delete(name);
                        var pathName = Path.GetDirectoryName(name);
                        if (!Directory.Exists(pathName))
                        {
                            Directory.CreateDirectory(pathName);
                        }

                        using (var fe = File.OpenWrite(name))
                        {
                            var len = ds.ReadInt32();
                            while (len > 0)
                            {
                                // Each read is capped at the remaining length or 4096 bytes. A
                                // 10000-byte entry reads 4096, 4096 and then 1808. A read of 0
                                // throws, which makes Parse return false.
                                var block = ds.Read(bytes, 0, len < bytes.Length ? len : bytes.Length);
                                if (block <= 0) throw new EndOfStreamException();
                                fe.Write(bytes, 0, block);
                                len -= block;
                            }
                        }
                    }

                    var rmv = this.ReadRmv(ds);
                    for (int i=0; i<rmv.Count; i++)
                    {
                        if (!IsInsideBase(path, rmv[i]))
                        {
                            throw new InvalidDataException(rmv[i]);
                        }

                        var name = Path.Combine(path, rmv[i]);
                        if (File.Exists(name))
                        {
                            File.Delete(name);
                        }
                    }

                    // The mapping is read only after every file has been written and every listed
                    // file deleted.
                    afterParse(this.from, this.dest, this.ReadMap(ds));
                    PoolByteArrayAlloc.Free(bytes);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Rejects empty or rooted names, resolves both paths and checks the prefix. A separator is
        /// added to root so that "/data/app" does not match "/data/app2/x". With base "/data", the
        /// entry "../etc/x" resolves to "/etc/x" and fails. The comparison is ordinal, so case must
        /// match.
        /// </summary>
        private static bool IsInsideBase(string basePath, string entryName)
        {
            if (string.IsNullOrEmpty(entryName) || Path.IsPathRooted(entryName)) return false;
            var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            var full = Path.GetFullPath(Path.Combine(root, entryName));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        private void WriteRmv(IStream os, List<string> rmvs)
        {
            os.WriteInt32(rmvs.Count);
            for (int i=0; i<rmvs.Count; i++)
            {
                os.WriteString(rmvs[i]);
            }
        }

        private List<string> ReadRmv(IStream os)
        {
            var rmvs = new List<string>();
            var length = os.ReadInt32();
            for (int i=0; i<length; i++)
            {
                rmvs.Add(os.ReadString());
            }

            return rmvs;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, which Parse turns into false.
        /// </summary>
        private Dictionary<string, string> ReadMap(IStream ds)
        {
            var mapping = new Dictionary<string, string>();
            var len = ds.ReadInt32();
            for (int i=0; i<len; i++)
            {
                var key = ds.ReadString();
                var val = ds.ReadString();
                mapping.Add(key, val);
            }

            return mapping;
        }

        private void WriteMap(IStream ds, Dictionary<string, string> mapping)
        {
            ds.WriteInt32(mapping.Count);
            foreach (var kv in mapping)
            {
                ds.WriteString(kv.Key);
                ds.WriteString(kv.Value);
            }
        }

        /// <summary>
        /// Patches with any other version are refused by CheckValid and Parse.
        /// </summary>
        private const int VERSION = 1;
    }

    /// <summary>
    /// Writes go to name.tmp while the previous file is kept as name.bak, and Dispose copies the
    /// .tmp into place. Reads fall back to .bak when the main file is absent.
    /// </summary>
    public class SafeFile : IDisposable
    {
        private const string TMP = ".tmp";
        private const string BAK = ".bak";

        private string           m_fileName;
        private bool             m_readOnly;
        private FileStream       m_os;

        /// <summary>
        /// Returns null when neither the file nor its .bak exists.
        /// </summary>
        public static FileStream DWRead(string fileName)
        {
            if (File.Exists(fileName))
            {
                return File.OpenRead(fileName);
            }
            else if (File.Exists(fileName+BAK))
            {
                return File.OpenRead(fileName+BAK);
            }

            return null;
        }

        /// <summary>
        /// The current file, if any, becomes the new .bak, replacing an older one, and the main
        /// file is deleted, so until Dispose only .bak and .tmp exist.
        /// </summary>
        public static FileStream DWWrite(string fileName)
        {
            if (File.Exists(fileName))
            {
                if (File.Exists(fileName+BAK))
                {
                    File.Delete(fileName + BAK);
                }
                File.Copy(fileName, fileName+BAK);
                File.Delete(fileName);
            }

            return File.Create(fileName+TMP);
        }

        /// <summary>
        /// A leftover .tmp replaces the main file only if the main file exists; otherwise it is
        /// simply deleted, and reads then fall back to .bak.
        /// </summary>
        void Restore()
        {
            if (File.Exists(m_fileName + TMP))
            {
                if (File.Exists(m_fileName))
                {
                    File.Delete(m_fileName);
                    File.Copy(m_fileName + TMP, m_fileName);
                }
                File.Delete(m_fileName + TMP);
            }
        }

        /// <summary>
        /// Throws while a stream is still open, and returns null when opening read-only finds no
        /// file.
        /// </summary>
        public IStream Open(string fileName, bool readOnly)
        {
            if (m_os != null)
            {
                throw new InvalidOperationException("Need close first");
            }

            this.m_fileName = fileName;
            this.m_readOnly = readOnly;

            this.Restore();
            this.m_os = readOnly ? DWRead(fileName) : DWWrite(fileName);
            return this.m_os != null ? new RawStream(this.m_os) : null;
        }

        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // Only a file opened for writing, and not yet closed, has a temp file to move in.
            var opened = this.m_os != null;
            if (this.m_os != null)
            {
                this.m_os.Close();
                this.m_os = null;
            }

            // A second Dispose does nothing because opened is false by then; the .bak copy is left
            // in place after a write.
            if (opened && !this.m_readOnly)
            {
                if (File.Exists(this.m_fileName))
                {
                    File.Delete(this.m_fileName);
                }
                File.Copy(this.m_fileName + TMP, this.m_fileName);
                File.Delete(this.m_fileName + TMP);
            }
        }
    };

    /// <summary>
    /// Plain data holders: a request carrying account, platform and versions, and a response with
    /// one Result each for client, cfg and art. Update is an alias of NeedUpdate.
    /// </summary>
    public class UpdateVersion
    {
        public class Request
        {
            public string account;
            public string mversion;
            public string platform;
            public string cfg;
            public string art;
        }

        public class Response
        {
            public class Result
            {
                public State  state;
                public string from;
                public string dest;
                public string url;
            }

            public enum State
            {
                Latest,
                NeedUpdate,
                Update = NeedUpdate,
            }

            public Result client = new Result();
            public Result cfg    = new Result();
            public Result art    = new Result();
        }
    }
}
