/*
 * Sends one protocol object at a time to an HTTP address and dispatches the protocols in the
 * reply. Communicate queues a request. OnFrameUpdate, which StartGame adds to the TimerManager
 * frame callback and StopGame removes, wraps the request in a Net.HttpProto with header entries,
 * encodes it and POSTs it. It then polls each frame until the request finishes or five seconds
 * pass. Receive optionally gunzips the body and checks an MD5 header before decoding, runs each
 * returned protocol through Process on success, and reports each failure through the callback
 * given to StartGame.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using garderel.pps;
using ThreadPriority = System.Threading.ThreadPriority;
using UnityEngine.Networking;

namespace garderel
{
    public class HttpNetwork : Singleton<HttpNetwork>
    {
        protected Util.CoroutineHelper coroutineHelper = new Util.CoroutineHelper();
        /// <summary>
        /// Send buffer reused for every request: m_sendOs writes into it, so each EncodeProto call
        /// overwrites the previous encoding.
        /// </summary>
        private Util.BlockStream m_sendBs = new Util.BlockStream(1024);
        private MemoryStream m_recvBs = new MemoryStream();
        private string m_addr;
        private UnityWebRequest www;
        private Util.CodeStream m_sendOs;
        private Util.CodeStream m_recvOs;
        /// <summary>
        /// m_protoWaiting holds the request queued by Communicate and m_protoSending the one in
        /// flight; each holds at most one object.
        /// </summary>
        private object m_protoSending;
        private object m_protoWaiting;
        /// <summary>
        /// Real time at which the in-flight request started; OnRecv resets it to 0, which also
        /// turns off the timeout check.
        /// </summary>
        private float m_sendAt;
        private Action<ReasonType, int> m_closeWhenExcept;
        private string m_playerId;

        public HttpNetwork()
        {
            m_sendOs = new Util.CodeStream(m_sendBs);
            m_recvOs = new Util.CodeStream(m_recvBs);
        }

        public void StartGame(Action<ReasonType, int> closeWhenExcept)
        {
            m_protoSending = null;
            m_protoWaiting = null;
            // The callback is invoked on timeout, transport error, checksum mismatch, a
            // non-success code or an exception, with no null check, so it must not be null.
            m_closeWhenExcept = closeWhenExcept;
            Singleton<Util.TimerManager>.Inst().onFrameUpdate.Add(OnFrameUpdate);
        }

        public void StopGame()
        {
            m_protoSending = null;
            m_protoWaiting = null;
            Singleton<Util.TimerManager>.Inst().onFrameUpdate.Rmv(OnFrameUpdate);
        }

        public void BindPlayer(long playerId)
        {
            m_playerId = playerId.ToString();
        }

        public void Communicate(string addr, object proto)
        {
            // A call made while a request is queued or in flight is dropped without notice.
            if (IsSending())
                return;

            m_addr = addr;
            // The address and proto take effect on the next frame update, not immediately.
            m_protoWaiting = proto;
        }

        public bool IsSending()
        {
            return m_protoSending != null || m_protoWaiting != null;
        }

        public byte[] EncodeProto(object proto)
        {
            // Resetting the shared stream makes the returned bytes hold only this proto's
            // encoding.
            m_sendOs.SetLength(0L);
            Net.NetHelper.Encode(proto, m_sendOs);
            return m_sendBs.ToArray();
        }

        protected void OnRecv()
        {
            m_sendAt = 0f;
            m_protoSending = null;
        }

        protected virtual void OnFrameUpdate()
        {
            if (m_protoSending == null)
            {
                if (m_protoWaiting != null)
                {
                    Util.Logger.Instance.Info("Brarilor http request : " + m_protoWaiting.GetType().ToString());
                    m_protoSending = m_protoWaiting;
                    m_sendAt = Time.realtimeSinceStartup;

                    //http协议
                    var sendHttpProto = new Net.HttpProto();
                    // Header keys are char codes stored as ints ('m' is 109). They carry the two
                    // version strings and the id set by BindPlayer; m_playerId stays null until
                    // BindPlayer runs.
                    sendHttpProto.headers.Add(new KeyValuePair<int, string>('m', GamePath.mversion));
                    sendHttpProto.headers.Add(new KeyValuePair<int, string>('c', GamePath.cversion));
                    sendHttpProto.headers.Add(new KeyValuePair<int, string>('i', m_playerId));
                    sendHttpProto.protos.Add(m_protoWaiting);
                    www = new UnityWebRequest(m_addr, "POST");
                    // Both this request timeout and the five-second check in the else branch apply
                    // to the same request.
                    www.timeout = 5;
                    www.uploadHandler = new UploadHandlerRaw(EncodeProto(sendHttpProto));
                    www.downloadHandler = new DownloadHandlerBuffer();
                    www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
                    www.SendWebRequest();
                    // Clearing the waiting slot leaves IsSending true through m_protoSending until
                    // a reply or a timeout.
                    m_protoWaiting = null;
                }
            }
            else
            {
                // Example: a request sent at 12.0 s is checked at 17.2 s; 5.2 > 5, so Timeout is
                // reported even if the request is still running.
                if (m_sendAt > 0f && Time.realtimeSinceStartup - m_sendAt > 5f)
                {
                    OnRecv();
                    m_closeWhenExcept(ReasonType.Timeout, 0);
                }
                else if (www != null && www.isDone)
                {
                    OnRecv();
                    Receive(www);
                    // Dispose runs only after Receive has read the body and headers.
                    www.Dispose();
                    www = null;
                }
            }
        }

        /// <summary>
        /// Decompresses data into temp and returns the number of bytes written. Reading stops when
        /// the stream reports nothing available or Read returns 0, and at most temp.Length bytes
        /// are written.
        /// </summary>
        protected int UnZip(byte[] data, byte[] temp)
        {
            var gzis = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(new MemoryStream(data));
            int i = 0, n;
            while (gzis.Available > 0 && (n = gzis.Read(temp, i, temp.Length - i)) > 0)
            {
                i = i + n;
            }
            return i;
        }

        protected void Process(object proto)
        {
            Util.Logger.Instance.Info("Execute protocol : " + proto.ToString());
            // Runs the handler that GetImpl returns for proto, passing empty strings for both
            // addresses.
            ProtoImpls.manager.GetImpl(proto, 0L).Process(string.Empty, string.Empty);
        }

        void Receive(UnityWebRequest www)
        {
            // A transport error is reported as Timeout, not Error.
            if (www.error != null)
            {
                m_closeWhenExcept(ReasonType.Timeout, 0);
                return;
            }
            
            try
            {
                byte[] content = www.downloadHandler.data;
                int from = 0;
                int size = content.Length;
                var cencoding = www.GetResponseHeader("CONTENT-ENCODING");
                // The encoding header is matched case-insensitively. The decompressed bytes go
                // into the shared Util.Zip.dangers_4M buffer, and size becomes the decompressed
                // length.
                if (!string.IsNullOrEmpty(cencoding) && cencoding.ToUpper() == "GZIP")
                {
                    size = UnZip(content, Util.Zip.dangers_4M);
                    content = Util.Zip.dangers_4M;
                }
                var cmd5 = www.GetResponseHeader("CONTENT");
                // A missing CONTENT header skips verification; otherwise it must equal the MD5 of
                // the bytes from 'from' to from+size, or the reply is rejected with Error and code
                // 0.
                if (string.IsNullOrEmpty(cmd5) || cmd5 == Util.Crypt.GetMD5_32(content, from, size))
                {
                    m_recvOs.SetLength(0L);
                    m_recvOs.Write(content, from, size);
                    m_recvOs.Seek(0L, SeekOrigin.Begin);

                    // If the decoded object is not an HttpProto, nothing is processed and no
                    // callback fires.
                    var hp = Net.NetHelper.Decode(m_recvOs) as Net.HttpProto;
                    if (hp != null)
                    {
                        OnRecv();
                        // On success the protocols run in reply order; a non-success code passes
                        // hp.code to the callback and none of them run.
                        if (hp.code == CodeError.Succeed)
                        {
                            for (int i = 0; i < hp.protos.Count; ++i)
                            {
                                Process(hp.protos[i]);
                            }
                        }
                        else
                        {
                            m_closeWhenExcept(ReasonType.Error, hp.code);
                        }
                    }
                }
                else
                {
                    m_closeWhenExcept(ReasonType.Error, 0);
                }
            }
            catch (Exception e)
            {
                // Any exception from decompression, decoding or a protocol handler is logged and
                // reported as Error with code 0.
                Util.Logger.Instance.Error(e.Message, e);
                m_closeWhenExcept(ReasonType.Error, 0);
            }
        }
    }
}
