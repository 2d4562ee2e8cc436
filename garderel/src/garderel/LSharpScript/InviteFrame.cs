/*
 * Drives the invite page: it binds named child widgets, forwards its lifecycle to the introduce
 * list container, and wires buttons that close the page, open InviteGetFrame or PlayerFriendFrame,
 * copy the player's invite string, or call WxShare on ThirdpartLogin. Each show refreshes the
 * displayed invite string from PlayerModule, so the text shown and the text copied come from the
 * same call.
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
    /// InviteFrame
    /// </summary>
    public class InviteFrame : ILSharpScript
    {
        public Button bg_close;
        public Text top_Text;
        public Text top_Text_Text;
        public Text top_inviteNum_Text;
        public Button top_Copy;
        public Button top_inviteFriend;
        public Button top_invite;
        public Button center;
        public Text center_detail_child_Text;
        public Text center_detail_child_in;
        public Text center_detail_money_Text;
        public Text center_detail_money_in;
        public LSharpListContainer center_introduce;
        public Button invite;

        /// <summary>
        /// Paths are relative to the frame root; if a child is missing, Find returns null and the
        /// chained GetComponent throws, so renaming a node in the prefab breaks initialization.
        /// </summary>
        private void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            top_Text = transform.Find("top/@Text").GetComponent<Text>();
            top_Text_Text = transform.Find("top/@Text/@Text").GetComponent<Text>();
            top_inviteNum_Text = transform.Find("top/inviteNum/@Text").GetComponent<Text>();
            top_Copy = transform.Find("top/@Copy").GetComponent<Button>();
            top_inviteFriend = transform.Find("top/@inviteFriend").GetComponent<Button>();
            top_invite = transform.Find("top/@invite").GetComponent<Button>();
            center = transform.Find("@center").GetComponent<Button>();
            center_detail_child_Text = transform.Find("@center/detail/child/@Text").GetComponent<Text>();
            center_detail_child_in = transform.Find("@center/detail/child/@in").GetComponent<Text>();
            center_detail_money_Text = transform.Find("@center/detail/money/@Text").GetComponent<Text>();
            center_detail_money_in = transform.Find("@center/detail/money/@in").GetComponent<Text>();
            center_introduce = transform.Find("@center/@introduce").GetComponent<LSharpListContainer>();
            invite = transform.Find("@invite").GetComponent<Button>();
        }

        /// <summary>
        /// The list container gets the same init, uninit, show and hide calls as the frame, so its
        /// own state follows the page.
        /// </summary>
        private void __DoInit()
        {
            center_introduce.OnInitialize();
        }

        private void __DoUninit()
        {
            center_introduce.OnUnInitialize();
        }

        private void __DoShow()
        {
            center_introduce.OnShow();
        }

        private void __DoHide()
        {
            center_introduce.OnHide();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            bg_close.onClick.AddListener(delegate { GuiManager.Inst().HideFrame(api); });;
            // Both this button and top_inviteFriend open the same InviteGetFrame, looked up by the
            // type's name.
            invite.onClick.AddListener(delegate { GuiManager.Inst().ShowFrame(typeof(InviteGetFrame).Name); });;
            center.onClick.AddListener(delegate { GuiManager.Inst().ShowFrame(typeof(PlayerFriendFrame).Name); });;
            top_Copy.onClick.AddListener(delegate { 
                // Copies the same string that OnShow writes into top_inviteNum_Text, then shows
                // the message with string code 70001, passing 0 as the second Display argument.
                ThirdpartLogin.Inst().CopyToClipboard(PlayerModule.Inst().GetInviteByteToStr());
                ComMsgModule.Inst().Display(CodeStr.StrValue(ClientErrorCode.Preson_HintCopy).ToString(), 0);
            });;
            top_inviteFriend.onClick.AddListener(delegate { GuiManager.Inst().ShowFrame(typeof(InviteGetFrame).Name); });;
            // The account openId is read at click time, so the share uses whichever account
            // AuthModule holds when the button is pressed.
            top_invite.onClick.AddListener(delegate { ThirdpartLogin.Inst().WxShare(AuthModule.Inst().account.openId, 0); });;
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
            // Set after the base show on every show, so a changed invite string appears the next
            // time the page opens rather than while it is already open.
            top_inviteNum_Text.text = PlayerModule.Inst().GetInviteByteToStr();
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }

    }
}
