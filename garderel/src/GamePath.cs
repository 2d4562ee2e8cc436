/*
 * Holds game-wide settings in static fields filled from two XML sources. The static constructor
 * creates the nested settings objects and reads GamePath.xml from StreamingAssets. From it, it
 * takes the platform, version, channel and flag attributes, and then the notice and policy URLs
 * from the platform_<current> node. Parse is called later with another XML root; it fills the
 * debug, manifest, asset, music and download-error settings and keeps that root in extraRoot. A
 * failure in the constructor is logged and leaves the later fields at their defaults, while Parse
 * has no exception handling of its own.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Util;
using HtmlAgilityPack;
using VM;
using Logger = Util.Logger;

public class GamePath
{
    public static string platform;
    public static string noticeURL;
    public static string privacyPolicyURL;
    public static string userAgreementURL;
    public static string mversion;
    public static string cversion;
    public static string aversion;
    public static string channel;
    public static bool noUpdateSrv;
    public static bool test;
    public static bool ads;
    public static Debug debug;
    public static Asset asset;
    public static Music music;
    public static Manifest manifest;
    public static DownloadError error;
    
    public class Debug
    {
        public string accountURL;
        public string updateURL;
        public bool ad;
        public CuaEntry.AssemblyType cua;
    }

    public class Asset
    {
        public string[] sprites;
        public string[] fonts;
        public string[] preload;
    }

    public class Music
    {
        public string login;
        public string main;
        public string combatWin;
        public string combatLose;
    }

    public class Manifest
    {
        public string cfg;
        public string art;
    }

    public class DownloadError
    {
        public string ReadError;
        public string CheckSumError;
        public string WriteError;
        public string InvalidClient;
    }

    /// <summary>
    /// Reads a file under StreamingAssets synchronously and logs any exception, returning null. On
    /// Android that folder is inside the packaged app, so the file is fetched through WWW;
    /// elsewhere File.ReadAllBytes reads it directly.
    /// </summary>
    public static byte[] StreamingAssetsReadSync(string path)
    {
        string url = Application.streamingAssetsPath + "/" + path;
        if (Application.platform == RuntimePlatform.WindowsEditor && Application.platform == RuntimePlatform.OSXEditor)
        {
            return File.ReadAllBytes(url);
        }
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // path是url，www直接读取，返回byte[]
                using (WWW www = new WWW(url))
                {
                    // Spins on the calling thread until the request finishes so the bytes can be
                    // returned synchronously, which blocks that thread for the whole read.
                    while (!www.isDone)
                    {
                    }
                    return www.bytes;
                }
            }
            // path是url，IO直接读取，返回byte[]
            return File.ReadAllBytes(url);
        }
        catch (Exception e)
        {
            Logger.Instance.Error(e.Message, e);
        }
        return null;
    }

    static GamePath()
    {
        // The nested objects are created before the try, so Parse can fill them even if reading
        // GamePath.xml fails.
        debug = new Debug();
        asset = new Asset();
        music = new Music();
        manifest = new Manifest();
        error = new DownloadError();
        try
        {
            var data = StreamingAssetsReadSync("GamePath.xml");
            XMLParser xp = new XMLParser();
            // If the read failed, data is null and GetString throws; the catch logs it and every
            // field assigned below keeps its default.
            XMLNode node = xp.Parse(Encoding.UTF8.GetString(data));
            var applicationNode = node.SelectSingleNode("application/platform");
            platform = applicationNode.GetAttribute("current");
            mversion = applicationNode.GetAttribute("version");
            channel = applicationNode.GetAttribute("channel");
            // Flags are stored as integers and only exactly 1 counts as true, e.g. "0" or "2" give
            // false. A non-numeric value makes int.Parse throw, which skips every assignment after
            // it.
            noUpdateSrv = int.Parse(applicationNode.GetAttribute("noUpdateSrv")) == 1;
            test = int.Parse(applicationNode.GetAttribute("test")) == 1;
            ads = int.Parse(applicationNode.GetAttribute("ads")) == 1;
            // The node name is built from the current attribute, e.g. current="android" selects
            // application/platform_android.
            var platformNode = node.SelectSingleNode("application/platform_" + platform);
            noticeURL = platformNode.GetAttribute("notice");
            privacyPolicyURL = platformNode.GetAttribute("privacyPolicy");
            userAgreementURL = platformNode.GetAttribute("userAgreement");
        }
        catch (Exception e)
        {
            Logger.Instance.Error(e.Message, e);
        }
    }

    public static XMLNode extraRoot;
    public static void Parse(XMLNode root)
    {
        // Kept so other code can read further settings from the same document after parsing.
        extraRoot = root;
        var debugNode = root.SelectSingleNode("debug");
        debug.accountURL = debugNode.GetAttribute("account");
        debug.updateURL = debugNode.GetAttribute("update");
        int cua = 0;
        int.TryParse(debugNode.GetAttribute("cua"), out cua);
        debug.cua = CuaEntry.AssemblyType.Cua;
        Logger.Instance.Info("Cua Script Type : " + debug.cua);
        var manifestNode = root.SelectSingleNode("manifest");
        manifest.cfg = manifestNode.GetAttribute("cfg");
        manifest.art = manifestNode.GetAttribute("art");
        var assetPreloadNode = root.SelectSingleNode("asset/preload");
        // Preload paths are split on '|' while sprites and fonts use ','; e.g. "a|b" yields two
        // preload entries.
        asset.preload = assetPreloadNode.GetAttribute("path").Split('|');
        var assetSpritesNode = root.SelectSingleNode("asset/sprites");
        asset.sprites = assetSpritesNode.GetAttribute("path").Split(',');
        var assetFontsNode = root.SelectSingleNode("asset/fonts");
        asset.fonts = assetFontsNode.GetAttribute("path").Split(',');
        var musicLoginNode = root.SelectSingleNode("music/login");
        music.login = musicLoginNode.GetAttribute("music");
        var musicMainNode = root.SelectSingleNode("music/main");
        music.main = musicMainNode.GetAttribute("music");
        // The XML nodes combatVictor and combatDefeat fill combatWin and combatLose.
        var musicCombatWinNode = root.SelectSingleNode("music/combatVictor");
        music.combatWin = musicCombatWinNode.GetAttribute("music");
        var musicCombatLoseNode = root.SelectSingleNode("music/combatDefeat");
        music.combatLose = musicCombatLoseNode.GetAttribute("music");
        // Each download error message is read from the text attribute of its node under download.
        var dlReadErrorNode = root.SelectSingleNode("download/ReadError");
        error.ReadError = dlReadErrorNode.GetAttribute("text");
        var dlCheckSumErrorNode = root.SelectSingleNode("download/CheckSumError");
        error.CheckSumError = dlCheckSumErrorNode.GetAttribute("text");
        var dlWriteErrorNode = root.SelectSingleNode("download/WriteError");
        error.WriteError = dlWriteErrorNode.GetAttribute("text");
        var dlInvalidClientNode = root.SelectSingleNode("download/InvalidClient");
        error.InvalidClient = dlInvalidClientNode.GetAttribute("text");
    }
}
