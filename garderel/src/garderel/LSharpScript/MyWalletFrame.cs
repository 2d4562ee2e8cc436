/*
 * Drives a wallet panel that shows the player's money and picks which withdrawal entries from the
 * wxdakuan table are still available. It lists those entries in a selectable list and shows the
 * first unmet condition of the selected one. Display rebuilds the list whenever the player or
 * exchange-record data syncs, and ChangeShow records the selected entry in m_wxdakuan and whether
 * it can be claimed in m_CanGet. The claim button reads those two fields, checks money and today's
 * exchange count, and then sends an ExchangeRMBRequest.
 */
using System;
using System.Collections.Generic;
using garderel.cfg;
using garderel;
using garderel.pps;
using HtmlAgilityPack;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using config;
using DG.Tweening;
using Util;

/*---------以下为添加空间引用区域,请于此区域添加所需引用空间----------*/

/*---------------------------------------------------------------------*/

namespace garderel.LSharpScript
{
    public class MyWalletFrame : ILSharpScript
    {
        /*---------以下是类成员变量,除非你知道自己在做什么,否则不要修改它----------*/
        public UnityEngine.UI.Button bg_close;
        public UnityEngine.UI.Button bg_record;
        public UnityEngine.RectTransform bg_scroll_control_top_MoneyExchangeShow;
        public UnityEngine.UI.Text bg_scroll_control_top_MoneyExchangeShow_Text;
        public UnityEngine.UI.Image bg_scroll_control_top_MoneyShow;
        public UnityEngine.UI.Text bg_scroll_control_top_MoneyShow_Text;
        public LSharpListContainer bg_scroll_control_center_GetNewMoney;
        public UnityEngine.UI.Text bg_scroll_control_center_get_condition;
        public GuiBar bg_scroll_control_center_get_progress;
        public UnityEngine.UI.Image bg_scroll_control_center_get_progress_fill;
        public UnityEngine.UI.Text bg_scroll_control_center_get_progress_Text;
        public UnityEngine.UI.Image bg_scroll_control_weixin_Image_icon;
        public UnityEngine.UI.Text bg_scroll_control_weixin_name;
        public UnityEngine.UI.Text bg_scroll_control_bottom_des;
        public UnityEngine.UI.Button bg_BtnGetMoney;
        public UnityEngine.UI.Image Finger;
        /// <summary>
        /// Binds each field to its child by hierarchy path; a missing path makes Find return null
        /// and GetComponent throw, so paths must match the prefab.
        /// </summary>
        private void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
            bg_record = transform.Find("bg/@record").GetComponent<UnityEngine.UI.Button>();
            bg_scroll_control_top_MoneyExchangeShow = transform.Find("bg/scroll/control/top/@MoneyExchangeShow").GetComponent<UnityEngine.RectTransform>();
            bg_scroll_control_top_MoneyExchangeShow_Text = transform.Find("bg/scroll/control/top/@MoneyExchangeShow/@Text").GetComponent<UnityEngine.UI.Text>();
            bg_scroll_control_top_MoneyShow = transform.Find("bg/scroll/control/top/@MoneyShow").GetComponent<UnityEngine.UI.Image>();
            bg_scroll_control_top_MoneyShow_Text = transform.Find("bg/scroll/control/top/@MoneyShow/@Text").GetComponent<UnityEngine.UI.Text>();
            bg_scroll_control_center_GetNewMoney = transform.Find("bg/scroll/control/center/@GetNewMoney").GetComponent<LSharpListContainer>();
            bg_scroll_control_center_get_condition = transform.Find("bg/scroll/control/center/get/@condition").GetComponent<UnityEngine.UI.Text>();
            bg_scroll_control_center_get_progress = transform.Find("bg/scroll/control/center/get/@progress").GetComponent<GuiBar>();
            bg_scroll_control_center_get_progress_fill = transform.Find("bg/scroll/control/center/get/@progress/@fill").GetComponent<UnityEngine.UI.Image>();
            bg_scroll_control_center_get_progress_Text = transform.Find("bg/scroll/control/center/get/@progress/@Text").GetComponent<UnityEngine.UI.Text>();
            bg_scroll_control_weixin_Image_icon = transform.Find("bg/scroll/control/weixin/Image/@icon").GetComponent<UnityEngine.UI.Image>();
            bg_scroll_control_weixin_name = transform.Find("bg/scroll/control/weixin/@name").GetComponent<UnityEngine.UI.Text>();
            bg_scroll_control_bottom_des = transform.Find("bg/scroll/control/bottom/@des").GetComponent<UnityEngine.UI.Text>();
            bg_BtnGetMoney = transform.Find("bg/@BtnGetMoney").GetComponent<UnityEngine.UI.Button>();
            Finger = transform.Find("@Finger").GetComponent<UnityEngine.UI.Image>();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            // Components are bound and the list container initialized before the base call and
            // before any listener below touches these fields.
            __LoadComponet(api.transform);
            
            __DoInit();
            
            base.OnInitialize(api);
            bg_close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
            bg_record.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(UserGetMoneyShowFrame).Name);
            });
            // Uses the first entry of the selection to index values, so only a single selected
            // item drives the detail view; an empty selection is ignored.
            bg_scroll_control_center_GetNewMoney.selectListener.Add(() =>
            {
                var first = bg_scroll_control_center_GetNewMoney.itemSelected.First;
                if (first != null)
                {
                    ChangeShow((wxdakuan)bg_scroll_control_center_GetNewMoney.values[first.Value]);
                }
            });
            bg_scroll_control_bottom_des.text = CodeStr.StrValue(ClientErrorCode.GetMoney_rule);
            bg_BtnGetMoney.onClick.AddListener((() =>
            {
                // m_CanGet is only true after ChangeShow found every condition of the selected
                // entry met.
                if (m_CanGet)
                {
                    if (HSingleton<PlayerModule>.Inst().money < m_wxdakuan.renminbi)
                    {
                        // The message text is split on '|' and the first three parts are passed
                        // on, so the string needs at least two separators.
                        var desc = CodeStr.StrValue(ClientErrorCode.GetMoney_MoneyNotEnoughGet).Split('|');
                        T.AsUI<GetMoneySecondFrame>().Display(desc[0], desc[1], desc[2]);
                        return;
                    }

                    // CheckTime allows the request only while fewer than two exchanges are dated
                    // today.
                    if (CheckTime())
                    {
                        Singleton<HttpNetwork>.Inst().Communicate(
                            Singleton<AuthModule>.Inst().addr, new ExchangeRMBRequest()
                            {
                                mId = m_wxdakuan.id
                            }
                        );
                        // The selection and the claim flag are cleared right after sending, so
                        // further taps show the cannot-get message until Display runs again on a
                        // sync.
                        m_wxdakuan = null;
                        m_CanGet = false;
                        return;
                    }
                    else
                    {
                        var desc = CodeStr.StrValue(ClientErrorCode.GetMoney_InviteAlreadyGet).Split('|');
                        T.AsUI<GetMoneySecondFrame>().Display(desc[0], desc[1], desc[2]);
                    }
                }
                else
                {
                    var desc = CodeStr.StrValue(ClientErrorCode.GetMoney_CannotGet).Split('|');
                    T.AsUI<GetMoneySecondFrame>().Display(desc[0], desc[1], desc[2]);
                }
            }));
        }

        public override void OnUnInitialize()
        {
            // The list container is torn down before the base cleanup, mirroring the order in
            // OnInitialize.
            __DoUninit();
            
            base.OnUnInitialize();
        }



        private void __DoInit()  
		{
			bg_scroll_control_center_GetNewMoney.OnInitialize();
		}

		private void __DoUninit() 
		{
			bg_scroll_control_center_GetNewMoney.OnUnInitialize();
		}

		private void __DoShow() 
		{
			bg_scroll_control_center_GetNewMoney.OnShow();
		}

		private void __DoHide() 
		{
			bg_scroll_control_center_GetNewMoney.OnHide();
		}
        

        public override void OnShow()
        {
            __DoShow();
            
            base.OnShow();
            // Display is subscribed to both sync events only while shown, and OnHide removes the
            // same two handlers.
            HSingleton<PlayerModule>.Instance.onPlayerSync.Add(Display);
            HSingleton<ExchangeRMBMoudle>.Instance.onExchangeRMBSync.Add(Display);
            if (HSingleton<PlayerModule>.Inst().WXsprite != null)
            {
                bg_scroll_control_weixin_Image_icon.sprite = HSingleton<PlayerModule>.Inst().WXsprite;
            }

            bg_scroll_control_weixin_name.text = HSingleton<PlayerModule>.Inst().playerInfo.name;
            Display();
        }

        public override void OnHide()
        {
            HSingleton<ExchangeRMBMoudle>.Instance.onExchangeRMBSync.Rmv(Display);
            HSingleton<PlayerModule>.Instance.onPlayerSync.Rmv(Display);
            __DoHide();
            
            base.OnHide();
        }

        /// <summary>
        /// Refreshes money labels, rebuilds the list of claimable entries, keeps the current
        /// selection if it is still listed and toggles the Finger hint.
        /// </summary>
        private void Display()
        {
            bg_scroll_control_top_MoneyShow_Text.text = HSingleton<PlayerModule>.Inst().money.ToString();
            // Converts money to the exchange figure at 10000 per unit, rounded to two decimals,
            // e.g. 12345 gives 1.23.
            bg_scroll_control_top_MoneyExchangeShow_Text.text =
                Math.Round(HSingleton<PlayerModule>.Inst().money * 1.0f / 10000, 2).ToString();
            var records = CSingleton<tab.wxdakuan>.Inst().RecordList;
            List<wxdakuan> shown = new List<wxdakuan>();
            for (int i = 0; i < records.Count; i++)
            {
                // Only table entries with an id below PublicGetMoneyIdMax are considered at all.
                if (records[i].id < GetMoney.PublicGetMoneyIdMax)
                {
                    var value = HSingleton<ExchangeRMBMoudle>.Inst().ExchangeRmbRecords.FindAll((it =>
                        it.mId == records[i].id));
                    // An entry the player has never exchanged is always listed.
                    if ((value == null) || (value.Count == 0))
                    {
                        shown.Add(records[i]);
                        continue;
                    }
                    switch (records[i].limit.type)
                    {
                        // Listed while the number of past exchanges for this entry is below
                        // limit.value, e.g. limit 3 with 2 records stays listed.
                        case wxdakuan.LimitType.VALUE_MAX:
                            if(value.Count<records[i].limit.value)
                                shown.Add(records[i]);
                            break;
                        // Finds the newest exchange time for this entry, in seconds after
                        // TimerManager.twepoch, and lists the entry only if that date is before
                        // today's date; any other limit type with existing records is not listed.
                        case wxdakuan.LimitType.DAILY_MAX:
                            long lastTime = 0;
                            for (int j = 0; j < value.Count; j++)
                            {
                                if(lastTime<value[j].time)
                                    lastTime = value[j].time;
                            }
                            DateTime time = TimerManager.twepoch;
                            time = time.AddSeconds(lastTime);
                            DateTime day = time.Date;
                            time = TimerManager.Inst().Now();
                            if (day < time.Date)
                                shown.Add(records[i]);
                            
                            break;
                    }
                }
            }
            
            // With nothing listed, the list, the selection and m_CanGet keep their previous state.
            if (shown.Count > 0)
            {
                SortWXDakuan(shown);
                bg_scroll_control_center_GetNewMoney.SetValues(shown.ToArray());
                // Reselects the previously chosen entry if it is still in the new list, otherwise
                // falls back to the first entry.
                var keyExchange = m_wxdakuan == null ? -1 : shown.IndexOf(m_wxdakuan);
                ChangeShow(keyExchange >= 0 ? m_wxdakuan : shown[0]);
                bg_scroll_control_center_GetNewMoney.SelectIndex(keyExchange >= 0 ? keyExchange:0);
            }

            // The Finger hint is shown only while the player has no exchange records at all.
            OpenTheFinger(HSingleton<ExchangeRMBMoudle>.Inst().ExchangeRmbRecords.Count < 1);
        }

        /// <summary>
        /// Moves the first entry whose conditions are all met to the front, leaving the rest in
        /// order; only one entry is moved, and an entry with no conditions counts as met.
        /// </summary>
        private void SortWXDakuan(List<wxdakuan> wxdakuans)
        {
            for (int i = 0; i < wxdakuans.Count; i++)
            {
                bool allMet = true;
                foreach (var cond in wxdakuans[i].conds)
                {
                    if (ConditionValue(cond.type) < cond.value)
                    {
                        allMet = false;    
                        break;
                    }
                }

                if (allMet)
                {
                    var mObject = wxdakuans[i];
                    wxdakuans.RemoveAt(i);
                    wxdakuans.Insert(0,mObject);break;
                }
            }
        }

        /// <summary>
        /// Walks the conditions in order, writing each one's description and progress into the same
        /// labels, and stops at the first unmet one. The labels therefore end on that condition, or
        /// on the last one when all are met; with no conditions the labels are untouched and the
        /// entry is claimable.
        /// </summary>
        private void ChangeShow(wxdakuan wxdakuan)
        {
            m_wxdakuan = wxdakuan;
            int over = 0;
            bool canGet = true;
            for (int i = 0; i < wxdakuan.conds.Length; i++)
            {
                int value = ConditionValue(wxdakuan.conds[i].type);
                
                
                bg_scroll_control_center_get_condition.text = wxdakuan.condDes[i];
                bg_scroll_control_center_get_progress_Text.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, 
                        ConditionValue(wxdakuan.conds[i].type), wxdakuan.conds[i].value);
                // Progress fill is the current value over the target, e.g. 3 of 5 gives 0.6.
                bg_scroll_control_center_get_progress.value = (
                        value * 1.0f / wxdakuan.conds[i].value);
                over += value < wxdakuan.conds[i].value ?1:0;
                if (over > 0)
                {
                    canGet = false;
                    break;   
                }
            }
            m_CanGet = canGet;
        }

        /// <summary>
        /// Maps a condition type to the player's current count from the matching module; unknown
        /// types count as 0 and so never meet a positive target.
        /// </summary>
        private int ConditionValue(wxdakuan.CondType TypeId)
        {
            switch (TypeId)
            {
                    
                case wxdakuan.CondType.GIRL :
                    return HSingleton<AchieveModule>.Inst().FindAbility(102, -1);
                case wxdakuan.CondType.LEVEL :
                    return HSingleton<PlayerModule>.Inst().GetLvlUpNum();
                case wxdakuan. CondType.DAY :
                    return HSingleton<PlayerModule>.Inst().continueSign.continueDays;
                case wxdakuan. CondType.FRIEND:
                    return HSingleton<FriendModule>.Inst().FriendCount;
                case wxdakuan. CondType.AD:
                    return HSingleton<PlayerModule>.Inst().dailyAD;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Set by ChangeShow, cleared after a request is sent; Display uses it to keep the
        /// selection across refreshes.
        /// </summary>
        private wxdakuan m_wxdakuan;
        private bool m_CanGet = false;

        /// <summary>
        /// Counts every exchange record, not only the selected entry's, whose timestamp (seconds
        /// after TimerManager.twepoch) falls on the current date.
        /// </summary>
        private bool CheckTime()
        {
            int todayCount = 0;
            var records = HSingleton<ExchangeRMBMoudle>.Inst().ExchangeRmbRecords;
            for (int i = 0; i < records.Count; i++)
            {
                DateTime time = TimerManager.twepoch;
                time = time.AddSeconds(records[i].time);
                DateTime dayTime = time.Date;time = TimerManager.Inst().Now();
                if (dayTime == time.Date)
                {
                    todayCount++;
                }
            }

            return todayCount < 2;
        }
        /// <summary>
        /// Shows or hides the Finger image through UnityHelper.ShowHide.
        /// </summary>
        public void OpenTheFinger(bool IsOpen)
        {
            UnityHelper.ShowHide(Finger,IsOpen);
        }
    }
}
