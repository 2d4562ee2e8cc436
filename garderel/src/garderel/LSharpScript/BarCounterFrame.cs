/*
 * Popup for collecting coins from the bank. PlayerModule.BankCoin computes the bankable amount
 * from the current server time in seconds, and the popup shows it with string 10011. Two buttons
 * each record a collect request, one normal and one ad-based, and they act only while the amount
 * is above zero. The shown amount refreshes on show and on each player sync.
 */
using garderel.tab;
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class BarCounterFrame : ILSharpScript
    {
        public Button bg_close;
        /// <summary>
        /// This Text field is a Button and works as the normal collect button.
        /// </summary>
        public Button Text;
        public Text GetNum;
        public Button ad;
        public Text ad_Text;

        void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            Text = transform.Find("@Text").GetComponent<Button>();
            GetNum = transform.Find("@GetNum").GetComponent<Text>();
            ad = transform.Find("@ad").GetComponent<Button>();
            ad_Text = transform.Find("@ad/@Text").GetComponent<Text>();
        }

        void __DoInit()
        {

        }

        void __DoUninit()
        {
        }

        void __DoShow()
        {
        }

        void __DoHide()
        {
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();

            base.OnInitialize(api);
            bg_close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });

            Text.onClick.AddListener(() =>
            {
                // Server milliseconds are divided by 1000 to get seconds. The amount is recomputed
                // at click time rather than read from the label.
                var time = (Singleton<Util.TimerManager>.Inst().serverTimeMs / 1000);
                var bank = HSingleton<PlayerModule>.Inst().BankCoin(time);
                // When the amount is zero or less, nothing is recorded and no message is shown.
                if (bank > 0)
                {
                    Singleton<HomeSceneManager>.Inst().Record(CombatRequest.CType.COIN_BIN, 0);
                }

            });
            ad.onClick.AddListener(() =>
            {

                var time = (Singleton<Util.TimerManager>.Inst().serverTimeMs / 1000);
                // Same check as the normal button, but it records AD_COIN_BIN instead of COIN_BIN.
                var bank = HSingleton<PlayerModule>.Inst().BankCoin(time);
                if (bank > 0)
                {

                    Singleton<HomeSceneManager>.Inst().Record(CombatRequest.CType.AD_COIN_BIN, 0);//领取广告

                }
            });
        }


        public override void OnShow()
        {
            base.OnShow();
            // Paired with the removal in OnHide, so only a visible popup redraws on player sync.
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(OnDisplay);
            OnDisplay();
        }

        public override void OnHide()
        {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(OnDisplay);
            base.OnHide();
        }


        public override void OnUnInitialize()
        {

            base.OnUnInitialize();
        }

        void OnDisplay()
        {
            // The label is computed only on show and on sync, so it does not advance with time
            // between syncs.
            var time = (Singleton<Util.TimerManager>.Inst().serverTimeMs / 1000);
            GetNum.text = CodeStr.StrValue(ClientErrorCode.Manage_AddCoinShow, HSingleton<PlayerModule>.Inst().BankCoin(time));
        }
    }
}
