/*
 * Runs a two-step level reward popup: DisPlay(true, exp) shows the level-up panel with the
 * record's description, its Get button calls DisPlay(false) with the same record to show the money
 * panel, and that panel's Get button closes the popup, sends an ExpAwardRequest for the record's
 * lv through HomeSceneManager and opens MyWalletFrame. The Out button only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using UnityEngine.SceneManagement;
using config;
using UnityEngine.Playables;
using garderel;


namespace garderel.LSharpScript
{
    /// <summary>
    /// LvlUpPopFrame
    /// </summary>
    public class LvlUpPopFrame : ILSharpScript
    {
        public RectTransform LvlUp;
        public Button LvlUp_Get;
        public Button LvlUp_Out;
        public Text LvlUp_Text_des;
        public RectTransform GetMoney;
        public Button GetMoney_Get;
        public RectTransform GetMoney_GetMoneyNumShow;
        public Text GetMoney_GetMoneyNumShow_HonbaoShow;
        public RectTransform GetMoney_ExchangeShow;
        public Text GetMoney_ExchangeShow_ExchangeNum;

        /// <summary>
        /// Set only by DisPlay; both Get handlers read it, so DisPlay must run before either Get
        /// button is clicked.
        /// </summary>
        exp m_exp;

        private void __LoadComponet(Transform transform)
        {
            LvlUp = transform.Find("@LvlUp").GetComponent<RectTransform>();
            LvlUp_Get = transform.Find("@LvlUp/@Get").GetComponent<Button>();
            LvlUp_Out = transform.Find("@LvlUp/@Out").GetComponent<Button>();
            LvlUp_Text_des = transform.Find("@LvlUp/Text/@des").GetComponent<Text>();
            GetMoney = transform.Find("@GetMoney").GetComponent<RectTransform>();
            GetMoney_Get = transform.Find("@GetMoney/@Get").GetComponent<Button>();
            GetMoney_GetMoneyNumShow = transform.Find("@GetMoney/@GetMoneyNumShow").GetComponent<RectTransform>();
            GetMoney_GetMoneyNumShow_HonbaoShow = transform.Find("@GetMoney/@GetMoneyNumShow/@HonbaoShow").GetComponent<Text>();
            GetMoney_ExchangeShow = transform.Find("@GetMoney/@ExchangeShow").GetComponent<RectTransform>();
            GetMoney_ExchangeShow_ExchangeNum = transform.Find("@GetMoney/@ExchangeShow/@ExchangeNum").GetComponent<Text>();
        }

        private void __DoInit()
        { }

        private void __DoUninit()
        { }

        private void __DoShow()
        { }

        private void __DoHide()
        { }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit ();
            base.OnInitialize(api);
            LvlUp_Out.onClick.AddListener(delegate { GuiManager.Inst().HideFrame(api); } );; 
			LvlUp_Get.onClick.AddListener(delegate {
			    DisPlay ( false, m_exp );
            } );;
            GetMoney_Get.onClick.AddListener ( delegate {
                GuiManager.Inst ().HideFrame ( api );
                // The request id comes from the stored record's lv, not from any value shown on
                // screen.
                Singleton<HomeSceneManager>.Inst ().CombatSync ( new ExpAwardRequest () { id = m_exp.lv } );
                GuiManager.Inst ().ShowFrame ( typeof(MyWalletFrame).Name );
            } );
		}

        public void DisPlay(bool ShowLvlUp, exp Lv)
        {
            m_exp = Lv;

            // Exactly one of the two panels is visible after each call, chosen by ShowLvlUp.
            UnityHelper.ShowHide(LvlUp, ShowLvlUp);
            UnityHelper.ShowHide(GetMoney, !ShowLvlUp);

            if (ShowLvlUp)
            {
                LvlUp_Text_des.text = m_exp.des;
            }
            else
            {
                GetMoney_GetMoneyNumShow_HonbaoShow.text = m_exp.money.ToString();
                // For example money 50000 shows 50000 in the first text and 5 in the exchange
                // text.
                GetMoney_ExchangeShow_ExchangeNum.text = (m_exp.money / 10000f).ToString();
            }
        }
    }
}
