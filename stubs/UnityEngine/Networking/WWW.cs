// Stands in for the Unity engine (UnityEngine.WWW): a request started at once through UnityWebRequest.
using System;
using System.Net;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_request;

        public WWW(string url)
        {
            m_request = UnityWebRequest.Get(url);
            m_request.SendWebRequest();
        }

        public bool isDone { get { return m_request.isDone; } }
        public byte[] bytes { get { return m_request.downloadHandler.data; } }
        public void Dispose() { m_request.Dispose(); }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
