/*
 * Shows the bank's stored coin count above a building. On initialization it finds the coin marker
 * under its parent and moves the label to the marker's screen position. It then polls the player's
 * bank coins on a timer and hides the marker whenever the count is zero. Clicking opens the bar
 * counter frame.
 */
using garderel;
using garderel.cfg;
using garderel.pps;
using UnityEngine;
using Util;

namespace garderel
{
    public class BankObj : IStaticObj {
        private Transform m_coinRoot;
        private TextMesh m_textShow;
        private Transform m_text;
        public override void Initialize(Transform root, Obj3DType type, EstateNotify.Item value)
        {
            base.Initialize(root, type, value);

            m_coinRoot = m_parent.Find("@coin");
            m_text = m_coinRoot.Find("@placeUse");
            m_text.transform.position = LSharpScript.HomePageFrame.MyWorldToScreen(m_coinRoot.Find("@place"));
            m_textShow = m_coinRoot.Find("@placeUse/parent/@moneyShow").GetComponent<TextMesh>();
            // OnTimer is also called at once so the count shows without waiting for the first
            // tick; UnInitialize must remove this same callback.
            Singleton<TimerManager>.Inst().Add(OnTimer, 1000);
            OnTimer();
        }

        public override void UnInitialize()
        {
            Singleton<TimerManager>.Inst().Remove(OnTimer);
            base.UnInitialize();
        }

        public override void OnClick()
        {
            Singleton<GuiManager>.Inst().ShowFrame(typeof(LSharpScript.BarCounterFrame).Name);
            Singleton<MusicManager>.Inst().PlaySound("anniu");
        }

        void OnTimer()
        {
            // Server time is turned from milliseconds into seconds before the module works out the
            // coin amount.
            int coin = HSingleton<PlayerModule>.Inst().BankCoin(Singleton<TimerManager>.Inst().serverTimeMs / 1000);
            UnityHelper.ShowHide(m_coinRoot, coin > 0);
            m_textShow.text = coin.ToString();
        }
    }
}
