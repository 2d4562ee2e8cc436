/*
 * Shows the invite-reward page: at initialization it copies the wxdakuan table rows with ids
 * strictly between 1000 and 2000 into m_wxdakuans, and every show hands that list to the
 * inviteMoney list container. The buttons close the page, open UserGetMoneyShowFrame, or split
 * string 80009 into three parts for GetMoneySecondFrame. Lifecycle calls are forwarded to the list
 * container in the same order as the frame's own.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using config;
using UnityEngine.Playables;
using garderel;
using System.Linq;


namespace garderel.LSharpScript
{
    /// <summary>
    /// InviteGetFrame
    /// </summary>
    public class InviteGetFrame : ILSharpScript
    {
        public Button bg_close;
        public Button bg_rule;
        public Text bg_money_Text;
        public LSharpListContainer bg_top_inviteMoney;
        public Text center_bg_des;
        public Button BtnGetMoney;

        /// <summary>
        /// Filled once in OnInitialize and reused on every show, so the table is not re-read each
        /// time the page opens.
        /// </summary>
        List<garderel.cfg.wxdakuan> m_wxdakuans = new List<garderel.cfg.wxdakuan> ();

        private void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            bg_rule = transform.Find("bg/@rule").GetComponent<Button>();
            bg_money_Text = transform.Find("bg/money/@Text").GetComponent<Text>();
            bg_top_inviteMoney = transform.Find("bg/top/@inviteMoney").GetComponent<LSharpListContainer>();
            center_bg_des = transform.Find("center/bg/@des").GetComponent<Text>();
            BtnGetMoney = transform.Find("@BtnGetMoney").GetComponent<Button>();
        }

        private void __DoInit()
        {
            bg_top_inviteMoney.OnInitialize();
        }

        private void __DoUninit()
        {
            bg_top_inviteMoney.OnUnInitialize();
        }

        private void __DoShow()
        {
            bg_top_inviteMoney.OnShow();
        }

        private void __DoHide()
        {
            bg_top_inviteMoney.OnHide();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            bg_close.onClick.AddListener(delegate { GuiManager.Inst().HideFrame(api); });;
            for ( int i = 0, imax = tab.wxdakuan.Inst().RecordList.Count; i < imax; i++ )
            {
                // Bounds are exclusive: ids 1001 through 1999 are kept, while 1000 and 2000 are
                // skipped.
                if ( tab.wxdakuan.Inst().RecordList[i].id > GetMoney.PublicGetMoneyIdMax && tab.wxdakuan.Inst().RecordList[i].id < GetMoney.InviteGetMoneyIdMax )
                {
                    m_wxdakuans.Add ( tab.wxdakuan.Inst().RecordList[i] );
                }
            }
            center_bg_des.text = CodeStr.StrValue ( 80002 );
            bg_rule.onClick.AddListener ( delegate {
                GuiManager.Inst().ShowFrame ( typeof(UserGetMoneyShowFrame).Name );
            });
            BtnGetMoney.onClick.AddListener ( delegate {
                // The string must hold at least three '|'-separated parts; with fewer, desc[1] or
                // desc[2] throws IndexOutOfRangeException, and any extra parts are ignored.
                string[] desc = CodeStr.StrValue ( 80009 ).Split ( '|' );
                T.AsUI<GetMoneySecondFrame> ().Display ( desc [ 0 ], desc [ 1 ], desc [ 2 ] );
            });
        }

        public override void OnShow()
        {
            __DoShow();
            base.OnShow();
            // ToArray builds a fresh array on each show from the same filtered list.
            bg_top_inviteMoney.SetValues ( m_wxdakuans.ToArray () );
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }

        public override void OnUnInitialize()
        {
            __DoUninit();
            base.OnUnInitialize();
        }
    }
}
