/*
 * Runs the start-up update check and then enters the game. OnShow and retries start the GetNotice
 * coroutine, which shows the notice panel, reads server settings, compares the local config and
 * art versions with the server and downloads what changed. Its completion callback then offers a
 * new client, shows the downloader's error, or preloads bundles and calls HotcodeEntry.EnterGame.
 * The version records and asset mapping are static, so they outlive the frame and carry over
 * between retries, and m_updateClient records whether the server demanded a newer client.
 */
using DeBinary;
using DeJson;
using HtmlAgilityPack;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Util;
using garderel;

namespace garderel.LSharpScript
{
public class VersionCheckFrame : IDownloadFrame
{
  public RectTransform down;
  public Text down_version;
  public Text down_version_Tag;
  public GuiBar down_progressBar;
  public Text down_progressBar_Text;
  public Text down_progressBar_value;
  public Text down_progressBar_initialize;
  public Text down_wholeSize;
  public Button error;
  public Text error_des;
  public Image warning;
  public Text warning_Warning;
    /// <summary>
    /// Set only when the update server reports a client update. The error button then runs it
    /// instead of retrying, and it opens the returned URL when one is given.
    /// </summary>
    private Action m_updateClient;
    /// <summary>
    /// Local config version record; MetaVersion.Parse fills it, and its versionMD5 is sent to the
    /// server or compared with the remote one.
    /// </summary>
    private static AssetMetaInfo cfgVersion = new AssetMetaInfo();
    private static DownloadManager.ResClientVersion artVersion = new DownloadManager.ResClientVersion();
    /// <summary>
    /// Filled from mapping.bytes only on Android, iPhone and Windows players. Elsewhere it keeps
    /// its previous contents, which start empty, before being handed to artVersion.
    /// </summary>
    private static Dictionary<string, string> assetMapping = new Dictionary<string, string>();
        private void __LoadComponet(Transform transform)
        {
            this.down = transform.Find("@down").GetComponent<RectTransform>();
            this.down_version = transform.Find("@down/@version").GetComponent<Text>();
            this.down_version_Tag = transform.Find("@down/@version/Tag").GetComponent<Text>();
            this.down_progressBar = transform.Find("@down/@progressBar").GetComponent<GuiBar>();
            this.down_progressBar_Text = transform.Find("@down/@progressBar/Text").GetComponent<Text>();
            this.down_progressBar_value = transform.Find("@down/@progressBar/@value").GetComponent<Text>();
            this.down_progressBar_initialize = transform.Find("@down/@progressBar/@initialize").GetComponent<Text>();
            this.down_wholeSize = transform.Find("@down/@wholeSize").GetComponent<Text>();
            this.error = transform.Find("@error").GetComponent<Button>();
            this.error_des = transform.Find("@error/@des").GetComponent<Text>();
            this.warning = transform.Find("@warning").GetComponent<Image>();
            this.warning_Warning = transform.Find("@warning/@Warning").GetComponent<Text>();
        }

        private void __DoInit() { }

        private void __DoUninit() { }

        private void __DoShow() { }

        private void __DoHide() { }

        #region IDownloadFrame override functions
        public override GuiBar progressBar { get { return down_progressBar; } }
        public override Text progressValue { get { return down_progressBar_value; } }
        public override Text wholeSize { get { return down_wholeSize; } }

        public override void OnInitialize()
        {
            base.OnInitialize();

            __LoadComponet(transform);
            // One button serves both cases. With a pending client update it hides itself and opens
            // the new client; otherwise only read and checksum failures retry, so a click after a
            // write error does nothing.
            error.onClick.AddListener(delegate ()
            {
                if (m_updateClient != null)
                {
                    UnityHelper.Hide(error);
                    m_updateClient();
                }
                else if (DownloadManager.Inst().code == IDownloader.Code.FileReadError || DownloadManager.Inst().code == IDownloader.Code.FileCheckSumError)
                {
                    OnRetry();
                }
            });
        }

        /// <summary>
        /// Both progress labels start hidden. GetNotice shows the value label only once the server
        /// accepts this client, and Decompress swaps it for the initializing label.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            UnityHelper.Hide(down_progressBar_value);
            UnityHelper.Hide(down_progressBar_initialize);

            OnRetry();
        }

        protected override void OnRetry()
        {
            UnityHelper.Hide(error);

            // The callback routes by outcome in a fixed order: a client update wins over any
            // download code, and only an OK code goes on to preloading.
            coroutineHelper.StartCoroutine(GetNotice(),
                () =>
                {
                    if (m_updateClient != null)
                    {
                        UnityHelper.Show(error);
                        error_des.text = GamePath.error.InvalidClient;
                    }
                    else if (DownloadManager.Inst().code != IDownloader.Code.OK)
                    {
                        OnCode();
                    }
                    else
                    {
                        Decompress();
                    }
                }, true);
        }

        /// <summary>
        /// Only read, checksum and write failures get their own text. Any other failing code keeps
        /// whatever the label already holds, and the network message is used only when that is
        /// empty.
        /// </summary>
        protected override void OnCode()
        {
            if (DownloadManager.Inst().code != IDownloader.Code.OK)
            {
                UnityHelper.Show(error);
                switch (DownloadManager.Inst().code)
                {
                    case IDownloader.Code.FileReadError:
                        error_des.text = GamePath.error.ReadError;
                        break;
                    case IDownloader.Code.FileCheckSumError:
                        error_des.text = GamePath.error.CheckSumError;
                        break;
                    case IDownloader.Code.FileWriteError:
                        error_des.text = GamePath.error.WriteError;
                        break;
                }
                if (string.IsNullOrEmpty(error_des.text)) { error_des.text = "NETWORK FAILED ..."; }
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Returns the shared empty array rather than null when the file is missing under
        /// persistentDataPath.
        /// </summary>
        private byte[] Load(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;
            if (!File.Exists(path)) return PoolByteArrayAlloc.Empty;
            return File.ReadAllBytes(path);
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Each request is disposed in a finally block, so leaving through a yield break still
        /// releases it. An early yield break after a failed CheckValidClient also skips the mapping
        /// load and leaves GamePath.cversion and aversion unchanged.
        /// </summary>
        IEnumerator GetNotice()
        {
            UnityHelper.Show(warning, true);
            yield return WaitSeconds.Delay(2f); UnityHelper.Hide(warning, true);
            UnityHelper.Show(down, true);
            {
                UnityWebRequest request = UnityWebRequest.Get(GamePath.noticeURL);
                try
                {
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
                    request.timeout = 10;
                    yield return request.SendWebRequest();
                    // A non-empty request.error is reported as FileReadError. When
                    // CheckValidClient returns false, the coroutine stops here.
                    if (!DownloadManager.Inst().CheckValidClient(
                        (string.IsNullOrEmpty(request.error) ? IDownloader.Code.OK : IDownloader.Code.FileReadError))) { yield break; }
                    var html = new XMLParser().Parse(request.downloadHandler.text);
                    // Runs before the version step, which reads GamePath.noUpdateSrv and
                    // GamePath.debug.updateURL.
                    GamePath.Parse(html.SelectSingleNode("html/extra"));
                }
                finally
                {
                    if (request != null) ((IDisposable)request).Dispose();
                }
                // The local version records are read before either branch, since both send or
                // compare their versionMD5 values.
                yield return new DownloadManager.MetaVersion().Parse("cfg.assetInfo", cfgVersion);
                yield return new DownloadManager.MetaVersion().Parse("artClient.assetInfo", artVersion);

                // Without the update server, only config is checked. The remote cfg.assetInfo is
                // read directly, and a differing MD5 triggers a config.zip download from the same
                // base URL; art is never updated on this path.
                if (GamePath.noUpdateSrv)
                {
                    request = UnityWebRequest.Get(GamePath.debug.updateURL + "cfg.assetInfo");
                    try
                    {
                        Debug.Log(GamePath.debug.updateURL + "cfg.assetInfo");
                        request.timeout = 5;
                        yield return request.SendWebRequest();
                        if (!DownloadManager.Inst().CheckValidClient(
                            (string.IsNullOrEmpty(request.error) ? IDownloader.Code.OK : IDownloader.Code.FileReadError))) yield break;
                        AssetMetaInfo metaInfo = new AssetMetaInfo();
                        metaInfo.Read(new RawStream(new MemoryStream(request.downloadHandler.data)));
                        if (metaInfo.versionMD5 != cfgVersion.versionMD5)
                        {
                            yield return DownloadManager.Inst().CfgUpdate(cfgVersion, new UpdateVersion.Response.Result()
                            {
                                state = UpdateVersion.Response.State.Update,
                                from = cfgVersion.versionMD5,
                                dest = metaInfo.versionMD5,
                                url = GamePath.debug.updateURL + "config.zip",
                            });
                        }
                    }
                    finally
                    {
                        if (request != null) ((IDisposable)request).Dispose();
                    }
                }
                else
                {
                    // The account is sent empty, and the server answers with separate client,
                    // config and art states.
                    string str = DeJson.Serializer.Write(new UpdateVersion.Request { account = string.Empty, mversion = GamePath.mversion, platform = GamePath.platform, cfg = cfgVersion.versionMD5, art = artVersion.versionMD5 });
                    request = new UnityWebRequest(GamePath.debug.updateURL, "POST");
                    try
                    {
                        request.timeout = 5;
                        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(str));
                        request.downloadHandler = new DownloadHandlerBuffer();
                        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
                        yield return request.SendWebRequest();
                        if (!DownloadManager.Inst().CheckValidClient(
                            (string.IsNullOrEmpty(request.error) ? IDownloader.Code.OK : IDownloader.Code.FileReadError))) yield break;
                        var resp = DeJson.Serializer.Read<UpdateVersion.Response>(request.downloadHandler.text);
                        // A client update stops here, skipping config, art and the mapping load,
                        // and leaves m_updateClient for OnRetry's callback to detect.
                        if (resp.client.state == UpdateVersion.Response.State.Update)
                        {
                            m_updateClient = delegate ()
                            {
                                if (!string.IsNullOrEmpty(resp.client.url)) Application.OpenURL(resp.client.url);
                            };
                            yield break;
                        }
                        // Cleared once the server accepts this client, so an earlier client-update
                        // action no longer takes over the error button.
                        m_updateClient = null;
                        UnityHelper.Show(down_progressBar_value);
                        if (resp.cfg.state == UpdateVersion.Response.State.Update)
                        {
                            yield return DownloadManager.Inst().CfgUpdate(cfgVersion, resp.cfg);
                            // Art waits for a successful config update; a failed one stops the
                            // coroutine and leaves the failing code for OnCode.
                            if (DownloadManager.Inst().code != IDownloader.Code.OK) yield break;
                        }
                        if (resp.art.state == UpdateVersion.Response.State.Update)
                        {
                            yield return DownloadManager.Inst().AbUpdate(artVersion, resp.art);
                        }
                    }
                    finally
                    {
                        if (request != null) ((IDisposable)request).Dispose();
                    }
                }
            }
            RawStream rawStream;
            // Other platforms skip the file and keep the current static mapping.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                using (MemoryStream ms = new MemoryStream(GamePath.StreamingAssetsReadSync("mapping.bytes")))
                {
                    rawStream = new RawStream(ms);
                    assetMapping = DeBinary.Serializer.Read<Dictionary<string, string>>(rawStream);
                    rawStream.Close();
                }
            }
            // The art record is refreshed with its current MD5 and the mapping, which PreloadAndInit later
            // passes to BundleManager.
            artVersion.Update(artVersion.versionMD5, assetMapping);

            // Published only when the coroutine reaches its end.
            GamePath.cversion = cfgVersion.versionMD5;
            GamePath.aversion = artVersion.versionMD5;
        }

        private void Decompress()
        {
            UnityHelper.Hide(down_progressBar_value);
            UnityHelper.Show(down_progressBar_initialize);
            Preload();
        }
        /// <summary>
        /// Bundles, login music and framework setup finish in that order inside PreloadAndInit before EnterGame
        /// is called.
        /// </summary>
        public void Preload()
        {
            coroutineHelper.StartCoroutine(PreloadAndInit(GamePath.asset.preload), () =>
                HotcodeEntry.EnterGame(), true);
        }
        /// <summary>
        /// GamePath.asset.preload supplies the bundle names, and artVersion.mapping must already
        /// hold the mapping set in GetNotice.
        /// </summary>
        private IEnumerator PreloadAndInit(string[] abs)
        {
            yield return Singleton<BundleManager>.Inst().Initialize(abs, artVersion.mapping);
            yield return Singleton<MusicManager>.Inst().CrossFade(GamePath.music.login);
            yield return Singleton<Framework>.Instance.AfterInit();
        }
        /// <summary>
        /// Waits two seconds, then hides the warning panel with the same call GetNotice uses.
        /// </summary>
        IEnumerator AutoHide()
        {
            yield return WaitSeconds.Delay(2f);
            UnityHelper.Hide(warning, true);
        }
        #endregion
}
}
