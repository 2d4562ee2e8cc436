/*
 * Drives the example host process through StartTests.Run by typing "click <path>" commands and
 * waiting for text on the screens it prints. Each test starts the server and the game and logs in
 * as a new guest, stopping at the novice guide or going on to the home page. Run.See only matches
 * text printed after its previous match, so the order of See calls is part of every test. The
 * helper flows chain in the cash-out test, where the wallet amounts they wait for add up. Post
 * talks to the server over HTTP directly to act as a second player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using garderel;
using garderel.pps;
using Net;
using Tests.Game;
using Util;
using Xunit;

namespace Tests.Frames
{
    // The frames' jobs from the start, as a player clicks them in the example host against the server stand-in.
    [Collection("Core")]
    public class FrameFlowTests
    {
        // A new guest's first login, which opens the novice guide over the home page.
        static StartTests.Run NewPlayer()
        {
            // The server is started before the game. A game started first finds the notice page
            // unreachable and stops on the error button, as StartErrorPaths shows.
            var run = new StartTests.Run();
            run.StartServer();
            run.StartGame();
            run.Login();
            return run;
        }

        static StartTests.Run Home()
        {
            // Guide clicks through the novice pages and the calendar, so the home page follows
            // without a further click.
            var run = NewPlayer();
            run.Guide();
            return run;
        }

        /// <summary>
        /// The commands are typed in order with no waiting between them. The See that follows is
        /// what waits for their effect.
        /// </summary>
        static void Click(StartTests.Run run, params string[] paths)
        {
            foreach (var path in paths) run.Type("click " + path);
        }

        [Fact]
        public void NoviceGuidePagesStepThroughToTheCalendar()
        {
            using (var run = NewPlayer())
            {
                // Matching the guide first moves See's read mark, so the check below only looks at
                // screens printed after the guide appeared.
                run.See("[NoviceGuideFrame]");
                Click(run, "NoviceGuideFrame", "NoviceGuideFrame");
                Assert.DoesNotContain("[NoviceGuideFrame]", run.See("CalendarFrame/@DayShow \"001\""));
            }
        }

        [Fact]
        public void HomePageShowsThePlayerAndEachButtonOpensItsFrame()
        {
            using (var run = Home())
            {
                // The Contains checks run on the text returned by See. That text covers the screen
                // showing 500 coins and anything printed after it so far.
                string home = run.See("HomePageFrame/top/@MyCoin/@count \"500\"");
                Assert.Contains("HomePageFrame/top/@MyMoney/@count \"0 yuan\"", home);
                Assert.Contains("@NowLv \"0\"", home);
                Assert.Contains("HomePageFrame/buttom/@guide/Inside/@Text \"Serve 3 customers\"", home);
                // Each pair is a button path under HomePageFrame and the frame it must open. Each
                // See advances the read mark, so the frames must appear in this order.
                foreach (var (button, frame) in new[] { ("buttom/@manage", "ManageFrame"), ("buttom/@fullSeat", "GetCustomerFrame"),
                    ("buttom/@AutoServe", "AutoServeFrame"), ("buttom/@guide", "GuideFrame"), ("center/@LvlUp", "RestaurantLvlUpFrame"),
                    ("center/@sign", "DailySignFrame"), ("center/@invite", "InviteFrame"), ("center/@task", "TaskFrame"),
                    ("center/@doubleBuff", "DoubleBuffFrame"), ("center/@newPlayer", "Activity7daysFrame"), ("top/@touxiang", "PersonDetailFrame"),
                    ("top/@Invite", "MyWalletFrame"), ("top/@HowPlay", "HowToPlayRuleFrame") })
                {
                    Click(run, "HomePageFrame/" + button);
                    run.See("[" + frame + "]");
                }
            }
        }

        [Fact]
        public void LevellingAGameSendsTheUnlockAndShowsItsNewState()
        {
            using (var run = Home())
            {
                // These clicks run from the manage button to the menu page and then to a menu
                // item, which opens GameDetailFrame.
                Click(run, "HomePageFrame/buttom/@manage", "ManageFrame/top/@managePage/@menu", "ManageMenuItemPanel/@ClickBtn");
                Assert.Contains("GameDetailFrame/center/@lvlUp/right/@des/Tip3/@Text \"40\"", run.See("GameDetailFrame/bottom/game/@lvlUp/@cost \"300\""));
                // The level-up costs 300 coins, so the balance goes from 500 to 200 once
                // "Unlocked" is shown.
                Click(run, "GameDetailFrame/bottom/game/@lvlUp");
                Assert.Contains("GameDetailFrame/bottom/game/@get (button)", run.See("ComMsgPanel/@des \"Unlocked\""));
                run.See("HomePageFrame/top/@MyCoin/@count \"200\"");
            }
        }

        // Three ads watched: the daily "Watch 2 ads" task and the "Watch 3 ads" achievement are done.
        static void WatchThreeAds(StartTests.Run run)
        {
            // Each ad lowers the day's remaining count, so the three watches must show 2, 1 and 0
            // left in turn.
            foreach (var left in new[] { 2, 1, 0 })
            {
                Click(run, "HomePageFrame/center/@doubleBuff", "DoubleBuffFrame/@ad");
                run.See("DoubleBuffFrame/@Text \"" + left + " left today\"");
            }
            Click(run, "DoubleBuffFrame/bg/@close");
        }

        static void ClaimTaskAndAchievement(StartTests.Run run)
        {
            Click(run, "HomePageFrame/center/@task");
            // The three ads count against a target of 2, which shows as 3/2. Claiming raises the
            // wallet from 0 to 0.05 yuan, and the achievement then raises it to 0.1.
            Assert.Contains("TaskItemPanel/@progress/@Text \"3/2\"", run.See("TaskItemPanel/right/@award (button)"));
            Click(run, "TaskItemPanel/right/@award");
            Assert.DoesNotContain("\"Watch 2 ads\"", run.See("@MyMoney/@count \"0.05 yuan\""));
            Click(run, "TaskFrame/page/@achieve");
            Assert.Contains("AchieveItemPanel/@progress/@Text \"3/3\"", run.See("AchieveItemPanel/right/@award (button)"));
            Click(run, "AchieveItemPanel/right/@award");
            Assert.DoesNotContain("\"Watch 3 ads\"", run.See("@MyMoney/@count \"0.1 yuan\""));
            Click(run, "TaskFrame/bg/@close");
        }

        /// <summary>
        /// money is the wallet text expected after signing in. The sign-in adds 0.1 yuan, so the
        /// test expects 0.1 when run on its own and 0.2 after the task and achievement claims.
        /// </summary>
        static void SignIn(StartTests.Run run, string money)
        {
            Click(run, "HomePageFrame/center/@sign", "DailySignFrame/center/@dailySign/item");
            run.See("@MyMoney/@count \"" + money + "\"");
            Click(run, "DailySignFrame/bg/@close");
        }

        [Fact]
        public void TheDaysSignInIsClaimed()
        {
            using (var run = Home())
            {
                Click(run, "HomePageFrame/center/@sign");
                // The day's item reads 1/1 and the week's progress reads 1/7 on the first day.
                Assert.Contains("DailySignFrame/center/@dailySign/item/@progress/@Text \"1/1\"", run.See("DailySignFrame/top/@progress/@Text \"1/7\""));
                SignIn(run, "0.1 yuan");
            }
        }

        [Fact]
        public void TheDaysSevenDayRewardIsClaimed()
        {
            using (var run = Home())
            {
                Click(run, "HomePageFrame/center/@newPlayer");
                // Before any ad the reward shows the "cannot" button. One ad watched through the
                // double-buff frame turns it into "can", and claiming it gives 0.1 yuan.
                Assert.Contains("@Now/@cannot (button)", run.See("@Now/bg/@nowTask \"Watch an ad\""));
                Click(run, "Activity7daysFrame/@close", "HomePageFrame/center/@doubleBuff", "DoubleBuffFrame/@ad");
                run.See("DoubleBuffFrame/@Text \"2 left today\"");
                Click(run, "DoubleBuffFrame/bg/@close", "HomePageFrame/center/@newPlayer");
                Assert.Contains("@Now/@progress/@Text \"1/1\"", run.See("@Now/@can (button)"));
                Click(run, "Activity7daysFrame/center/clip/@activity7days/item/@Now/@can");
                Assert.DoesNotContain("@Now/@can", run.See("@MyMoney/@count \"0.1 yuan\""));
            }
        }

        // The level 1 reward through the level-up popup, which then opens the wallet.
        static void ClaimLevelOne(StartTests.Run run, string money)
        {
            // The level frame's first item is claimed. Its popup pairs 1000 with 0.1, and the
            // wallet figure follows the same ratio: 1000 alone, and 3000 after 0.2 yuan earned
            // earlier.
            Click(run, "HomePageFrame/center/@LvlUp", "item/right/@award");
            Assert.Contains("LvlUpPopFrame/@GetMoney/@ExchangeShow/@ExchangeNum \"0.1\"", run.See("LvlUpPopFrame/@GetMoney/@GetMoneyNumShow/@HonbaoShow \"1000\""));
            Click(run, "LvlUpPopFrame/@GetMoney/@Get");
            run.See("MyWalletFrame/bg/scroll/control/top/@MoneyShow/@Text \"" + money + "\"");
        }

        [Fact]
        public void LevelRewardIsClaimedThroughTheLevelUpPopup()
        {
            using (var run = Home())
            {
                ClaimLevelOne(run, "1000");
                run.See("@NowLv \"1\"");
            }
        }

        [Fact]
        public void CashOutForAMetTierAndRefusalForAnUnmetOne()
        {
            using (var run = Home())
            {
                // The order matters: the ads feed the task and achievement, and the wallet amounts
                // passed to SignIn and ClaimLevelOne assume the earlier claims.
                WatchThreeAds(run);
                ClaimTaskAndAchievement(run);
                SignIn(run, "0.2 yuan");
                ClaimLevelOne(run, "3000");
                // The first tier's condition, one day signed in, is met, so cashing out takes all
                // 0.3 yuan. The wallet then shows 0 and the next tier, level 2.
                run.See("MyWalletFrame/bg/scroll/control/center/get/@condition \"Sign in 1 day\"");
                Click(run, "MyWalletFrame/bg/@BtnGetMoney");
                string wallet = run.See("MyWalletFrame/bg/scroll/control/center/get/@condition \"Reach level 2\"");
                Assert.Contains("@MoneyShow/@Text \"0\"", wallet);
                Assert.DoesNotContain("\"Cash out 0.3 yuan\"", wallet);
                // A second try against the unmet level 2 tier is refused with "Not yet".
                Click(run, "MyWalletFrame/bg/@BtnGetMoney");
                Assert.Contains("GetMoneySecondFrame/bg/Show/@ShowText \"Finish the conditions first\"", run.See("GetMoneySecondFrame/bg/@title \"Not yet\""));
                Click(run, "GetMoneySecondFrame/bg/@Sure", "MyWalletFrame/bg/@record");
                // The record lists the 0.3 yuan cashed out earlier.
                run.See("GetMoneyShowItemPanel/@NumText \"0.3 yuan\"");
            }
        }

        [Fact]
        public void InvitePagesShowTheInviteCodeTheTiersAndTheFriends()
        {
            using (var run = Home())
            {
                Click(run, "HomePageFrame/center/@invite");
                // The invite code is taken from between the quotes after inviteNum/@Text. The
                // friend request decodes it as Base64.
                string code = Regex.Match(run.See("InviteFrame/top/inviteNum/@Text"), "inviteNum/@Text \"([^\"]+)\"").Groups[1].Value;
                Click(run, "InviteFrame/top/@inviteFriend");
                // The tier list shows the one-friend tier before the three-friend tier.
                Assert.Contains("@type \"Invite 3 friends for 3 yuan\"", run.See("@type \"Invite 1 friend for 1 yuan\""));
                Click(run, "InviteGetFrame/bg/@close");

                // A friend logs in and gives the code, as the shared invite asks.
                string url = "http://127.0.0.1:" + Regex.Match(File.ReadAllText(Path.Combine(run.dir, "GameServer.json")), @"""port"": (\d+)").Groups[1].Value + "/game";
                // The protocol types are registered and the factory is set before Post encodes or
                // decodes anything.
                new Protos(null);
                ProtoReg.Register();
                NetHelper.factory = Protos.manager;
                // The account login gives the account and ticket for the game login. It comes
                // first in the answer.
                var account = (AccountLoginResponse)Post(url, null, new AccountLoginRequest { account = "friend" })[0];
                // The LoginResponse is the last proto in the answer. Its value is the player id
                // that Post sends in the 'i' header.
                var login = (LoginResponse)Post(url, null, new LoginRequest { account = account._account, ticket = account.ticket }).Last();
                // A ret of 0 on the single FriendAddResponse means the friend was added under the
                // host player's code.
                Assert.Equal(0, Post(url, login.value.ToString(), new FriendAddRequest { inviteCode = Convert.FromBase64String(code) }).OfType<FriendAddResponse>().Single().ret);

                Click(run, "InviteFrame/@center");
                var today = DateTime.Now;
                // The row's date is today's local date written year-month-day without zero
                // padding, next to the friend's "Player <id>" name.
                Assert.Contains("PlayerFriendItemPanel/@Time \"" + today.Year + "-" + today.Month + "-" + today.Day + "\"",
                    run.See("PlayerFriendItemPanel/@Name \"Player " + login.value + "\""));
            }
        }

        /// <summary>
        /// Sends one proto with header 'm' set to "1.0.0", the version StartServer uses by default,
        /// and header 'i' set to the player id, which is null before login. It blocks on the HTTP
        /// call and returns every proto in the decoded answer.
        /// </summary>
        static List<object> Post(string url, string player, object proto)
        {
            var rq = new HttpProto();
            rq.headers.Add(new KeyValuePair<int, string>('m', "1.0.0"));
            rq.headers.Add(new KeyValuePair<int, string>('i', player));
            rq.protos.Add(proto);
            var body = new MemoryStream();
            NetHelper.Encode(rq, new CodeStream(body));
            using (var http = new HttpClient())
            {
                var rs = http.PostAsync(url, new ByteArrayContent(body.ToArray())).Result.Content.ReadAsByteArrayAsync().Result;
                return ((HttpProto)NetHelper.Decode(new CodeStream(new MemoryStream(rs)))).protos;
            }
        }

        [Fact]
        public void LogoutReturnsToTheUpdateCheck()
        {
            using (var run = Home())
            {
                // The log-out button sits in the person detail frame and asks for confirmation
                // first.
                Click(run, "HomePageFrame/top/@touxiang", "PersonDetailFrame/scroll/content/center/content/@logOut/@Btn");
                run.See("CommonUserSecondFrame/bg/@Scr/@ShowText \"Log out of this account?\"");
                Click(run, "CommonUserSecondFrame/bg/@Sure");
                // After confirming, the client returns to the update check. The home page must not
                // appear in any later screen.
                Assert.DoesNotContain("[HomePageFrame]", run.See("[VersionCheckFrame]"));
                Assert.Contains("StartGameFrame/@game/@forget (button)", run.See("[StartGameFrame]"));
                // Forgetting the saved account hides its button.
                Click(run, "StartGameFrame/@game/@forget");
                // Each Screen call moves See's read mark to a later StartGameFrame screen. The
                // loop ends on the first one without @forget, or See throws after 30 seconds.
                while (Screen(run, "[StartGameFrame]").Contains("@forget")) { }
            }
        }

        // The one screen that shows the text.
        static string Screen(StartTests.Run run, string text)
        {
            // See returns text from the matching screen to the end of the output. It is cut at the
            // next screen marker, searched from index 1 to skip the marker that starts the text,
            // so only that one screen is kept. With no later marker the whole text is returned.
            string s = run.See(text);
            int end = s.IndexOf("---- screen", 1, StringComparison.Ordinal);
            return end < 0 ? s : s.Substring(0, end);
        }
    }
}
