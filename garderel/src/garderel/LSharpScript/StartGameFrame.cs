/*
 * Drives the start screen. A player whose stored account has no openId first sees a terms dialog,
 * then a notice panel, and then the game panel. A player who already has an openId goes straight
 * to the game panel. Pressing start picks a login path from the platform and the stored account
 * state: it either logs straight in, asks the third-party WeChat login for a code, or sends an
 * account request to the account URL. Auth events from AuthModule and the third-party result
 * (through OnLogin) lead back to Login, which sends the final login request with the server id and
 * receipt. OnShow resets the panels' visibility on every show, and the button handlers move the
 * player from panel to panel after that.
 */
using System.Text;
using garderel.cfg;
using garderel.pps;
using Util;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Button = UnityEngine.UI.Button;


namespace garderel.LSharpScript {
    /// <summary>
    /// Implements ThirdpartLogin.IResult so it can register itself in OnInitialize and receive the
    /// WeChat login code in OnLogin.
    /// </summary>
    public class StartGameFrame:ILSharpScript,ThirdpartLogin.IResult {
        /// <summary>
        /// Main panel holding the start and forget buttons and the agreement toggle; shown only
        /// after the agreement and notice steps, or at once for an account with an openId.
        /// </summary>
        public RectTransform game;
        public Button game_forget;
        public Button game_ok;
        public Toggle game_Agree_AgreeToggle;
        public Button game_Agree_AgreeToggle_TheServiceAgreement;
        public Button game_Agree_AgreeToggle_ThePrivacyPolicy;
        public Image notice;
        public Text notice_value;
        public TweenPosition notice_tweenPosition;
        public TweenScale notice_tweenScale;
        public Button notice_close;
        /// <summary>
        /// Terms dialog shown first to a player without an openId; Agree leads to the notice panel
        /// and Disagree quits.
        /// </summary>
        public Image TheAgreement;
        public Button TheAgreement_ServiceAgreement;
        public Button TheAgreement_PrivacyPolicy;
        public Button TheAgreement_Disagree;
        public Button TheAgreement_Agree;
        /// <summary>
        /// Holder for the short reminder shown when start is pressed without ticking the agreement
        /// toggle.
        /// </summary>
        public RectTransform Pop;
        public Tweener Pop_ComMsgPanel;
        public Text Pop_ComMsgPanel_des;
        /// <summary>
        /// Resolves every widget by its path under the frame root, so the paths must match the
        /// hierarchy; if a child is missing, Find returns null and the GetComponent call on it
        /// throws.
        /// </summary>
        void __LoadComponet(Transform transform)
        {
            game = transform.Find("@game").GetComponent<RectTransform>();
            game_forget = transform.Find("@game/@forget").GetComponent<Button>();
            game_ok = transform.Find("@game/@ok").GetComponent<Button>();
            game_Agree_AgreeToggle = transform.Find("@game/Agree/@AgreeToggle").GetComponent<Toggle>();
            game_Agree_AgreeToggle_TheServiceAgreement = transform.Find("@game/Agree/@AgreeToggle/@TheServiceAgreement").GetComponent<Button>();
            game_Agree_AgreeToggle_ThePrivacyPolicy = transform.Find("@game/Agree/@AgreeToggle/@ThePrivacyPolicy").GetComponent<Button>();
            notice = transform.Find("@notice").GetComponent<Image>();
            notice_value = transform.Find("@notice/@value").GetComponent<Text>();
            notice_tweenPosition = transform.Find("@notice/@tweenPosition").GetComponent<TweenPosition>();
            notice_tweenScale = transform.Find("@notice/@tweenScale").GetComponent<TweenScale>();
            notice_close = transform.Find("@notice/@close").GetComponent<Button>();
            TheAgreement = transform.Find("@TheAgreement").GetComponent<Image>();
            TheAgreement_ServiceAgreement = transform.Find("@TheAgreement/@ServiceAgreement").GetComponent<Button>();
            TheAgreement_PrivacyPolicy = transform.Find("@TheAgreement/@PrivacyPolicy").GetComponent<Button>();
            TheAgreement_Disagree = transform.Find("@TheAgreement/@Disagree").GetComponent<Button>();
            TheAgreement_Agree = transform.Find("@TheAgreement/@Agree").GetComponent<Button>();
            Pop = transform.Find("@Pop").GetComponent<RectTransform>();
            Pop_ComMsgPanel = transform.Find("@Pop/@ComMsgPanel").GetComponent<Tweener>();
            Pop_ComMsgPanel_des = transform.Find("@Pop/@ComMsgPanel/@des").GetComponent<Text>();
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
        /// <summary>
        /// Wires all handlers once; nothing here removes them, so they stay registered for the
        /// frame's lifetime.
        /// </summary>
        public override void OnInitialize( BehaviorWrapper api )
        {
            base.OnInitialize(api);
            // Widgets have to be resolved before any listener below refers to them.
            __LoadComponet(api.transform);
            GuiManager.Inst().Templ(notice_tweenPosition,notice_tweenScale);
            // When authentication completes, the game login runs at once.
            AuthModule.onAuthIn.Add(() =>
                                    {
                                        Login();
                                    });
            AuthModule.onAuthOut.Add(() =>
                                    {
                                    });
            // After Forget, the forget button is hidden if the account no longer has an openId.
            AuthModule.onAuthForget.Add(() =>
                                        {
                                            UnityHelper.ShowHide(game_forget,!string.IsNullOrEmpty(AuthModule.Inst().account.openId));
                                        });
            // Asks the server to start; success needs both RT_OK and Succeed, and on success
            // nothing more happens here.
            HttpNetwork.Instance.StartGame((reason, code) => {
                                               if (reason == ReasonType.RT_OK && code == CodeError.Succeed)
                                               {
                                               }
                                               else
                                               {
                                                   // A version mismatch is not retried: the message box
                                                   // shows the code's text, and its delegate quits the
                                                   // application.
                                                   if (code == CodeError.VersionMissMatch)
                                                   {
                                                       var msgBoxFrame = GuiManager.Instance.ShowFrame<MessageBoxFrame>();
                                                       msgBoxFrame.SetDesc(CodeStr.StrValue(code),
                                                                           MsgBoxType.Mbt_OkCancel);
                                                       msgBoxFrame.SetDelegater(Application.Quit);
                                                   }
                                                   else
                                                   {
                                                       // Any other failure opens the reconnect frame, whose
                                                       // callback retries through Login.
                                                       var reconnectFrame = T.AsUI<ReconnectFrame>();
                                                       reconnectFrame.SetDelegater(() =>
                                                                                   {
                                                                                       Login();
                                                                                   });
                                                   }
                                               }
                                           });
            // The two links under the agree toggle and the two in the agreement dialog open the
            // same two URLs, each passed through MyEscapeURL first.
            game_Agree_AgreeToggle_TheServiceAgreement.onClick.AddListener(() =>
                                                                           {
                                                                               Application.OpenURL(MyEscapeURL(GamePath.userAgreementURL));
                                                                           });
            game_Agree_AgreeToggle_ThePrivacyPolicy.onClick.AddListener(() =>
                                                                        {
                                                                            Application.OpenURL(MyEscapeURL(GamePath.privacyPolicyURL));
                                                                        });
            TheAgreement_ServiceAgreement.onClick.AddListener(() =>
                                                              {
                                                                  Application.OpenURL(MyEscapeURL(GamePath.userAgreementURL));
                                                              });
            TheAgreement_PrivacyPolicy.onClick.AddListener(() =>
                                                           {
                                                               Application.OpenURL(MyEscapeURL(GamePath.privacyPolicyURL));
                                                           });
            TheAgreement_Disagree.onClick.AddListener(() =>
                                                      {
                                                          Application.Quit();
                                                      });
            // Accepting hides the agreement dialog and shows the notice panel; that panel's close
            // button then reveals the game panel.
            TheAgreement_Agree.onClick.AddListener(() =>
                                                   {
                                                       UnityHelper.Hide(TheAgreement);
                                                       UnityHelper.Show(notice);
                                                   });
            notice_close.onClick.AddListener(() => {
                                                 UnityHelper.Hide(notice);
                                                 UnityHelper.Show(game);
                                                 // The forget button appears only for an account that
                                                 // already has an openId.
                                                 UnityHelper.ShowHide(game_forget,!string.IsNullOrEmpty(AuthModule.Inst().account.openId));
                                             });
            game_ok.onClick.AddListener(() => {
                                            // Login is blocked until the agreement toggle is on;
                                            // otherwise only the short reminder is shown.
                                            if (game_Agree_AgreeToggle.isOn)
                                            {
                                                UnityHelper.Hide(game);
                                                // On Android and iOS the path depends on stored
                                                // state. An existing receipt logs straight in. A
                                                // stored account with an openId is sent to the
                                                // account URL as AC_OPEN_ID. An account with an
                                                // empty openId, or no account at all, falls back to
                                                // WeChat login, whose code arrives later in OnLogin.
                                                if (Application.platform == RuntimePlatform.Android ||
                                                    Application.platform == RuntimePlatform.IPhonePlayer)
                                                {
                                                    if (AuthModule.Inst().accountReceipt != null)
                                                    { //遊客
                                                        Login();
                                                    }
                                                    else
                                                    {
                                                        if (AuthModule.Inst().account != null)
                                                        {
                                                            var openId = AuthModule.Inst().account.openId;
                                                            if (string.IsNullOrEmpty(openId))
                                                            {
                                                                ThirdpartLogin.Instance
                                                                              .Login(AccountType.Wechat); //微信登陆
                                                            }
                                                            else
                                                            {
                                                                HttpNetwork.Instance.Communicate(
                                                                    GamePath.debug.accountURL,
                                                                    new AccountLoginRequest()
                                                                    {
                                                                        type = AccountLoginRequest.ACType.AC_OPEN_ID,
                                                                        account = openId,
                                                                    });
                                                            }
                                                        }
                                                        else
                                                        {
                                                            ThirdpartLogin.Instance.Login(AccountType.Wechat); //微信登陆
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // On every other platform the stored openId is sent
                                                    // as an AC_UNICID account request, with no
                                                    // third-party step.
                                                    HttpNetwork.Instance.Communicate(GamePath.debug.accountURL,
                                                                                     new AccountLoginRequest()
                                                                                     {
                                                                                         type =
                                                                                             AccountLoginRequest
                                                                                                .ACType.AC_UNICID,
                                                                                         account =
                                                                                             AuthModule.Inst().account
                                                                                                       .openId
                                                                                     });
                                                }
                                            }
                                            else
                                            {
                                                // The reminder starts only while Pop is inactive, so
                                                // repeated taps during its one-second display do not
                                                // start extra coroutines.
                                                if (!Pop.gameObject.activeSelf)
                                                api.coroutineHelper.StartCoroutine(MyPop());
                                            }
                                        });
            game_forget.onClick.AddListener(() =>
                                            {
                                                AuthModule.Inst().Forget();
                                            });
            // Registers this frame so that ThirdpartLogin calls OnLogin with the returned code.
            ThirdpartLogin.Instance.onResult.Add(this);
        }

        /// <summary>
        /// Forwards the third-party code to the account URL as an AC_WECHAT request; the type
        /// argument is not examined.
        /// </summary>
        public void OnLogin(AccountType type,string code)
        {
            HttpNetwork.Instance.Communicate(GamePath.debug.accountURL, new AccountLoginRequest()
                                                                        {
                                                                            type = AccountLoginRequest.ACType.AC_WECHAT,
                                                                            account = code
                                                                        });
        }
        /// <summary>
        /// Tries the encodings in list order and takes the first whose GetBytes followed by
        /// GetString gives back the same string; those bytes are then read as UTF-8. If the runtime
        /// does not support a name, GetEncoding throws, and the empty catch simply moves on to the
        /// next name. When no encoding round-trips, the fixed text "unknown code" is returned.
        /// </summary>
        string Decode(string str)
        {
            string[] encs = {
                "GB2312",
                "ISO-8859-1",
                "UTF-8",
                "GBK",
                "Big5",
                "UTF-16LE",
                "Shift_JIS",
                "EUC-JP"
            };
            for (int i = 0; i < encs.Length; i++)
            {
                try
                {
                    Encoding relation = Encoding.GetEncoding(encs[i]);
                    byte[] rBytes = relation.GetBytes(str);
                    string newstring = relation.GetString(rBytes);
                    if (str == newstring)
                    {
                        return Encoding.UTF8.GetString(rBytes);
                    }
                }
                catch (Exception)
                {}
            }
            return "unknown code";
        }

        /// <summary>
        /// Resets the panels on every show. Without an openId, the player sees the agreement dialog
        /// and the game panel is hidden. With an openId, the game panel shows with the toggle
        /// already on and the forget button visible. Pop and the notice always start hidden.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            UnityHelper.Hide(Pop);
            UnityHelper.ShowHide(notice,false);
            UnityHelper.ShowHide(TheAgreement,string.IsNullOrEmpty(AuthModule.Inst().account.openId));
            UnityHelper.ShowHide(game,!string.IsNullOrEmpty(AuthModule.Inst().account.openId));
            UnityHelper.ShowHide(game_forget,!string.IsNullOrEmpty(AuthModule.Inst().account.openId));
            game_Agree_AgreeToggle.isOn = !string.IsNullOrEmpty(AuthModule.Inst().account.openId);
        }
        /// <summary>
        /// Sends the final login to AuthModule's addr: the account id plus a ticket made of the
        /// server id and the stored receipt. It is reached from auth-in, from the reconnect retry,
        /// and from the start button when a receipt exists.
        /// </summary>
        void Login() {
            Debug.Log("server url "+ AuthModule.Inst().addr);
            HttpNetwork.Instance.Communicate(AuthModule.Inst().addr, new LoginRequest() {
                account = AuthModule.Inst().account.GetAccountId(),
                     ticket = new AccountReceipt.Ticket() {
                         accountTicket = AuthModule.Inst().srvId,
                         receipt = AuthModule.Inst().accountReceipt
                     }
                 });
        }
        /// <summary>
        /// Shows the agreement reminder, waits one second on the Time clock, then hides Pop again;
        /// the start button checks Pop's active state before starting another reminder.
        /// </summary>
        IEnumerator MyPop() {
            UnityHelper.Show(Pop);
            Pop_ComMsgPanel_des.text = CodeStr.StrValue(ClientErrorCode.Preson_Agreement);
            Pop_ComMsgPanel.GetComponent<Tweener>().Play(true);
            yield return WaitSeconds.Delay(1f, TimeType.Time);
            UnityHelper.Hide(Pop);
        }

        static string MyEscapeURL(string url)
        {
            return WWW.UnEscapeURL(url);
        }
    }
}
