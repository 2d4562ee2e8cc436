using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Sdk;
using Run = Tests.Game.StartTests.Run;

namespace Tests.HomeMap
{
    // The home map and its popups, played from the start in the example host against the server stand-in.
    public class HomeMapTests
    {
        static bool Shown(Run run, string text, int seconds)
        {
            try { run.See(text, seconds); return true; }
            catch (XunitException) { return false; }
        }

        // Types the commands again and again until the screen shows the text.
        static void Until(Run run, string text, params string[] commands)
        {
            for (int i = 0; !Shown(run, text, 2); i++)
            {
                Assert.True(i < 40, "not shown: " + text);
                foreach (var c in commands) run.Type(c);
            }
        }

        static int Coin(string screen)
        {
            return int.Parse(Regex.Match(screen, "@MyCoin/@count \"(\\d+)\"").Groups[1].Value);
        }

        static readonly string[] Serve = { "tap s_home/static/@table0/@node0", "tap s_home/static/@table0/@node1", "wait 1" };

        [Fact]
        public void CustomerPaysDropOpSurvivesRestartNpcAndTables()
        {
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame();
                run.Login();
                run.Guide();
                // A customer sits, is tapped, plays on the PC and leaves a drop; collecting it pays 20 coins.
                Until(run, "@MyCoin/@count \"520\"", Serve);

                // Its op waits in the prefs: after a restart it goes out with the NPC's ad.
                run.Type("quit");
                run.StartGame();
                run.Login(false);
                run.Guide();
                run.See("@MyCoin/@count \"500\"");
                // The NPCs visit again after a logout and a new login.
                foreach (var c in new[] { "HomePageFrame/top/@touxiang", "PersonDetailFrame/scroll/content/center/content/@logOut/@Btn", "CommonUserSecondFrame/bg/@Sure" })
                    run.Type("click " + c);
                run.Login(false);
                run.Guide();
                for (int i = 0; !Shown(run, "[NpcConterFrame]", 1); i++)
                {
                    Assert.True(i < 20);
                    var at = Regex.Match(run.See("m_npc_courier at ("), "m_npc_courier at \\(([\\d.]+), ([\\d.]+)\\)");
                    run.Type("tap " + at.Groups[1].Value + " " + at.Groups[2].Value);
                }
                run.See("NpcConterFrame/@CaishenShow \"3 left today\"");
                run.Type("click NpcConterFrame/@ad");
                run.See("@MyCoin/@count \"720\"");
                run.See("@guide/Inside/@Text1 \"1/3\"");

                // A customer leaves the table dirty; its ad cleans it and pays the table's 50 coins.
                Until(run, "s_home/static/@table0/@dirty at", Serve);
                run.Type("tap s_home/static/@table0/@dirty");
                int coin = Coin(run.See("[TableRepairFrame]"));
                run.Type("click TableRepairFrame/@ad");
                run.See("@MyCoin/@count \"" + (coin + 50) + "\"");
                string scene = run.See("s_home/static/@table2/@lock at");
                Assert.DoesNotContain("@table0/@dirty", scene.Substring(0, scene.IndexOf("@table2/@lock at")));

                run.Type("tap s_home/static/@table1/@lock");
                run.See("DecorateDetailFrame/top/@name \"Table\"");
            }
        }

        // Waits for a screen whose coin count reaches min; returns that count.
        static int CoinFrom(Run run, int min)
        {
            for (int i = 0; ; i++)
            {
                int coin = Coin(run.See("@MyCoin/@count \""));
                if (coin >= min || i > 20) return coin;
            }
        }

        static int Bank(Run run, out int coin)
        {
            run.Type("wait 7");
            run.Type("tap s_home/static/@bank");
            var screen = run.See("BarCounterFrame/@GetNum \"+");
            coin = Coin(screen);
            return int.Parse(Regex.Match(screen, "@GetNum \"\\+(\\d+)\"").Groups[1].Value);
        }

        [Fact]
        public void BarCounterCollectsTheBankNormallyAndByAd()
        {
            using (var run = new Run())
            {
                run.StartServer();
                run.StartGame();
                run.Login();
                run.Guide();
                int coin, bank = Bank(run, out coin);
                Assert.True(bank > 0);
                run.Type("click BarCounterFrame/@Text");
                Assert.True(CoinFrom(run, coin + bank) >= coin + bank);

                bank = Bank(run, out coin);
                Assert.True(bank > 0);
                run.Type("click BarCounterFrame/@ad");
                // The ad doubles what the bank holds.
                Assert.True(CoinFrom(run, coin + 2 * bank) >= coin + 2 * bank);
            }
        }

        [Fact]
        public void AdPopupsCountTheirUsesWithAdsSwitchedOff()
        {
            using (var run = new Run())
            {
                // With ads off in GamePath.xml the reward is given straight away.
                var xml = Path.Combine(run.dir, "StreamingAssets/GamePath.xml");
                File.WriteAllText(xml, File.ReadAllText(xml).Replace("ads=\"1\"", "ads=\"0\""));
                run.StartServer();
                run.StartGame();
                run.Login();
                run.Guide();
                foreach (var (button, frame, close) in new[] { ("buttom/@AutoServe", "AutoServeFrame", "bg/@close"),
                    ("center/@doubleBuff", "DoubleBuffFrame", "bg/@close"), ("buttom/@fullSeat", "GetCustomerFrame", "@close") })
                {
                    run.Type("click HomePageFrame/" + button);
                    run.See(frame + "/@Text \"3 left today\"");
                    for (int left = 2; left >= 0; left--)
                    {
                        run.Type("click " + frame + "/@ad");
                        run.See(frame + "/@Text \"" + left + " left today\"");
                    }
                    run.Type("click " + frame + "/@ad");
                    run.See("\"No uses left today\"");
                    run.Type("click " + frame + "/" + close);
                    run.Type("wait 2");
                }
            }
        }
    }
}
