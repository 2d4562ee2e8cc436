/*
 * Runs game frames inside the test process, shown through a fresh GuiManager with a fresh
 * BundleManager and the game's scripts loaded. The constructor points ILSharpWrapper.load at the
 * bundle loader and hands Undo an action that tears the GUI down and restores the previous loader.
 * One test opens frames by name and closes them through their own buttons. The other feeds server
 * responses to their Process methods and checks the frames, floating texts and module values that
 * result.
 */
using System;
using System.IO;
using System.Linq;
using garderel;
using garderel.LSharpScript;
using garderel.pps;
using garderel.tab;
using Tests.Components;
using Tests.Data;
using Tests.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using Util;
using Util.ILSharp;
using Xunit;

namespace Tests.Frames
{
    // Frames from their own views, shown through GuiManager as the game shows them, with the script host Framework sets.
    [Collection("Core")]
    public class FrameTests : EngineTest
    {
        /// <summary>
        /// The GuiManager made in the constructor. Both tests show their frames through it.
        /// </summary>
        readonly GuiManager m_gui;

        public FrameTests()
        {
            Fresh(() => new BundleManager());
            m_gui = Fresh(() => new GuiManager());
            Scripts(Path.Combine(StartTests.Repo, "garderel/Resources"));
            // The previous loader is kept so the undo action can put it back after it is replaced
            // below.
            var load = ILSharpWrapper.load;
            Undo(() =>
            {
                // The GUI root is found by name and destroyed only if it exists.
                var root = EventSystem.Find("GuiManager");
                m_gui.Uninitialize();
                if (root) UnityEngine.Object.DestroyImmediate(root);
                ILSharpWrapper.load = load;
            });
            // Item panels are loaded by name as a GameObject from BundleManager, and its
            // LSharpItemPanel component is returned.
            ILSharpWrapper.load = name => Singleton<BundleManager>.Inst().LoadSync<GameObject>(name).GetComponent<LSharpItemPanel>();
        }

        [Fact]
        public void FramesOpenedByNameShowAndClose()
        {
            // Each frame name is paired with the path of its close button under the frame. A null
            // path means a click on the frame itself closes it.
            foreach (var (name, close) in new[] { ("ActiveAwardFrame", "bg/@close"), ("BoxDropFrame", null), ("CommingBackFrame", "bg/@close"),
                ("CommonLittleFrame", "bg/@Close"), ("NewPlayer10Frame", "bg/@close"), ("PigBankFrame", "bg/@close"), ("TipTaskFrame", null),
                ("HowToPlayRuleFrame", "@close") })
            {
                var frame = m_gui.ShowFrame(name);
                // A shown frame must be active and on top. After the click it must no longer be
                // active itself.
                Assert.True(frame.gameObject.activeInHierarchy, name);
                Assert.True(m_gui.IsTop(name), name);
                EventSystem.Click(close == null ? frame.gameObject : frame.transform.Find(close).gameObject);
                Assert.False(frame.gameObject.activeSelf, name);
            }

            bool used = false;
            var little = m_gui.ShowFrame<CommonLittleFrame>();
            // The second argument becomes the Open button's text. The last argument is the action
            // that the Open click runs.
            little.Display("Double coins", "Watch", "1", null, () => used = true);
            Assert.Equal("Watch", little.Open_UseText.text);
            EventSystem.Click(little.Open.gameObject);
            Assert.True(used);
        }

        [Fact]
        public void ServerMessagesUpdateTheirModuleOrShowTheirBox()
        {
            // The tables start empty, and only messageTip is loaded, which supplies the texts for
            // the ret codes below.
            ConfigDataTests.Fresh();
            Undo(() => ConfigDataTests.Fresh());
            ConfigDataTests.LoadShipped(messageTip.Inst());
            var msg = Module("ComMsgModule");
            Module("FriendModule");
            Fresh(() => new HttpNetwork());
            Fresh(() => new AuthModule(null));

            // A refused claim: the error box with the table's text for its ret.
            new TaskFinishResponseImpl(new TaskFinishResponse { ret = 10026 }, 0L).Process("", "");
            // Ret 10026 is refused through the error box, and its text comes from messageTip.
            Assert.True(m_gui.IsTop("MessageBoxFrame"));
            Assert.Equal("Already received", m_gui.ShowFrame<MessageBoxFrame>().des.text);

            // A refused cash-out and a granted claim: their floating texts, in turn.
            new ExchangeRMBResponseImpl(new ExchangeRMBResponse { ret = 80005 }, 0L).Process("", "");
            new AchieveFinishResponseImpl(new AchieveFinishResponse { ret = 0 }, 0L).Process("", "");
            // The engine runs for half a second before the floating texts are queried.
            Run(0.5f);
            // Each FloatingQuery call returns the next floating text in the order the responses
            // were processed: the refused cash-out first, then the granted claim.
            var query = msg.GetType().GetMethod("FloatingQuery");
            Assert.Equal("Could not get the reward", ((FloatingTips)query.Invoke(msg, null)).text);
            Assert.Equal("Reward received", ((FloatingTips)query.Invoke(msg, null)).text);

            // The friends answer reaches FriendModule, whose event refreshes the open friends list.
            var friends = m_gui.ShowFrame<PlayerFriendFrame>();
            var rs = new FriendsResponse { ret = 0, count = 1 };
            rs.friends.Add(new FriendsResponse.Friend { name = "Ann", timeInvite = Helper.Clock(new DateTime(2024, 5, 6, 12, 0, 0)) });
            new FriendsResponseImpl(rs, 0L).Process("", "");
            // The friend's row is the first active child of the list content.
            var row = friends.Scr_control.transform.Cast<Transform>().First(t => t.gameObject.activeSelf);
            Assert.Equal("Ann", row.Find("@Name").GetComponent<UnityEngine.UI.Text>().text);
            // The invite time shows as year-month-day without zero padding.
            Assert.Equal("2024-5-6", row.Find("@Time").GetComponent<UnityEngine.UI.Text>().text);

            // The player sync reaches PlayerModule: coins already in the bank count once, plus a minute's 60.
            var player = Module("PlayerModule");
            new PlayerNotifyImpl(new PlayerNotify { bankCur = 100, bankMax = 1000, bankCoinDelta = 60 }, 0L).Process("", "");
            // With 100 coins in the bank and a minute's 60 added, BankCoin(60) gives 100 + 60 =
            // 160.
            Assert.Equal(160, player.GetType().GetMethod("BankCoin").Invoke(player, new object[] { 60L }));
        }

        // A game module (internal to the game), made as HotcodeFramework makes it.
        object Module(string name)
        {
            // The module type is looked up by name in the game assembly under the garderel
            // namespace. Activator.CreateInstance with true also allows a non-public constructor.
            var type = typeof(HttpNetwork).Assembly.GetType("garderel." + name);
            var module = Activator.CreateInstance(type, true);
            // The undo action hides every frame and then calls the module's Destroy.
            Undo(() => { m_gui.HideAll(); type.GetMethod("Destroy").Invoke(module, null); });
            return module;
        }
    }
}
