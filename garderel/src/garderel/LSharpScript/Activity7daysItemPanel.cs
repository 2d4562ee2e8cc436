/*
 * Shows one day card of a seven-day activity. SetValue compares the activity's current day with
 * the card's day id. Today's card shows the day's first task and its progress, plus a claim,
 * not-met or already-claimed state read from ActivityModule. Other days show only their name and
 * reward count, with a button chosen by whether the day is past or future. The claim button sends
 * an ActivityFinishRequest over HttpNetwork for the first entry's task id, so it relies on
 * SetValue having stored the day.
 */
using System.Collections.Generic;
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    /// <summary>
    /// 7日活动弹出框的第一个页签下的子项,每天有一个这个预设
    /// </summary>
    public class Activity7daysItemPanel : ILSharpScript
    {
        /// <summary>
        /// 不是今天的页面
        /// </summary>
        public RectTransform show;

        /// <summary>
        /// 显示的背景标题
        /// </summary>
        public Text show_bg_day;
        /// <summary>
        /// 显示的背景 数量
        /// </summary>
        public Text show_bg_Image_Text;
        /// <summary>
        /// 领取的按钮
        /// </summary>
        public Button show_award;
        /// <summary>
        /// 未到的一天
        /// </summary>
        public Button show_delay;

        /// <summary>
        /// 今天的领取界面
        /// </summary>
        public RectTransform Now;
        /// <summary>
        /// 今天领取 标题
        /// </summary>
        public Text Now_bg_day;
        /// <summary>
        /// 今天领取的背景数量
        /// </summary>
        public Text Now_bg_Image_Text;
        /// <summary>
        /// 今天的任务名称
        /// </summary>
        public Text Now_bg_nowTask;
        /// <summary>
        /// 今天的进度条
        /// </summary>
        public GuiBar Now_progress;
        
        public Image Now_progress_fill;
        /// <summary>
        /// 今天的任务进度文字
        /// </summary>
        public Text Now_progress_Text;
        /// <summary>
        /// 领取的按钮
        /// </summary>
        public Button Now_can;
        /// <summary>
        /// 没有达成 领取的按钮
        /// </summary>
        public Button Now_cannot;
        /// <summary>
        /// 今天已经领取
        /// </summary>
        public Image Now_delay;

        enum AcivityTypeId
        {
            LookADs = 7,
            GetCustomerNum  = 8,
        }

        /// <summary>
        /// 活动任务的标识
        /// </summary>
        public enum ActivityUseTaskId
        {
            LookADs = 2,
            GetCustomerNum = 3,
        }

        /// <summary>
        /// Day from the last SetValue call; the claim button uses the task id of its first entry.
        /// </summary>
        private Activity7daysFrame.Activity7day m_activity7Day;

        void __LoadComponet(Transform transform)
        {
            show = transform.Find("@show").GetComponent<RectTransform>();
            show_bg_day = transform.Find("@show/bg/@day").GetComponent<Text>();
            show_bg_Image_Text = transform.Find("@show/bg/Image/@Text").GetComponent<Text>();
            show_award = transform.Find("@show/@award").GetComponent<Button>();
            show_delay = transform.Find("@show/@delay").GetComponent<Button>();
            Now = transform.Find("@Now").GetComponent<RectTransform>();
            Now_bg_day = transform.Find("@Now/bg/@day").GetComponent<Text>();
            Now_bg_Image_Text = transform.Find("@Now/bg/Image/@Text").GetComponent<Text>();
            Now_bg_nowTask = transform.Find("@Now/bg/@nowTask").GetComponent<Text>();
            Now_progress = transform.Find("@Now/@progress").GetComponent<GuiBar>();
            Now_progress_fill = transform.Find("@Now/@progress/@fill").GetComponent<Image>();
            Now_progress_Text = transform.Find("@Now/@progress/@Text").GetComponent<Text>();
            Now_can = transform.Find("@Now/@can").GetComponent<Button>();
            Now_cannot = transform.Find("@Now/@cannot").GetComponent<Button>();
            Now_delay = transform.Find("@Now/@delay").GetComponent<Image>();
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
            // Widgets are found before the base initialization and before the listeners that use
            // Now_can and Now_cannot are attached.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            
            
            Now_can.onClick.AddListener(() =>
            {
                // Sends the tId of the first entry, the same entry whose progress SetValue
                // displays.
                Singleton<HttpNetwork>.Inst().Communicate(Singleton<AuthModule>.Inst().addr, new ActivityFinishRequest()
                {
                    typeId = m_activity7Day.Day.entries[0].tId
                });
            });

            Now_cannot.onClick.AddListener(() =>
            { 
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CondNotEnough), 0f);
            });
        }

        public override void OnUnInitialize()
        {
            // Each lifecycle override runs its own hook before the base call.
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

        
        public void SetValue(Activity7daysFrame.Activity7day activity7Day)
        {
            m_activity7Day = activity7Day;
            // Exactly one of the two layouts is visible: Now when today equals this day's mId,
            // show otherwise.
            UnityHelper.ShowHide(Now, activity7Day.today == activity7Day.Day.mId,false);
            UnityHelper.ShowHide(show, activity7Day.today != activity7Day.Day.mId,false);
            
            if (activity7Day.today == activity7Day.Day.mId)
            {
                //今天发放的一条 活动
                ActivityModule.Date date = HSingleton<ActivityModule>.Inst().FindDate(1);
                Now_bg_day.text = activity7Day.Day.name;
                Now_bg_nowTask.text = activity7Day.Day.entries[0].name;
                Now_bg_Image_Text.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop,activity7Day.ShowNum);
                // Finds the server task whose id matches the first entry's tId; when none is found
                // the result is Incomplete, so the not-met button shows.
                var task = FindTask(date.entries,activity7Day.Day.entries[0].tId);
                // A Finished task shows the full target whatever its clue, so both the text and
                // the bar read complete. Example: with a target of 5 and a clue of 3 that is not
                // finished, the text is "3/5" and the bar 0.6; once finished, it reads "5/5" and
                // 1.0.
                Now_progress_Text.text = CodeStr.StrValue("{0}/{1}",task.status == ProtoStatus.Finished? activity7Day.Day.entries[0].cond.value:task.clue, activity7Day.Day.entries[0].cond.value);
                Now_progress.value = (task.status == ProtoStatus.Finished ? activity7Day.Day.entries[0].cond.value : task.clue) * 1.0f / activity7Day.Day.entries[0].cond.value;

                // The status picks what is shown: Finished shows the claimed mark, Complete the
                // claim button, Incomplete the not-met button.
                UnityHelper.ShowHide(Now_delay, task.status == ProtoStatus.Finished,false);
                UnityHelper.ShowHide(Now_can,task.status == ProtoStatus.Complete,false);
                UnityHelper.ShowHide(Now_cannot, task.status == ProtoStatus.Incomplete,false);
            }
            else
            {
                //不是今天的一天
                show_bg_day.text = activity7Day.Day.name;
                show_bg_Image_Text.text =CodeStr.StrValue(ClientErrorCode.LvlUp_Drop,activity7Day.ShowNum) ;
                // Past days (today greater than this mId) show the award button and future days
                // show the delay button; the equal case never reaches this branch.
                UnityHelper.ShowHide(show_award,activity7Day.today > activity7Day.Day.mId,false);
                UnityHelper.ShowHide(show_delay,activity7Day.today < activity7Day.Day.mId,false);
            }
        }

        /// <summary>
        /// Linear search by mId; a null list is treated as empty and the first match wins.
        /// </summary>
        public static ProtoTask FindTask(IList<ProtoTask> protoTasks ,int mId)
        {
            if (protoTasks != null)
                for (var i = 0; i < protoTasks.Count; i++)
                {
                    if (protoTasks[i].mId == mId)
                        return protoTasks[i];
                }

            // A task the server has not sent yet is not yet available.
            return new ProtoTask { status = ProtoStatus.Incomplete };
        }
    }
}
