/*
 * Tests of the framework's managers, run on the engine setup that EngineTest gives: GuiManager
 * showing and hiding frames built from the views folder beside this file, the script host calling
 * script methods by name, TimerManager's timers and server clock, ModuleManager's hook order, and
 * DownloadManager fetching over HTTP from a local TcpListener. Singletons a test replaces go
 * through Fresh, so the instance from before comes back after it; the download test restores
 * DownloadManager's static field through Undo instead. Time moves only by Run or Drive, so every
 * timer or coroutine assertion rests on how many frames were stepped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using garderel;
using garderel.LSharpScript;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;
using Util.ILSharp;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class FrameworkTests : EngineTest
    {
        /// <summary>
        /// Writes each hook it receives into a log shared by all modules, as name.hook, so the
        /// order of calls across modules can be read back as one string.
        /// </summary>
        class Module : IModule
        {
            readonly string m_name;
            readonly List<string> m_log;
            public Module(string name, List<string> log) { m_name = name; m_log = log; }
            public void OnLogin() { m_log.Add(m_name + ".login"); }
            public void OnLogout() { m_log.Add(m_name + ".logout"); }
            public void OnMainEnter() { m_log.Add(m_name + ".enter"); }
            public void OnMainExit() { m_log.Add(m_name + ".exit"); }
        }

        [Fact]
        public void GuiManagerShowsAndHidesFramesFromTheirViews()
        {
            Fresh(() => new BundleManager());
            var gui = Fresh(() => new GuiManager());
            Scripts(ViewsDir());

            // ShowFrame<T> returns the script object; its api is the ILSharpWrapper component that
            // carries the frame in the scene.
            var script = gui.ShowFrame<DropItemPanel>();
            var frame = (ILSharpWrapper)script.api;
            // The frame's parent object is owned, so Dispose destroys it if the test fails before
            // Uninitialize.
            Own(frame.transform.parent.gameObject);
            Assert.Same(script, frame.hotfixScript);
            Assert.Equal("DropItemPanel", frame.name);
            Assert.True(frame.gameObject.activeInHierarchy);
            Assert.True(gui.IsTop("DropItemPanel"));

            var teaching = gui.ShowFrame("TeachingFrame");
            Assert.True(gui.IsTop("TeachingFrame"));
            // Clicking the teaching frame is expected to hide it and leave DropItemPanel on top
            // again.
            EventSystem.Click(teaching.gameObject);
            Assert.False(teaching.gameObject.activeSelf);
            Assert.True(gui.IsTop("DropItemPanel"));

            gui.HideFrame("DropItemPanel");
            Assert.False(frame.gameObject.activeSelf);
            Assert.False(gui.IsTop("DropItemPanel"));
            // Showing a hidden frame hands back the same wrapper, reactivated, not a new one.
            Assert.Same(frame, gui.ShowFrame("DropItemPanel"));
            Assert.True(frame.gameObject.activeSelf);
            gui.Uninitialize();
            // One frame is stepped before the check, and a destroyed UnityEngine.Object then tests
            // false.
            Run(0.05f);
            Assert.False(frame);
        }

        [Fact]
        public void ScriptHostCallsScriptMethodsByName()
        {
            // Builds a view tree with children named @des, @ok and @cancel, and returns its text
            // and cancel button for the assertions.
            GameObject Box(string name, out Text des, out GameObject cancel)
            {
                var go = Make(name, typeof(RectTransform));
                des = Child(go, "@des", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                Child(go, "@ok", typeof(RectTransform), typeof(Button));
                cancel = Child(go, "@cancel", typeof(RectTransform), typeof(Button));
                return go;
            }
            var box = Box("MessageBoxFrame", out var des, out var cancel);
            var host = new LSharpAPIImpl();
            // OnInitialize takes the script's full type name and the GuiFrame it is attached to.
            host.OnInitialize("garderel.LSharpScript.MessageBoxFrame", box.AddComponent<GuiFrame>());
            var script = (MessageBoxFrame)host.hotfixScript;

            // An argument list that fits no SetDesc overload returns null and leaves the text as
            // it was.
            Assert.Null(host.CarefullyInvoke("SetDesc", 5));
            Assert.Equal("", des.text);
            host.CarefullyInvoke("SetDesc", "hello", MsgBoxType.Mbt_Ok);
            Assert.Equal("hello", des.text);
            Assert.False(cancel.activeSelf);
            // GetMethod matches on parameter types, so SetDesc(int) is not found.
            Assert.Null(host.GetMethod("SetDesc", typeof(int)));
            // Mbt_OkCancel shows the cancel button that Mbt_Ok had hidden.
            host.Invoke(host.GetMethod("SetDesc", typeof(string), typeof(MsgBoxType)), "again", MsgBoxType.Mbt_OkCancel);
            Assert.Equal("again", des.text);
            Assert.True(cancel.activeSelf);
            // A private method is reached too.
            Box("other", out var otherDes, out _);
            // Given another box's root, __LoadComponet is expected to rebind script.des to that
            // box's @des text.
            host.CarefullyInvoke("__LoadComponet", otherDes.transform.parent);
            Assert.Same(otherDes, script.des);
        }

        [Fact]
        public void TimerManagerRunsTimersAndKeepsTheServerClock()
        {
            var timers = TimerManager.Inst();
            int ticks = 0, frames = 0;
            Action tick = () => ticks++;
            // The same delegate is added twice; the test expects two ticks in the 750 ms that
            // follow.
            timers.Add(tick, 300);
            timers.Add(tick, 300);
            timers.onFrameUpdate.Add(() => frames++);
            timers.Synchronize(1000, 0, 0);
            Run(0.75f);
            Assert.Equal(2, ticks);
            // Run(0.75f) is 15 frames of 50 ms, and onFrameUpdate runs once in each.
            Assert.Equal(15, frames);
            Assert.Equal(50, timers.deltaTimeMs);
            // 1000750 is the 1000 passed to Synchronize as 1000 × 1000 ms, plus 15 frames of 50
            // ms; Now() is that many milliseconds past twepoch.
            Assert.Equal(1000750, timers.serverTimeMs);
            Assert.Equal(TimerManager.twepoch.AddMilliseconds(1000750), timers.Now());
            timers.Remove(tick);
            // After Remove, ten more frames add no tick.
            Run(0.5f);
            Assert.Equal(2, ticks);
        }

        [Fact]
        public void ModuleManagerPassesEachHookToTheModulesInOrder()
        {
            // Each hook reaches the modules in the order they were registered, all of them before
            // the next hook starts.
            var modules = Fresh(() => new ModuleManager());
            var log = new List<string>();
            modules.Regist(new Module("a", log));
            modules.Regist(new Module("b", log));
            modules.Login();
            modules.MainEnter();
            modules.MainExit();
            modules.Logout();
            Assert.Equal("a.login b.login a.enter b.enter a.exit b.exit a.logout b.logout", string.Join(" ", log));
        }

        // Answers "/notice.txt" with its text and any other path with 404, one connection at a time.
        static async Task Serve(TcpListener listener, int count)
        {
            // Answers count connections one after another and then finishes, which the test waits
            // on.
            for (int i = 0; i < count; i++)
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // A request line such as "GET /notice.txt HTTP/1.1" gives "/notice.txt" as its
                    // second space-separated token.
                    var path = reader.ReadLine().Split(' ')[1];
                    // Reads the header lines up to the blank line, so the whole request is
                    // consumed before the reply is written.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    var body = path == "/notice.txt" ? "hello" : "";
                    // A 404 has an empty body and Content-Length 0; Connection: close together
                    // with disposing the client ends each reply.
                    var reply = (body.Length > 0 ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body;
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(reply));
                }
        }

        /// <summary>
        /// Starts the routine on the Util coroutine manager and calls Update every 5 ms until its
        /// completion callback sets done, failing after 10 s; real sleeps give the socket work
        /// wall-clock time between updates.
        /// </summary>
        static void Drive(IEnumerator routine)
        {
            bool done = false;
            Util.Coroutine.manager.StartCoroutine(routine, true, () => done = true);
            var clock = Stopwatch.StartNew();
            while (!done && clock.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(5);
                Util.Coroutine.manager.Update();
            }
            Assert.True(done);
        }

        [Fact]
        public void DownloadManagerFetchesFromAListener()
        {
            // DownloadManager's private static m_instance is read by reflection and put back after
            // the test, which builds its own DownloadManager.
            var field = typeof(DownloadManager).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);
            var before = field.GetValue(null);
            Undo(() => field.SetValue(null, before));
            // Port 0 lets the system pick a free port, read back from LocalEndpoint to build the
            // URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Undo(listener.Stop);
            // Two connections are served, one for each download below; waiting on serving at the
            // end checks both were answered.
            var serving = Serve(listener, 2);
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            var downloads = new DownloadManager();
            int failures = 0;

            var os = new MemoryStream();
            Drive(downloads.DownloadFileWithTimeout(url + "notice.txt", 5, os, () => failures++));
            Assert.Equal("hello", Encoding.ASCII.GetString(os.ToArray()));
            Assert.Equal(IDownloader.Code.OK, downloads.code);
            Assert.Equal(0, failures);

            // missing.txt gets a 404, so the failure callback runs once and code becomes
            // DOWNLOADFAILE.
            Drive(downloads.DownloadFileWithTimeout(url + "missing.txt", 5, new MemoryStream(), () => failures++));
            Assert.Equal(1, failures);
            Assert.Equal(IDownloader.Code.DOWNLOADFAILE, downloads.code);
            Assert.True(serving.Wait(5000));
        }
    }
}
