/*
 * Drives the Android side of the game in two ways. AndroidGameTests starts a server and the game
 * through the Run helper, logs in and then checks, by expected log lines and on-screen text, that
 * the WeChat login is stored in the prefs and that invite copy and share, the reward ad and
 * analytics events work. AndroidPluginTests runs inside the engine harness instead. It switches
 * the platform and data folder to Android and a temporary folder, swaps the logger for a capture,
 * and queues Undo actions that put them back and destroy the plugin singletons. It then checks
 * TalkingData start, the microphone permission flow, network type and crash reporting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Tests.Components;
using UnityEngine;
using Xunit;
using Run = Tests.Game.StartTests.Run;

namespace Tests.Android
{
    // The game's Android side, with the platform set to Android: Java calls reach the stand-ins in stubs/Android.
    public class AndroidGameTests
    {
        [Fact]
        public void WeChatLoginInviteCopyShareAndRewardAd()
        {
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame("Android");
                run.Login();
                // The login code is read back from the log, and later lines expect the stored
                // openId and the share call to carry it with a "wx" prefix.
                string code = Regex.Match(run.Logged("WeChat login: code "), "WeChat login: code (\\w+)").Groups[1].Value;
                run.Guide();
                // PlayerPrefs are read from the run folder's JSON file, where the "accountprefs"
                // entry holds the account as a JSON string of its own, which is why it is parsed a
                // second time.
                var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(run.dir, "run/PlayerPrefs.json")));
                var account = DeJson.Serializer.Read<AccountPrefs>(prefs["accountprefs"]);
                Assert.Equal((int)garderel.pps.AccountLoginRequest.ACType.WXCode, account.type);
                Assert.Equal("wx" + code, account.openId);

                run.Type("click HomePageFrame/center/@invite");
                // The invite number is captured as everything between the quotes after inviteNum's
                // Text, so Copy can be checked against exactly what the screen shows.
                string invite = Regex.Match(run.See("InviteFrame/top/inviteNum/@Text \""), "inviteNum/@Text \"([^\"]+)\"").Groups[1].Value;
                run.Type("click InviteFrame/top/@Copy");
                run.Logged("Clipboard: " + invite);
                run.Type("click InviteFrame/top/@invite");
                run.Logged("WeChat share: wx" + code + " 0 ");
                run.Type("click InviteFrame/bg/@close");

                run.Type("click HomePageFrame/center/@doubleBuff");
                // One played ad is expected to take the daily count from 3 to 2 and to be reported
                // to TalkingData as a charge for this account.
                run.See("DoubleBuffFrame/@Text \"3 left today\"");
                run.Type("click DoubleBuffFrame/@ad");
                run.Logged("Reward video played");
                run.See("DoubleBuffFrame/@Text \"2 left today\"");
                run.Logged("TalkingData OnChargeSuccess wx" + code);
                run.Type("click DoubleBuffFrame/bg/@close");
                run.Type("click HomePageFrame/center/@task");
                // A plain button click is expected to be logged as a ui click event naming the
                // frame and the button's path.
                run.Logged("TalkingData OnEvent [ui click] frame HomePageFrame : button /center");
            }
        }
    }

    [Collection("Core")]
    public class AndroidPluginTests : EngineTest
    {
        [Fact]
        public void PluginsPermissionsNetstatusAndCrashReport()
        {
            var platform = Application.platform;
            var persistent = Application.persistentDataPath;
            // The old platform and data folder are captured first, so the queued Undo can restore
            // them.
            Undo(() => { Application.platform = platform; Application.persistentDataPath = persistent; });
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "android-" + Path.GetRandomFileName());
            // The logger's static instance is private, so it is saved and restored through
            // reflection; the Logger built over the capture is not kept, so the test relies on its
            // constructor taking that slot.
            var logger = typeof(Util.Logger).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            var before = logger.GetValue(null);
            Undo(() => logger.SetValue(null, before));
            var capture = new Tests.Core.BasicsTests.Capture();
            new Util.Logger(capture);

            var lib = Fresh(() => new PluginLib());
            // The plugin singletons are destroyed afterwards so a later test starts with fresh
            // instances rather than ones bound to this test's objects.
            Undo(() =>
            {
                PermissionWrapper.Inst().Destroy();
                Crash.Inst().Destroy();
                ThirdpartLogin.Inst().Destroy();
                ADTopOn.Inst().Destroy();
                AnalyticsData.Inst().Destroy();
                Netstatus.Inst().Destroy();
            });
            lib.StartGame(Make("AndroidPluginTests"));
            Assert.Contains("OnStart YOUR_TALKINGDATA_APP_ID local", TalkingDataGA.sent);

            // Not granted yet: asked for, granted, and the grant kept in the prefs.
            Assert.Equal(PermissionWrapper.ShouldAsk, PermissionWrapper.CheckMicrophonePermissions());
            PermissionWrapper.RequestMicrophonePermissions();
            // The grant is checked only after a short run, so the request's answer is not expected
            // synchronously; the prefs lookup uses -1 as the fallback for a permission never
            // stored.
            Run(0.1f);
            Assert.Equal(PermissionWrapper.Granted, IPrefs<PermissionPrefs>.Load().GetPermission("android.permission.RECORD_AUDIO", -1));
            Assert.Equal(PermissionWrapper.Granted, PermissionWrapper.CheckMicrophonePermissions());

            int type = Netstatus.Inst().GetNetType();
            // The expected type follows the host's real network availability, so the test holds
            // online or offline; signal strength is expected to be 4 on WIFI and 0 otherwise.
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable() ? Netstatus.WIFI : Netstatus.None, type);
            Assert.Equal(type == Netstatus.WIFI ? 4 : 0, Netstatus.Inst().strength);

            CrashCaught.Register(null);
            // Unregister is private and static, so it is reached by reflection to undo the
            // Register call above.
            Undo(() => typeof(CrashCaught).GetMethod("Unregister", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
            Debug.LogError("table 3 lost");
            // A logged error is expected to come through the capture as a line starting with "E"
            // that carries the message after "--exception reason:".
            Assert.Contains(capture.lines, e => e.StartsWith("E") && e.Contains("--exception reason: table 3 lost"));
        }
    }
}
