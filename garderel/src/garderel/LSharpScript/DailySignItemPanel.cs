/*
 * Shows one day of a continuous sign-in reward: the required streak, the reward amount, the
 * player's current streak as text and bar, and one of four state overlays. SetValue stores a
 * MySign and reads the streak from PlayerModule's continueSign; ShowNow then picks the overlay
 * from the sign's nowTask. A click on the root Button acts on the same nowTask: only the Award
 * state sends a SignAwardRequest over HttpNetwork, and the other states show a message. The click
 * handler reads the stored sign, so SetValue must have run first.
 */
using garderel.cfg;
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    public class DailySignItemPanel : ILSharpScript
    {
        /// <summary>
        /// 每一日的展示
        /// </summary>
        public Text money;

        public Text days;
        public Text money_bg_Text;
        
        public GuiBar progress;
        public Image progress_fill;
        public Text progress_Text;
        
        public RectTransform doing;
        public RectTransform canGet;
        public RectTransform isLock;
        public RectTransform done;




        /// <summary>
        /// Sign from the last SetValue call, shared by ShowNow and the click handler.
        /// </summary>
        private MySign m_sign;

        void __LoadComponet(Transform transform)
        {
            money = transform.Find("@money").GetComponent<Text>();
            money_bg_Text = transform.Find("@money/bg/@Text").GetComponent<Text>();
            progress = transform.Find("@progress").GetComponent<GuiBar>();
            progress_fill = transform.Find("@progress/@fill").GetComponent<Image>();
            progress_Text = transform.Find("@progress/@Text").GetComponent<Text>();
            days = transform.Find("@days").GetComponent<Text>();
            doing = transform.Find("@doing").GetComponent<RectTransform>();
            canGet = transform.Find("@canGet").GetComponent<RectTransform>();
            isLock = transform.Find("@isLock").GetComponent<RectTransform>();
            done = transform.Find("@done").GetComponent<RectTransform>();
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
            
            
            
            // Requires a Button on the root object.
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Award sends the claim; Doing and IsLock show "condition not met"; any other
                // state, such as Done, falls to the last branch.
                if (m_sign.nowTask == MySign.NowTask.Award)
                {
                    Singleton<HttpNetwork>.Inst().Communicate(Singleton<AuthModule>.Inst().addr,new SignAwardRequest()
                    {
                        id = m_sign.sign.id,
                    });
                        
                }else if (m_sign.nowTask == MySign.NowTask.Doing || m_sign.nowTask == MySign.NowTask.IsLock)
                {
                    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CondNotEnough), 0f);
                }
                else
                {
                    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CanNotByPass), 0f);
                }
            });
        }

        public override void OnUnInitialize()
        {
            __DoUninit();
            base.OnUnInitialize();
        }

        public override void OnShow()
        {
            __DoShow();
            base.OnShow();
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }
        
        public void SetValue(MySign sign)
        {
            m_sign = sign;
            // A missing continueSign counts as a streak of zero days.
            var protoContinueSign = HSingleton<PlayerModule>.Inst().continueSign;
            var nowDay =  protoContinueSign == null?0: protoContinueSign.continueDays;
            
            days.text = CodeStr.StrValue(ClientErrorCode.Sign_Days,sign.sign.dayContinue);
            money_bg_Text.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop,sign.GetMoneyNumShow);
            // Progress compares the current streak with the number of days this reward needs.
            // Example: 3 days signed against 7 required gives a text built from 3 and 7 and a bar
            // of about 0.43.
            progress_Text.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, nowDay, sign.sign.dayContinue);
            progress.value = (nowDay * 1.0f / sign.sign.dayContinue);
            ShowNow();
        }

        /// <summary>
        /// Each overlay matches one nowTask value, so for those four values exactly one overlay is
        /// visible.
        /// </summary>
        void ShowNow()
        {
            UnityHelper.ShowHide(doing, m_sign.nowTask == MySign.NowTask.Doing,false);
            UnityHelper.ShowHide(isLock, m_sign.nowTask == MySign.NowTask.IsLock,false);
            UnityHelper.ShowHide(done, m_sign.nowTask == MySign.NowTask.Done,false);
            UnityHelper.ShowHide(canGet, m_sign.nowTask == MySign.NowTask.Award,false);
        }
    }
}
