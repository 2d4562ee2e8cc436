// Stand-in for the game's update, account and game servers: one small HTTP program on 127.0.0.1 (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using config;
using garderel.tab;
using Util;

namespace GameServer
{
    public class Settings
    {
        public int port;
        public string data;
        public string version;
        public string clientUrl;
        public string game;
    }

    public static class Program
    {
        public static Settings settings;
        public static string url;
        static byte[] m_configZip;
        static byte[] m_cfgInfo;
        static string m_cfgMD5;
        static string m_notice;

        public static void Main(string[] args)
        {
            new Logger(null);
            string path = Path.GetFullPath(args.Length > 0 ? args[0] : "GameServer.json");
            settings = DeJson.Serializer.Read<Settings>(File.ReadAllText(path));
            url = "http://127.0.0.1:" + settings.port;
            BuildConfig(Path.Combine(Path.GetDirectoryName(path), settings.data));
            m_notice = File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "notice.xml")).Replace("$url", url);

            new Net.Protos(null);
            garderel.pps.ProtoReg.Register();
            Net.NetHelper.factory = Net.Protos.manager;

            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Console.WriteLine("GameServer: notice at " + url + "/notice");
            while (true)
            {
                var ctx = listener.GetContext();
                try
                {
                    Serve(ctx.Request, ctx.Response);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(e.Message, e);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        // config.zip is made from the tab-separated files, one per table, named as the table.
        static void BuildConfig(string dir)
        {
            CSVHelper.linesConverter = (type, bytes) =>
            {
                var lines = new List<List<string>>();
                foreach (var line in Encoding.UTF8.GetString(bytes).Split('\n'))
                    lines.Add(new List<string>(line.TrimEnd('\r').Split(UserDefineFormatParser.FieldSplit)));
                return lines;
            };
            var mgr = new CSVTableManager();
            foreach (var table in mgr.tables)
                ((ICSVSerializer)table).UnMarsh(CSVHelper.linesConverter("txt", File.ReadAllBytes(Path.Combine(dir, table.GetType().Name + ".txt"))), 1);
            string zip = Path.GetTempFileName();
            mgr.SaveBinaryZipFile(zip, null);
            m_configZip = File.ReadAllBytes(zip);
            File.Delete(zip);
            m_cfgMD5 = Crypt.GetMD5_32(m_configZip, 0, m_configZip.Length);
            var ms = new MemoryStream();
            new AssetMetaInfo(m_cfgMD5, "config.zip", m_configZip.Length).Write(new RawStream(ms));
            m_cfgInfo = ms.ToArray();
        }

        static void Serve(HttpListenerRequest req, HttpListenerResponse res)
        {
            Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath);
            var body = new MemoryStream();
            req.InputStream.CopyTo(body);
            byte[] data = null;
            switch (req.Url.AbsolutePath)
            {
                case "/notice":
                    data = Encoding.UTF8.GetBytes(m_notice);
                    break;
                case "/agreement":
                case "/privacy":
                    data = Encoding.UTF8.GetBytes("The local server stand-in keeps its players in memory only.");
                    break;
                case "/update/":
                    data = Encoding.UTF8.GetBytes(CheckVersion(Encoding.UTF8.GetString(body.ToArray())));
                    break;
                case "/update/cfg.assetInfo":
                    data = m_cfgInfo;
                    break;
                case "/update/config.zip":
                    data = m_configZip;
                    // "bytes=a-b" asks from a on; b may lie past the end.
                    string range = req.Headers["Range"];
                    if (range != null && req.HttpMethod != "HEAD")
                    {
                        string[] ab = range.Substring(range.IndexOf('=') + 1).Split('-');
                        int from = int.Parse(ab[0]);
                        int to = ab[1].Length > 0 ? Math.Min(int.Parse(ab[1]), data.Length - 1) : data.Length - 1;
                        res.StatusCode = 206;
                        res.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + data.Length);
                        data = new ArraySegment<byte>(data, from, Math.Max(0, to - from + 1)).ToArray();
                    }
                    break;
                case "/account":
                case "/game":
                    data = Game.Handle(body.ToArray());
                    break;
                default:
                    res.StatusCode = 404;
                    return;
            }
            res.ContentLength64 = data.Length;
            if (req.HttpMethod != "HEAD") res.OutputStream.Write(data, 0, data.Length);
        }

        static string CheckVersion(string json)
        {
            var rq = DeJson.Serializer.Read<UpdateVersion.Request>(json);
            var rs = new UpdateVersion.Response();
            if (rq.mversion != settings.version)
            {
                rs.client.state = UpdateVersion.Response.State.NeedUpdate;
                rs.client.url = settings.clientUrl;
            }
            else if (rq.cfg != m_cfgMD5)
            {
                rs.cfg = new UpdateVersion.Response.Result { state = UpdateVersion.Response.State.NeedUpdate, from = rq.cfg, dest = m_cfgMD5, url = url + "/update/config.zip" };
            }
            return DeJson.Serializer.Write(rs);
        }
    }
}
