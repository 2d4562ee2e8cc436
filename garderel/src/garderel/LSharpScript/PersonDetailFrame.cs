/*
 * Player profile and settings page. OnInitialize binds every widget under scroll/content by path
 * and wires each button: close, wallet, copy the invite code, share the invite, copy the help
 * contact, the clean and update hints, the agreement and privacy links, about, and logout with a
 * confirmation. OnShow refills the data fields from PlayerModule each time the page appears:
 * money, head image, invite code, player name and help text. The update button runs CheckVersion
 * as a coroutine, so its one-second pause spreads the two messages without holding up the click
 * handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Util;
using UnityEngine.Networking;
using config;
using garderel.cfg;
using garderel.tab;

namespace garderel.LSharpScript
{
    public class PersonDetailFrame : ILSharpScript
    {
        /// <summary>
        /// Each field name follows its lookup path in __LoadComponet, with the slashes turned into
        /// underscores and the @ markers dropped.
        /// </summary>
        public UnityEngine.UI.Button scroll_content_bg_close;
        public UnityEngine.UI.Text scroll_content_bg_WXtitle;
        public UnityEngine.UI.Text scroll_content_bg_playerInviteId;
        public UnityEngine.UI.Button scroll_content_bg_CopyBtn;
        public UnityEngine.UI.Text scroll_content_top_Text;
        public UnityEngine.UI.Button scroll_content_top_get;
        public UnityEngine.UI.Text scroll_content_top_get_Text;
        public UnityEngine.UI.Image scroll_content_top_touxiang;
        public UnityEngine.UI.Image scroll_content_top_touxiang_WXHeadShow;
        public UnityEngine.UI.Image scroll_content_center_content_invite;
        public UnityEngine.UI.Button scroll_content_center_content_invite_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_help;
        public UnityEngine.UI.Text scroll_content_center_content_help_showQQText;
        public UnityEngine.UI.Button scroll_content_center_content_help_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_kefu;
        public UnityEngine.UI.Image scroll_content_center_content_clean;
        public UnityEngine.UI.Button scroll_content_center_content_clean_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_update;
        public UnityEngine.UI.Button scroll_content_center_content_update_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_proto;
        public UnityEngine.UI.Button scroll_content_center_content_proto_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_private;
        public UnityEngine.UI.Button scroll_content_center_content_private_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_aboutUs;
        public UnityEngine.UI.Button scroll_content_center_content_aboutUs_Btn;
        public UnityEngine.UI.Image scroll_content_center_content_logOff;
        public UnityEngine.UI.Image scroll_content_center_content_logOut;
        public UnityEngine.UI.Button scroll_content_center_content_logOut_Btn;

        /// <summary>
        /// Every lookup chains GetComponent onto the result of Find, so a renamed or missing child
        /// in the prefab makes initialization fail at that line.
        /// </summary>
        void __LoadComponet(UnityEngine.Transform transform)
        {
            scroll_content_bg_close = transform.Find("scroll/content/bg/@close")
                .GetComponent<UnityEngine.UI.Button>();
            scroll_content_bg_WXtitle = transform.Find("scroll/content/bg/@WXtitle")
                .GetComponent<UnityEngine.UI.Text>();
            scroll_content_bg_playerInviteId =
                transform.Find("scroll/content/bg/@playerInviteId")
                    .GetComponent<UnityEngine.UI.Text>();
            scroll_content_bg_CopyBtn = transform.Find("scroll/content/bg/@CopyBtn")
                .GetComponent<UnityEngine.UI.Button>();
            scroll_content_top_Text = transform.Find("scroll/content/top/@Text")
                .GetComponent<UnityEngine.UI.Text>();
            scroll_content_top_get = transform.Find("scroll/content/top/@get")
                .GetComponent<UnityEngine.UI.Button>();
            scroll_content_top_get_Text = transform.Find("scroll/content/top/@get/@Text")
                .GetComponent<UnityEngine.UI.Text>();
            scroll_content_top_touxiang = transform.Find("scroll/content/top/@touxiang")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_top_touxiang_WXHeadShow =
                transform.Find("scroll/content/top/@touxiang/@WXHeadShow")
                    .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_invite =
                transform.Find("scroll/content/center/content/@invite")
                    .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_invite_Btn =
                transform.Find("scroll/content/center/content/@invite/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_help = transform
                .Find("scroll/content/center/content/@help")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_help_showQQText =
                transform.Find("scroll/content/center/content/@help/@showQQText")
                    .GetComponent<UnityEngine.UI.Text>();
            scroll_content_center_content_help_Btn =
                transform.Find("scroll/content/center/content/@help/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_kefu = transform
                .Find("scroll/content/center/content/@kefu")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_clean = transform
                .Find("scroll/content/center/content/@clean")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_clean_Btn =
                transform.Find("scroll/content/center/content/@clean/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_update = transform
                .Find("scroll/content/center/content/@update")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_update_Btn =
                transform.Find("scroll/content/center/content/@update/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_proto = transform
                .Find("scroll/content/center/content/@proto")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_proto_Btn =
                transform.Find("scroll/content/center/content/@proto/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_private =
                transform.Find("scroll/content/center/content/@private")
                    .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_private_Btn =
                transform.Find("scroll/content/center/content/@private/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_aboutUs =
                transform.Find("scroll/content/center/content/@aboutUs")
                    .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_aboutUs_Btn =
                transform.Find("scroll/content/center/content/@aboutUs/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
            scroll_content_center_content_logOff = transform
                .Find("scroll/content/center/content/@logOff")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_logOut = transform
                .Find("scroll/content/center/content/@logOut")
                .GetComponent<UnityEngine.UI.Image>();
            scroll_content_center_content_logOut_Btn =
                transform.Find("scroll/content/center/content/@logOut/@Btn")
                    .GetComponent<UnityEngine.UI.Button>();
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

            // base.OnInitialize runs after the widgets are bound and before any listener is added.
            base.OnInitialize(api);
            scroll_content_bg_close.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });

            scroll_content_top_get.onClick.AddListener(() =>
            {
                // Opens the wallet frame by its type name without hiding this page.
                GuiManager.Inst().ShowFrame(typeof(MyWalletFrame).Name);
            });

            scroll_content_bg_CopyBtn.onClick.AddListener(() =>
            {
                // Copies the same invite string that OnShow writes into the invite id text, then
                // shows the copied hint.
                ThirdpartLogin.Inst().CopyToClipboard(HSingleton<PlayerModule>.Inst().GetInviteByteToStr());
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Preson_HintCopy),0f);
            });
            scroll_content_center_content_invite_Btn.onClick.AddListener(() =>
            {
                // Shares using the logged-in account's openId from AuthModule.
                ThirdpartLogin.Inst().WxShare(AuthModule.Inst().account.openId, 0);
            });
            scroll_content_center_content_help_Btn.onClick.AddListener(() =>
            {
                // The help button copies the configured contact number string instead of opening
                // anything.
                ThirdpartLogin.Inst().CopyToClipboard(CodeStr.StrValue(ClientErrorCode.Preson_QQnumber));
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Preson_HintCopy),0f);
            });
            scroll_content_center_content_clean_Btn.onClick.AddListener(() =>
            {
                // Clean only displays a hint message; no data is changed here.
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Preson_HintClean),0f);
            });
            scroll_content_center_content_update_Btn.onClick.AddListener(() =>
            {
                // Each click starts a new CheckVersion run, so quick repeated clicks overlap their
                // messages.
                api.coroutineHelper.StartCoroutine(CheckVersion());
            });
            scroll_content_center_content_proto_Btn.onClick.AddListener(() =>
            {
                // Opens the address held in GamePath through Application.OpenURL; the privacy
                // button below does the same with its own GamePath entry.
                UnityEngine.Application.OpenURL(GamePath.userAgreementURL);
            });
            scroll_content_center_content_private_Btn.onClick.AddListener(() =>
            {
                UnityEngine.Application.OpenURL(GamePath.privacyPolicyURL);
            });
            scroll_content_center_content_aboutUs_Btn.onClick.AddListener(() =>
            {
                // About opens the version display frame by its type name.
                GuiManager.Inst().ShowFrame(typeof(VersionShowFrame).Name);
            });
            scroll_content_center_content_logOut_Btn.onClick.AddListener(() =>
            {
                // Logout asks for confirmation first; only the confirm callback replaces all
                // frames with the version check frame, passing false.
                T.AsUI<CommonUserSecondFrame>().Display(CodeStr.StrValue(ClientErrorCode.Preson_LogoutTitle),CodeStr.StrValue(ClientErrorCode.Preson_Logout),()=>
                {
                    GuiManager.Inst().ReplaceAll(typeof(VersionCheckFrame).Name,false);
                });
            });
        }

        IEnumerator CheckVersion()
        {
            // The localized hint holds two messages separated by '|'. The first is shown at once
            // and the second one second later, so the text needs at least two parts.
            string[] texts = CodeStr.StrValue(ClientErrorCode.Preson_HintVersion).Split('|');
            HSingleton<ComMsgModule>.Inst().Display(texts[0], 0f);
            yield return WaitSeconds.Delay(1f);
            HSingleton<ComMsgModule>.Inst().Display(texts[1], 0f);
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
            // Money is divided by 10000 and rounded to two decimals; for example, 123456 becomes
            // 12.3456 and is shown as 12.35.
            scroll_content_top_Text.text = System.Math.Round((HSingleton<PlayerModule>.Inst().money / 10000.0F), 2).ToString();
            // The sprite is assigned only when one is available, and the next call shows the head
            // image only in that case, so a missing sprite hides the image.
            if (HSingleton<PlayerModule>.Inst().WXsprite != null)
            {
                scroll_content_top_touxiang_WXHeadShow.sprite = HSingleton<PlayerModule>.Inst().WXsprite;
            }

            Util.UnityHelper.ShowHide(scroll_content_top_touxiang_WXHeadShow, HSingleton<PlayerModule>.Inst().WXsprite != null);
            // Same invite string that the copy button puts on the clipboard.
            scroll_content_bg_playerInviteId.text = HSingleton<PlayerModule>.Inst().GetInviteByteToStr();
            scroll_content_bg_WXtitle.text = HSingleton<PlayerModule>.Inst().playerInfo.name;
            CodeStr.StrValue(ClientErrorCode.Preson_QQnumber);
            // Help text is the invite label followed directly by the contact number, with no
            // separator between them because the format is "{0}{1}".
            scroll_content_center_content_help_showQQText.text = CodeStr.StrValue("{0}{1}",
                CodeStr.StrValue(ClientErrorCode.Preson_QQInvite),
                CodeStr.StrValue(ClientErrorCode.Preson_QQnumber));
        }

        public override void OnHide()
        {
            __DoHide();

            base.OnHide();
        }
    }
}
