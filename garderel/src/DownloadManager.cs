/*
 * Downloads and applies resource updates: resumable HTTP downloads into the persistent data
 * folder, replacement of the config archive, and asset bundle patches whose result is saved as a
 * version record. AbUpdate and CfgUpdate are coroutines that both run Breakpoint. Breakpoint
 * learns the file size with a HEAD request, then appends only the missing byte range to the local
 * file while advancing progress. Success is read from the shared m_code field after the download
 * step. For bundles, ResUpdateParser is handed to AsyncProcess to apply the patch.
 * ResClientVersion and MetaVersion hold and serialize the md5-plus-name-mapping record.
 */
using Util;

using System.Collections;
using System.IO;
using System;

using UnityEngine;
using UnityEngine.Networking;

using System.Collections.Generic;

#region tmp

public class DownloadManager : IDownloader
{
    /// <summary>
    /// Phase reported through state: AbUpdate sets Downloading before the transfer and Extract
    /// after it, even when the transfer failed.
    /// </summary>
    public enum State
    {
        Unknown,
        Downloading,
        Extract,
    }

    public class MetaVersion
    {
        /// <summary>
        /// Coroutine that reads a record file under persistentDataPath through UnityWebRequest; on
        /// any request error the passed record is left unchanged.
        /// </summary>
        public IEnumerator Parse(string name, IMetaInfo version)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(Path.Combine(Application.persistentDataPath, name)))
            {
                yield return request.SendWebRequest();

                if (string.IsNullOrEmpty(request.error))
                {
                    using (MemoryStream os = new MemoryStream(request.downloadHandler.data))
                    using (RawStream stream = new RawStream(os))
                    {
                        version.Read(stream);
                    }
                }
            }
        }

        public void Write(string name, IMetaInfo version)
        {
            using (FileStream os = File.OpenWrite(Path.Combine(Application.persistentDataPath, name)))
            using (RawStream stream = new RawStream(os))
            {
                version.Write(stream);
            }
        }
    }

    /// <summary>
    /// Binary layout is the md5 string, an Int32 entry count, then that many key/value string
    /// pairs, written and read in the same order by Write and Read.
    /// </summary>
    public class ResClientVersion : IMetaInfo
    {
        public string versionMD5
        {
            get { return m_versionMD5; }
        }

        private string m_versionMD5;

        public Dictionary<string, string> mapping
        {
            get { return m_mapping; }
        }

        private Dictionary<string, string> m_mapping
            = new Dictionary<string, string>();

        public ResClientVersion()
        {
        }

        public ResClientVersion(string md5, Dictionary<string, string> mapping)
        {
            Update(md5, mapping);
        }

        /// <summary>
        /// Stores the given dictionary reference itself, so the caller's dictionary becomes this
        /// record's mapping and a later Read clears it.
        /// </summary>
        public void Update(string md5, Dictionary<string, string> mapping)
        {
            m_versionMD5 = md5;
            m_mapping = mapping;
        }

        public void Read(IStream os)
        {
            // Cleared first so a read replaces the previous contents; a duplicate key in the
            // stream makes Dictionary.Add throw partway through.
            mapping.Clear();

            m_versionMD5 = os.ReadString();
            int count = os.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                string k = os.ReadString();
                string v = os.ReadString();
                mapping.Add(k, v);
            }
        }


        public void Write(IStream os)
        {
            os.WriteString(m_versionMD5);
            os.WriteInt32(mapping.Count);
            foreach (KeyValuePair<string, string> pair in mapping)
            {
                os.WriteString(pair.Key);
                os.WriteString(pair.Value);
            }
        }
    }

    State m_state = State.Unknown;
    public State state { get { return m_state; } }

    static DownloadManager m_instance;
    /// <summary>
    /// Returns the most recently constructed DownloadManager, or null if none has been constructed
    /// yet.
    /// </summary>
    public static DownloadManager Inst()
    {
        return m_instance;
    }

    /// <summary>
    /// A missing file yields PoolByteArrayAlloc.Empty rather than null, so callers can test length
    /// instead of null.
    /// </summary>
    private byte[] Load(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (!File.Exists(path))
            return PoolByteArrayAlloc.Empty;

        return File.ReadAllBytes(path);
    }

    public DownloadManager()
        : base()
    {
        m_instance = this;
    }

    /// <summary>
    /// Records the code in m_code and returns true only for Code.OK; the stored code then gates the
    /// later update steps.
    /// </summary>
    public bool CheckValidClient(Code code)
    {
        return (m_code = code) == Code.OK;
    }

    public IEnumerator CfgUpdate(AssetMetaInfo local,
        UpdateVersion.Response.Result resp)
    {
        string cfgFile = Path.Combine(Application.persistentDataPath, "config.zip");
        // Any old archive is removed so Breakpoint, which resumes from the existing file length,
        // downloads the whole archive from byte zero.
        if (File.Exists(cfgFile))
        {
            File.Delete(cfgFile);
        }

        yield return Breakpoint(resp.url, cfgFile);

        // Breakpoint only writes failure codes into m_code, so this reads the code as it stood
        // before the download unless the download failed.
        if (m_code == Code.OK)
        {
            // On success resp.dest becomes the recorded config version and is saved to
            // cfg.assetInfo.
            local.Update(resp.dest, "config.zip", 0);
            using (SafeFile file = new SafeFile())
            {
                local.Write(file.Open(Path.Combine(Application.persistentDataPath, "cfg.assetInfo"), false));
            }
        }
    }

    public IEnumerator AbUpdate(ResClientVersion local,
        UpdateVersion.Response.Result resp)
    {
        m_state = State.Downloading;

        // One temp file per version pair, e.g. from "3" and dest "4" give "3-4.tmp".
        string filename = resp.from + "-" + resp.dest + ".tmp";
        string fullPath = System.IO.Path.Combine(Application.persistentDataPath, filename);

        string dir = Path.GetDirectoryName(fullPath);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        // Every other .tmp file is deleted but the one for this pair is kept, so an interrupted
        // download of the same patch resumes where it stopped.
        string[] tmps = Directory.GetFiles(dir, "*.tmp");
        for(int i = 0; i < tmps.Length; ++i)
        {
            if (tmps[i] != fullPath)
            {
                File.Delete(tmps[i]);
            }
        }

        yield return Breakpoint(resp.url, fullPath);
        m_state = State.Extract;

        if (m_code == Code.OK)
        {
            // The patch is applied through ResUpdateParser, and the temp file is deleted only
            // after that step finishes; after a failed download it stays on disk for a later
            // resume.
            yield return AsyncProcess(new ResUpdateParser(fullPath, Application.persistentDataPath, local));
            File.Delete(fullPath);
        }
    }

    private IEnumerator Breakpoint(string url, string localPath)
    {
        UnityWebRequest headRequest = UnityWebRequest.Head(url);
        yield return headRequest.SendWebRequest();
        if (null != headRequest.error)
        {
            m_code = Code.DOWNLOADFAILE;
        }
        else
        {
            // The HEAD response's Content-Length sets progress.max; progress.current starts at
            // zero and is replaced below by the bytes already on disk.
            progress = new RangeValue(0, Int32.Parse(headRequest.GetResponseHeader("Content-Length")));
            string dir = Path.GetDirectoryName(localPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (FileStream fs = File.OpenWrite(localPath))
            {
                // Bytes already on disk count as done, e.g. 4000 of 10000 present means the GET
                // asks for "bytes=4000-10000" and writing starts at offset 4000; a file already at
                // full length sends no request.
                progress.current = (int)fs.Length;
                if (progress.current < progress.max)
                {
                    fs.Seek(progress.current , SeekOrigin.Begin);
                    using (UnityWebRequest request = UnityWebRequest.Get(url))
                    {
                        request.SetRequestHeader("Range", "bytes=" + progress.current + "-" + progress.max);
                        request.SendWebRequest();

                        int index = 0;
                        // Polls once per frame and writes whatever has arrived so far, so progress
                        // moves during the transfer instead of jumping at the end.
                        while (!request.isDone && !request.isHttpError && !request.isNetworkError)
                        {
                            yield return null;

                            index = Write(fs, request.downloadHandler, index);
                        }

                        if (!string.IsNullOrEmpty(request.error))
                        {
                            m_code = Code.DOWNLOADFAILE;
                        }
                        else
                        {
                            // A final write picks up any bytes that arrived after the last poll.
                            Write(fs, request.downloadHandler, index);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// handler.data holds everything received so far, and index counts how much of it is already in
    /// the file, so only the tail is written: data length 1500 with index 1000 writes 500 bytes and
    /// returns 1500.
    /// </summary>
    private int Write(FileStream fs, DownloadHandler handler, int index)
    {
        int toWrite = handler.data.Length - index;
        if (toWrite > 0)
        {
            fs.Write(handler.data, index, toWrite);
            index += toWrite;
            progress.current += toWrite;
        }

        return index;
    }

    public IEnumerator DownloadFileWithTimeout(string URL,
        float timeOut,
        DownloadHandler handler,
        Action<DownloadHandler> action)
    {
        // Backslashes become forward slashes so paths built with Windows separators still form a
        // valid URL.
        using (UnityWebRequest request = UnityWebRequest.Get(URL.Replace('\\', '/')))
        {
            code = Code.OK;
            request.downloadHandler = handler;
            // UnityWebRequest.timeout is whole seconds, so the float is truncated, e.g. 2.9
            // becomes 2.
            request.timeout = (int)timeOut;

            yield return request.SendWebRequest();

            // On failure the callback gets null instead of the handler, which is how the stream
            // overload below tells failure from success.
            if (!string.IsNullOrEmpty(request.error))
            {
                code = Code.DOWNLOADFAILE;
                action(null);
            }
            else
            {
                action(handler);
            }
        }
    }

    /// <summary>
    /// Buffers the whole response in memory, then copies it into resultOs on success or calls
    /// errorHappen on failure.
    /// </summary>
    public override IEnumerator DownloadFileWithTimeout(string URL, float timeOut, Stream resultOs, Action errorHappen)
    {
        yield return DownloadFileWithTimeout(URL, timeOut, new DownloadHandlerBuffer(),
            delegate (DownloadHandler hander)
        {
            if (null != hander)
                resultOs.Write(hander.data, 0, hander.data.Length);
            else
                errorHappen();
        }
        );
    }

    /// <summary>
    /// Patch-application job handed to AsyncProcess: Work applies the patch file, and done reports
    /// completion.
    /// </summary>
    class ResUpdateParser : IDownloader.IThreadCallBack
    {
        bool m_done = false;
        string m_tempSrc;
        string m_dstPath;
        ResClientVersion m_local;

        public ResUpdateParser(
            string tempSrc,
            string dstPath,
            ResClientVersion local)
        {
            m_tempSrc = tempSrc;
            m_dstPath = dstPath;
            m_local = local;
        }

        public void Work(object x)
        {
            using (FileStream fs = File.OpenRead(m_tempSrc))
            {
                ABUpdateFile updateAb = new ABUpdateFile();
                updateAb.Parse(fs, m_dstPath,
                    delegate(string from, string dest, Dictionary<string, string> mapping)
                        {
                            // The patch reports its destination version and name mapping, which
                            // replace the local record's contents.
                            m_local.Update(dest, mapping);
                        }
                );
            }

            // The updated record is saved to artClient.assetInfo only after the whole patch has
            // been parsed.
            using (SafeFile file = new SafeFile())
            {
                m_local.Write(file.Open(System.IO.Path.Combine(m_dstPath, "artClient.assetInfo"), false));
            }

            // Set last, so done turns true only once both the patch and the record file have been
            // written.
            m_done = true;
        } 

        public bool done
        {
            get { return m_done; }
        }
    }
}

#endregion
