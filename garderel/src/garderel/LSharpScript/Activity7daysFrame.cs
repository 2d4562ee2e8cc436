/*
 * Seven-day login reward panel. On show it registers itself as an ActivityModule listener and
 * calls Refresh, and any date sync or update refreshes it again. Refresh draws the header from
 * today's index and then passes the SevenRank activity with its config to Display. Display fills
 * the day list and remembers the row for today in m_activity7Day. The money button reads that row
 * to claim the final reward.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace garderel.LSharpScript
{
    public class Activity7daysFrame : ILSharpScript, ActivityModule.IListener
    {
        public Text top1_Text_time;
        public GuiBar top1_progress;
        public Image top1_progress_fill;
        public Text top1_progress_Text;
        public Button top1_money;
        public Text top1_money_count;
        public LSharpListContainer center_clip_activity7days;
        public Button close;
        /// <summary>
        /// Set in Display to the row whose config mId equals Today. It stays unset until such a row
        /// has been built.
        /// </summary>
        Activity7day m_activity7Day;
        /// <summary>
        /// Data for one row of the day list: the config day, its label and the current day index.
        /// </summary>
        public class Activity7day
        {
           public cfg.activity._day Day;
           public string ShowNum;
           public int today;
        }
        /// <summary>
        /// Today holds the day index from GetToday. The header shows Today+1 as the current day
        /// number out of these seven.
        /// </summary>
        public const int continueDays = 7;
        /// <summary>
        /// 几天
        /// </summary>
        int Today;
        void __LoadComponet(Transform transform)
        {
            top1_Text_time = transform.Find("top1/Text/@time").GetComponent<Text>();
            top1_progress = transform.Find("top1/@progress").GetComponent<GuiBar>();
            top1_progress_fill = transform.Find("top1/@progress/@fill").GetComponent<Image>();
            top1_progress_Text = transform.Find("top1/@progress/@Text").GetComponent<Text>();
            top1_money = transform.Find("top1/@money").GetComponent<Button>();
            top1_money_count = transform.Find("top1/@money/@count").GetComponent<Text>();
            center_clip_activity7days = transform.Find("center/clip/@activity7days").GetComponent<LSharpListContainer>();
            close = transform.Find("@close").GetComponent<Button>();
        }
        void __DoInit()
        {
            center_clip_activity7days.OnInitialize();
        }
        void __DoUninit()
        {
            center_clip_activity7days.OnUnInitialize();
        }
        void __DoShow()
        {
            center_clip_activity7days.OnShow();
        }
        void __DoHide()
        {
            center_clip_activity7days.OnHide();
        }
        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();

            base.OnInitialize(api);

            close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
            top1_money.onClick.AddListener(() =>
            {
                // Claims only when Today+1 equals 7, the last day. For example, Today 6 proceeds,
                // while Today 3 shows string 10010.
                if (Today+1 != continueDays)
                {
                    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CondNotEnough), 0);
                }
                else
                {
                    // Looks up the task with the first entry's tId in the entries of date 1.
                    // FINISHED sends an ActivityFinishRequest to the auth address, UNAVAILABLE
                    // shows 10010 and TIMEOUT shows 10026. Any other status does nothing.
                    var task = Activity7daysItemPanel.FindTask(HSingleton<ActivityModule>.Inst().FindDate(1).entries, 
                        m_activity7Day.Day.entries[0].tId);
                    switch (task.status)
                    {
                        case garderel.pps.ProtoStatus.FINISHED:
                            Singleton<HttpNetwork>.Inst().Communicate(Singleton<AuthModule>.Inst().addr,
                            new ActivityFinishRequest { typeId = m_activity7Day.Day.entries[0].tId });
                            break;
                        case garderel.pps.ProtoStatus.UNAVAILABLE:
                            HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CondNotEnough), 0);
                            break;
                        case garderel.pps.ProtoStatus.TIMEOUT:
                            HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_AlreadyReceived), 0);
                            break;
                    }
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
            // Registered here and removed in OnHide, so only a visible panel is refreshed by
            // ActivityModule.
            HSingleton<ActivityModule>.Inst().activityNo.Add(this);
            Refresh();
        }
        public override void OnHide()
        {
            HSingleton<ActivityModule>.Inst().activityNo.Rmv(this);
            __DoHide();
            base.OnHide();
        }
        #region ActivityModule
        void ActivityModule.IListener.OnDateSync()
        {
            Refresh();
        }
        void ActivityModule.IListener.OnDateUpdate(ActivityModule.Date value)
        {
            Refresh();
        }
        #endregion

        public void Refresh()
        {

            Today = HSingleton<ActivityModule>.Inst().GetToday();
            // Worked example with Today 2: the time text receives 5, the progress bar gets 3/7 ≈
            // 0.43 and the progress text receives 3 and 7.
            top1_Text_time.text = CodeStr.StrValue(ClientErrorCode.Activity_DayShow, continueDays - Today);
            top1_progress.value = (Today+1) * 1.0f / continueDays;
            top1_progress_Text.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, Today+1, continueDays);
            var dates = HSingleton<ActivityModule>.Inst().dates;
            var activity = HSingleton<ActivityModule>.Inst().Find(dates, (int)cfg.activity.Type.SevenRank);
            // Without a SevenRank activity only the header changes and the day list keeps its
            // previous rows.
            if (activity != null)
            {
                var activityCfg = CSingleton<tab.activity>.Inst().Find(activity.id);
                Display(activityCfg, activity);
            }
         
            
        }
        /// <summary>
        /// 界面显示
        /// </summary>
        /// <param name="activityCfg">配置表</param>
        /// <param name="activity">服务器数据</param>
        void Display(cfg.activity activityCfg, ActivityModule.Date activity)
        {
            // One row per config day, labelled with the i-th piece of string 60002 split on '|'.
            // When the config has no days, the list is left untouched.
            List<Activity7day> localDate = new List<Activity7day>();
            var labels = CodeStr.StrValue(ClientErrorCode.Activity_activityMoneyShow).Split('|');
            if (activityCfg.days.Count > 0)
            {
                for (int i = 0; i < activityCfg.days.Count; i++)
                {
                    var A7d = new Activity7day();
                    A7d.Day = activityCfg.days[i];
                    A7d.today = Today;
                    A7d.ShowNum =labels[i];
                    if (activityCfg.days[i].mId == Today)
                    {
                        m_activity7Day = A7d;
                    }
                    localDate.Add(A7d);
                }
                center_clip_activity7days.SetValues(localDate.ToArray());
            }
        }
    }
}
