/*
 * Row for one experience level in a level-up list. SetValue takes an ExpShow, shows the button
 * matching its status, and fills the level label, remaining experience, progress bar and money
 * amount by comparing the player's total experience with the level's totalExp. The award button
 * opens LvlUpPopFrame with the stored level data, and the doing button shows the LvlUp_TakeShow
 * message. OnInitialize resolves the widgets and wires these clicks, so it must run before
 * SetValue.
 */
using garderel.LSharpScript;
using garderel.pps;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class RestaurantLvlUpItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text left_Image_Text;
        public UnityEngine.UI.Text center_Text;
        public GuiBar center_progress;
        public UnityEngine.UI.Image center_progress_fill;
        public UnityEngine.UI.Text center_progress_Text;
        public UnityEngine.UI.Text right_Text;
        public UnityEngine.UI.Button right_award;
        public UnityEngine.UI.Button right_doing;
        public UnityEngine.UI.Button right_done;

        /// <summary>
        /// Kept from the last SetValue so that the award click passes the current level's data to
        /// LvlUpPopFrame.
        /// </summary>
        private garderel.cfg.exp m_exp;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            left_Image_Text = transform.Find("left/Image/@Text").GetComponent<UnityEngine.UI.Text>();
            center_Text = transform.Find("center/@Text").GetComponent<UnityEngine.UI.Text>();
            center_progress = transform.Find("center/@progress").GetComponent<GuiBar>();
            center_progress_fill = transform.Find("center/@progress/@fill").GetComponent<UnityEngine.UI.Image>();
            center_progress_Text = transform.Find("center/@progress/@Text").GetComponent<UnityEngine.UI.Text>();
            right_Text = transform.Find("right/@Text").GetComponent<UnityEngine.UI.Text>();
            right_award = transform.Find("right/@award").GetComponent<UnityEngine.UI.Button>();
            right_doing = transform.Find("right/@doing").GetComponent<UnityEngine.UI.Button>();
            right_done = transform.Find("right/@done").GetComponent<UnityEngine.UI.Button>();
        }

        private void __DoInit()
        {

        }

        private void __DoUninit()
        {

        }

        private void __DoShow()
        {

        }

        private void __DoHide()
        {

        }


        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);

            right_award.onClick.AddListener(() =>
            {
                T.AsUI<LvlUpPopFrame>().DisPlay(false, m_exp);
            });
            right_doing.onClick.AddListener(() =>
            {
                //当前没有可以升级
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.LvlUp_TakeShow), 0);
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

        public void SetValue(RestaurantLvlUpFrame.ExpShow exp)
        {
            m_exp = exp.m_exp;
            var playerExp = HSingleton<PlayerModule>.Inst().totalExp;
            // progress is the smaller of the player's experience and the level's totalExp. With
            // totalExp 500 and a player at 300 it is 300; with a player at 800 it is 500; equal
            // values also give totalExp.
            int progress = (exp.m_exp.totalExp - playerExp) > 0 ? playerExp : exp.m_exp.totalExp;
            // Each check compares against a different ProtoStatus, so at most one of done, award
            // and doing is visible.
            UnityHelper.ShowHide(right_done, exp.m_proto == ProtoStatus.Done);
            UnityHelper.ShowHide(right_award, exp.m_proto == ProtoStatus.Award);
            UnityHelper.ShowHide(right_doing, exp.m_proto == ProtoStatus.Doing);
            this.left_Image_Text.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Name, exp.m_exp.lv);
            // The remaining experience is totalExp minus progress and never goes below 0: 500 and
            // 300 give 200, while 500 and 800 give 0.
            this.center_Text.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Des, exp.m_exp.totalExp - progress);

            // When both values are 0, the bar is set full instead of dividing 0 by 0.
            if (playerExp == 0 && exp.m_exp.totalExp == 0)
            {
                this.center_progress.value = 1;
            }
            else
            {
                // This uses the raw playerExp rather than progress, so the ratio goes above 1 once
                // the player passes totalExp; for example 800 / 500 gives 1.6.
                this.center_progress.value = playerExp * 1.000000f / exp.m_exp.totalExp;
            }
            
            this.center_progress_Text.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, progress, exp.m_exp.totalExp);
            // The 1.000f factor forces float division, so a money value of 15000 shows as 1.5.
            this.right_Text.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, exp.m_exp.money * 1.000f / 10000);
        }

    }
}
//end
