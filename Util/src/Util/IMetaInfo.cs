/*
 * Holds per-asset metadata (MD5, name, size) and a manifest made of a list of those plus a map
 * from asset path to bundle name, both serialised through IStream. Write on the manifest computes
 * its versionMD5 from the stream bytes present at that point and then appends the hash and the
 * mapping. Read clears everything and rebuilds the manifest in the same order.
 */
namespace Util
{
    using System.Collections.Generic;
    using System.IO;

    public interface IMetaInfo
    {
        string versionMD5 { get; }
        void  Write(IStream os);
        void  Read(IStream os);
    }

    public class AssetMetaInfo : IMetaInfo
    {
        private string m_versionMD5;
        private string m_name;
        /// <summary>
        /// The size is not serialised, so it stays 0 on an instance filled by Read.
        /// </summary>
        private long   m_size;

        public string versionMD5 {
            get { return m_versionMD5; }
        }

        public string name {
            get { return m_name; }
        }

        public long size {
            get { return m_size; }
        }

        public AssetMetaInfo()
        {
        }

        public AssetMetaInfo(string md5, string name, long length)
        {
            Update(md5, name, length);    
        }

        public void Update(string md5, string name, long length)
        {
            m_versionMD5 = md5;
            m_name = name;
            m_size = length;
        }

        /// <summary>
        /// Only the MD5 and the name are written, and Read expects exactly these two strings in
        /// this order.
        /// </summary>
        public void Write(IStream os) 
        {
            os.WriteString(m_versionMD5);
            os.WriteString(m_name);
        }

        public void Read(IStream os) 
        {
            this.m_versionMD5 = os.ReadString();
            this.m_name = os.ReadString();
        }
    };

    public interface IMetaManifest
    {
        List<AssetMetaInfo> hashs { get; }
        string versionMD5 { get; }
    }   

    public class AssetMetaManifest : IMetaManifest, IMetaInfo
    {
        private List<AssetMetaInfo> m_hashs;
        private string m_versionMD5;
        private Dictionary<string, string> m_assetMapping;

        public List<AssetMetaInfo> hashs {
            get { return m_hashs; }
        }

        public string versionMD5 {
            get { return m_versionMD5; }
        }

        public Dictionary<string, string> assetMapping {
            get { return m_assetMapping; }
        }

        public AssetMetaManifest()
        {
            this.m_hashs = new List<AssetMetaInfo>();
            this.m_assetMapping = new Dictionary<string, string>();
        }

        /// <summary>
        /// The caller's list is sorted in place by name and kept, not copied, so the order of
        /// entries and therefore versionMD5 do not depend on input order.
        /// </summary>
        public AssetMetaManifest(List<AssetMetaInfo> hashs, Dictionary<string, string> fileMapping)
        {
            hashs.Sort((x, y) => x.name.CompareTo(y.name));
            this.m_hashs = hashs;
            this.m_assetMapping = fileMapping;
        }

        public void Write(IStream os)
        {
            os.WriteInt32(m_hashs.Count);
            for (int i=0; i<m_hashs.Count; i++)
            {
                m_hashs[i].Write(os);
            }
            // The hash is taken here, after the entries and before the mapping, so mapping changes
            // do not alter versionMD5.
            this.CheckMD5Hash(os);

            os.WriteString(m_versionMD5);
            os.WriteInt32(m_assetMapping.Count);
            foreach(var kv in m_assetMapping)
            {
                os.WriteString(kv.Key);
                os.WriteString(kv.Value);
            }
        }

        /// <summary>
        /// Hashes the stream from position 0, including anything written before this manifest, then
        /// returns to the end to continue writing. os must be an IOStream, since its underlying
        /// stream is read directly.
        /// </summary>
        private void CheckMD5Hash(IStream os)
        {
            os.Seek(0, SeekOrigin.Begin);
            this.m_versionMD5 = Crypt.GetMD5_32((os as IOStream).os);
            os.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// A null stream leaves an empty manifest with an empty versionMD5. A duplicate mapping key
        /// makes Dictionary.Add throw.
        /// </summary>
        public void Read(IStream os) 
        {
            this.m_hashs.Clear();
            this.m_versionMD5 = string.Empty;
            this.m_assetMapping.Clear();

            if (os == null) return;
            var versionCount = os.ReadInt32();
            for (int i=0; i<versionCount; i++)
            {
                var versionInfo = new AssetMetaInfo();
                versionInfo.Read(os);
                this.m_hashs.Add(versionInfo);
            }

            this.m_versionMD5 = os.ReadString();
            versionCount = os.ReadInt32();
            for (int i=0; i<versionCount; i++)
            {
                var assetPath = os.ReadString();
                var assetBundleName = os.ReadString();
                this.m_assetMapping.Add(assetPath, assetBundleName);
            }
        }

        /// <summary>
        /// Replaces the entry with the same name or appends a new one. An appended entry does not
        /// keep the sorted order, and versionMD5 is not recomputed until the next Write.
        /// </summary>
        public void UpdateMetaInfo(AssetMetaInfo info)
        {
            int idx = this.m_hashs.FindIndex(it=>it.name == info.name);
            if (idx >= 0)
            {
                this.m_hashs[idx] = info;
            }
            else
            {
                this.m_hashs.Add(info);
            }
        }

        public void UpdateFileMapping(string assetPath, string assetBundleName)
        {
            this.m_assetMapping[assetPath] = assetBundleName;
        }

        /// <summary>
        /// Lookup keys are bare lowercased names. "UI/Main.prefab" loses both its directory and its
        /// extension and becomes "main", while "UI/Main" has no extension, keeps its directory and
        /// becomes "ui/main".
        /// </summary>
        public string GetFileMapping(string name)
        {
            if (Path.HasExtension(name))
            {
                name = Path.GetFileNameWithoutExtension(name);
            }
            return m_assetMapping.TryGetValue(name.ToLower(), out var ret) ? ret : null;
        }
    };
}
