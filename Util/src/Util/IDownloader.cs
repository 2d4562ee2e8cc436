/*
 * Downloads one file into an in-memory BlockStream through a coroutine that a subclass supplies,
 * checks it against an optional MD5 and then writes it to disk. Small results are written straight
 * away on the calling thread. Larger ones go to a thread-pool worker that AsyncProcess polls once
 * per coroutine step. The outcome is reported through code, whose setter fires onCode.
 * IThreadCallBack ties a worker's Work method to the done flag that the coroutine polls.
 */
namespace Util
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Threading;

    public abstract class IDownloader
    {
        public const string postfix = ".assetInfo";
        public const string cfg = "config.zip";
        public const string cfgMeta = "cfg" + postfix;
        public const string artMeta = "art" + postfix;
        public const string artClientMeta = "artClient" + postfix;

        /// <summary>
        /// Several names share one value, so OK equals Normal, DOWNLOADFAILE and FileReadError
        /// equal ReadError, and so on; comparing against either name gives the same result.
        /// </summary>
        public enum Code
        {
            Normal,
            ReadError,
            CheckSumError,
            WriteError,
            OK = Normal, DOWNLOADFAILE = ReadError, FileReadError = ReadError, FileCheckSumError = CheckSumError, FileWriteError = WriteError,
        }

        public              ParamActions onCode = new ParamActions();
        public RangeValue   progress; 
        /// <summary>
        /// Every assignment fires onCode, even when the new value equals the old one.
        /// </summary>
        public Code         code   { 
            get {
                return m_code;
            } 
            
            protected set {
                this.m_code = value;
                this.onCode.Fire();
            }
        }

        protected Code m_code = Code.Normal;

        protected IDownloader() {}

        /// <summary>
        /// Subclasses implement the transfer; the errorHappen callback is the only way a failure
        /// reaches DownloadAndPersist, which sets ReadError from it.
        /// </summary>
        public abstract IEnumerator DownloadFileWithTimeout(string URL, float timeOut, Stream os, Action errorHappen);

        /// <summary>
        /// This method does not reset code, so any value other than Normal after the download ends
        /// it, including a value left by an earlier call. resSize is not read here.
        /// </summary>
        public IEnumerator DownloadAndPersist(string finalFilePath, string url, string md5, int resSize = 0)
        {
            BlockStream os = new BlockStream(1024);
            yield return this.DownloadFileWithTimeout(url, 5, os, delegate {
                this.code = Code.ReadError;
            });

            if (this.code != Code.Normal)
            {
                yield break;
            }
            
            finalFilePath = finalFilePath.Replace('\\', '/');

            // The stream is rewound before hashing because the download leaves its position at the
            // end.
            os.Seek(0, SeekOrigin.Begin);
            // A null or empty md5 skips verification; otherwise the hash covers the whole buffered
            // stream.
            var md5Ok = string.IsNullOrEmpty(md5) || md5 == Crypt.GetMD5_32(os);
            // The old file is removed only when the checksum passes, because both write paths open
            // with FileMode.CreateNew, which throws if the file exists.
            if (File.Exists(finalFilePath) && md5Ok)
            {
                File.Delete(finalFilePath);
            }

            var parentFolder = Path.GetDirectoryName(finalFilePath);
            if (!string.IsNullOrEmpty(parentFolder))
            {
                if (!Directory.Exists(parentFolder))
                {
                    Directory.CreateDirectory(parentFolder);
                }
            }

            // 10 << 10 is 10240 bytes. A 4000-byte download takes this synchronous branch, while a
            // 50000-byte one is saved on a pool thread.
            if (os.Length < (10 << 10))
            {
                os.Seek(0, SeekOrigin.Begin);
                if (md5Ok)
                {
                    os.Seek(0, SeekOrigin.Begin);
                    using (var fs = File.Open(finalFilePath, FileMode.CreateNew))
                    {
                        // Visit supplies each internal block with its valid byte count, so the
                        // file gets only filled bytes.
                        os.Visit((buffer, count) => fs.Write(buffer, 0, count));
                    }

                    os.Close();
                }
                else
                {
                    this.code = Code.CheckSumError;
                }
            }
            else
            {
                os.Seek(0, SeekOrigin.Begin);
                if (md5Ok)
                {
                    os.Seek(0, SeekOrigin.Begin);
                    var saveFile = new SaveFile(os, finalFilePath);
                    // The coroutine waits here until the worker sets done, and then copies its
                    // status into code, which fires onCode.
                    yield return this.AsyncProcess(saveFile);
                    this.code = saveFile.status;
                }
                else
                {
                    this.code = Code.CheckSumError;
                }
            }
        }

        /// <summary>
        /// The callback object is passed as both the work item and its state. The loop yields null
        /// each step until done turns true and has no timeout of its own.
        /// </summary>
        protected IEnumerator AsyncProcess(IThreadCallBack calback)
        {
            ThreadPool.QueueUserWorkItem(calback.Work, calback);
            while (!calback.done)
            {
                yield return null;
            }
        }

        public interface IThreadCallBack
        {
            bool done { get; }
            void Work(object x);
        }

        /// <summary>
        /// done becomes true only once Work assigns md5; the field is volatile so that the polling
        /// thread sees the write.
        /// </summary>
        protected class CaculateMd5 : IThreadCallBack
        {
            public CaculateMd5(byte[] bytes)
            {
                this.m_bytes = bytes;
            }

            public void Work(object x)
            {
                md5 = Crypt.GetMD5_32(m_bytes, 0, m_bytes.Length);
            }

            public bool done {
                get
                {
                    return md5 != null;
                }
            }

            private byte[] m_bytes;
            public volatile string md5;
        }

        /// <summary>
        /// Holds either a byte array or a BlockStream, and Work picks whichever is non-null.
        /// </summary>
        protected class SaveFile : IThreadCallBack
        {
            public SaveFile(byte[] bytes, string fullPath)
            {
                this.bytes = bytes;
                os = null;
                this.fullPath = fullPath;
            }

            public SaveFile(BlockStream os, string fullPath)
            {
                this.os = os;
                this.bytes = null;
                this.fullPath = fullPath;
            }

            public void Work(object x)
            {
                try {
                    if (bytes != null)
                    {
                        File.WriteAllBytes(fullPath, bytes);
                    }
                    else
                    {
                        // CreateNew throws if the file already exists, and the catch below turns
                        // that into WriteError.
                        using (var fs = File.Open(fullPath, FileMode.CreateNew))
                        {
                            os.Visit((buffer, count) => fs.Write(buffer, 0, count));
                        }
                    }

                    this.status = Code.Normal;
                } catch (Exception e) {
                    Logger.Instance.Error(e.Message, e);
                    this.status = Code.WriteError;
                }

                // done is set after status, so a poller that sees done reads the final status.
                this.m_done = true;
            }

            public bool done {
                get { return this.m_done; }
            }

            private byte[]      bytes;
            private BlockStream os;
            private string      fullPath;
            private bool        m_done;
            public volatile Code         status; 
        }
    }
}
