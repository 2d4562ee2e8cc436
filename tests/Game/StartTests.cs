using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Util;
using Xunit;

namespace Tests.Game
{
    // The game as the README starts it: the server stand-in and the example host, each a process of its own,
    // the host driven by typed commands and read by the screen it prints.
    public class StartTests
    {
        internal static readonly string Repo = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        internal sealed class Run : IDisposable
        {
            public readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            readonly int m_port;
            readonly StringBuilder m_out = new StringBuilder();
            readonly StringBuilder m_log = new StringBuilder();
            readonly List<Process> m_procs = new List<Process>();
            Process m_game, m_server;
            int m_seen;

            // noUpdateSrv: the client checks only config.zip, not its version, before the login.
            public Run(bool noUpdateSrv = false)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                m_port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets"));
                File.WriteAllText(Path.Combine(dir, "StreamingAssets/GamePath.xml"),
                    Regex.Replace(File.ReadAllText(Path.Combine(Repo, "garderel/StreamingAssets/GamePath.xml")), @"127\.0\.0\.1:\d+", "127.0.0.1:" + m_port).Replace("noUpdateSrv=\"0\"", "noUpdateSrv=\"" + (noUpdateSrv ? 1 : 0) + "\""));
                File.Copy(Path.Combine(Repo, "stubs/GameServer/notice.xml"), Path.Combine(dir, "notice.xml"));
            }

            public void StartServer(string version = "1.0.0", string game = "/game")
            {
                File.WriteAllText(Path.Combine(dir, "GameServer.json"), "{\"port\": " + m_port + ", \"data\": \"" + Path.Combine(Repo, "garderel.config/data")
                    + "\", \"version\": \"" + version + "\", \"clientUrl\": \"http://127.0.0.1/client\", \"game\": \"" + game + "\"}");
                var server = m_server = Start("GameServer.dll", Path.Combine(dir, "GameServer.json"));
                var up = new ManualResetEventSlim();
                server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("GameServer:")) up.Set(); };
                server.BeginOutputReadLine();
                Assert.True(up.Wait(30000), "the server stand-in did not start");
            }

            public void StopServer()
            {
                m_server.Kill();
                m_server.WaitForExit();
            }

            public void StartGame(string platform = "WindowsEditor")
            {
                File.WriteAllText(Path.Combine(dir, "example.json"), "{\"dataPath\": \"" + Path.Combine(Repo, "garderel")
                    + "\", \"streamingAssetsPath\": \"StreamingAssets\", \"persistentDataPath\": \"run\", \"platform\": \"" + platform + "\"}");
                m_game = Start("example.dll", Path.Combine(dir, "example.json"));
                m_game.OutputDataReceived += (s, e) => { lock (m_out) m_out.AppendLine(e.Data); };
                m_game.BeginOutputReadLine();
                m_game.ErrorDataReceived += (s, e) => { lock (m_log) m_log.AppendLine(e.Data); };
            }

            Process Start(string dll, string settings)
            {
                var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
                psi.ArgumentList.Add(settings);
                var p = Process.Start(psi);
                p.ErrorDataReceived += (s, e) => { };
                p.BeginErrorReadLine();
                m_procs.Add(p);
                return p;
            }

            public void Type(string command)
            {
                m_game.StandardInput.WriteLine(command);
            }

            // A guest login from the start frame, the agreement accepted first unless the account is saved.
            public void Login(bool first = true)
            {
                See("[StartGameFrame]");
                foreach (var node in new[] { "@TheAgreement/@Agree", "@notice/@close", "@game/Agree/@AgreeToggle", "@game/@ok" })
                    if (first || node == "@game/@ok") Type("click StartGameFrame/" + node);
            }

            // Through the novice guide and the calendar to the home page.
            public void Guide()
            {
                See("[NoviceGuideFrame]");
                foreach (var frame in new[] { "NoviceGuideFrame", "NoviceGuideFrame", "CalendarFrame" }) Type("click " + frame);
            }

            // Waits until the screen, printed after what was already seen, shows the text; returns that screen on.
            public string See(string text, int seconds = 30)
            {
                for (var until = DateTime.Now.AddSeconds(seconds); DateTime.Now < until; Thread.Sleep(50))
                {
                    string s;
                    lock (m_out) s = m_out.ToString();
                    int i = s.IndexOf(text, m_seen, StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        int start = s.LastIndexOf("---- screen", i, StringComparison.Ordinal);
                        m_seen = i + text.Length;
                        return s.Substring(Math.Max(start, 0));
                    }
                }
                lock (m_out) throw new Xunit.Sdk.XunitException("not shown: " + text + "\n" + m_out);
            }

            // Waits until the game's log (its standard error) holds the text; returns the log.
            public string Logged(string text, int seconds = 30)
            {
                for (var until = DateTime.Now.AddSeconds(seconds); DateTime.Now < until; Thread.Sleep(50))
                    lock (m_log)
                        if (m_log.ToString().Contains(text)) return m_log.ToString();
                lock (m_log) throw new Xunit.Sdk.XunitException("not logged: " + text + "\n" + m_log);
            }

            public void Dispose()
            {
                foreach (var p in m_procs)
                {
                    if (!p.HasExited) p.Kill(true);
                    p.WaitForExit();
                    p.Dispose();
                }
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UpdateCheckLoadsConfigAndGuestLoginEndsOnHomePage()
        {
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame();
                run.Login();
                byte[] zip = File.ReadAllBytes(Path.Combine(run.dir, "run/config.zip"));
                var info = new AssetMetaInfo();
                info.Read(new RawStream(new MemoryStream(File.ReadAllBytes(Path.Combine(run.dir, "run/cfg.assetInfo")))));
                Assert.Equal(info.versionMD5, Crypt.GetMD5_32(zip, 0, zip.Length));
                string home = run.See("[HomePageFrame]");
                Assert.Contains("HomePageFrame/top/@MyCoin/@count \"500\"", home);
                Assert.Contains("HomePageFrame/buttom/@guide/Inside/@Text \"", home);
                Assert.Contains("[scene s_home]", home);
            }
            // A player build off Android and the editor starts too: the analytics set-up asks no ad plug-in for a channel.
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame("LinuxPlayer");
                run.See("[StartGameFrame]");
            }
        }

        [Fact]
        public void StartErrorPaths()
        {
            // The notice page unreachable: the error button shows, and retries once the server is up.
            using (var run = new Run())
            {
                run.StartGame();
                run.See("VersionCheckFrame/@error/@des \"NETWORK FAILED ...\"");
                run.StartServer();
                run.Type("click VersionCheckFrame/@error");
                run.See("[StartGameFrame]");
            }
            // Another client version on the server: the update check stops and offers the new client.
            using (var run = new Run())
            {
                run.StartServer("2.0.0");
                run.StartGame();
                run.See("VersionCheckFrame/@error/@des \"A new client is out, tap to get it\"");
                Assert.False(File.Exists(Path.Combine(run.dir, "run/config.zip")));
            }
            // No game server to hand out: the account login is refused and the player is told so.
            using (var run = new Run())
            {
                run.StartServer(game: "");
                run.StartGame();
                run.Login();
                Assert.DoesNotContain("[HomePageFrame]", run.See("MessageBoxFrame/@des \"No server\""));
            }
            // Another client version, past an update check that skips it: the game server refuses the login (code 100).
            using (var run = new Run(true))
            {
                run.StartServer("2.0.0");
                run.StartGame();
                run.Login();
                Assert.DoesNotContain("[HomePageFrame]", run.See("MessageBoxFrame/@des \"This client version is out of date, please update\""));
            }
            // The server gone after login: a request fails, ReconnectFrame shows and sends the login again,
            // which the restarted server, its players lost, refuses with an error box in its place.
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame();
                run.Login();
                run.Guide();
                run.See("[HomePageFrame]");
                run.StopServer();
                run.Type("click HomePageFrame/center/@invite");
                run.Type("click InviteFrame/@center");
                run.See("[ReconnectFrame]");
                run.StartServer();
                Assert.DoesNotContain("[ReconnectFrame]", run.See("MessageBoxFrame/@des \"Your login has expired, please log in again\""));
            }
            // A gzipped answer larger than the 4 MB buffer is cut to the buffer, not read forever.
            var gz = new MemoryStream();
            using (var z = new GZipStream(gz, CompressionLevel.Fastest, true)) z.Write(new byte[5 << 20]);
            var unzip = Task.Run(() => typeof(garderel.HttpNetwork).GetMethod("UnZip", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(RuntimeHelpers.GetUninitializedObject(typeof(garderel.HttpNetwork)), new object[] { gz.ToArray(), new byte[1 << 22] }));
            Assert.True(unzip.Wait(30000), "UnZip did not end");
            Assert.Equal(1 << 22, unzip.Result);
        }
    }
}
