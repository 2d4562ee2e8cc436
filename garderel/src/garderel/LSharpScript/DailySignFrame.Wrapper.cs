/*
 * Builds the daily sign-in screen. A top area shows the current continuous-sign task, its progress
 * and the day count, and a list shows sign rewards, each tagged with a state. MySign carries one
 * row's config record, state and reward text into the list container. While shown, the frame
 * listens to task sync, task update and player sync, and each refreshes the top area, which in
 * turn rebuilds the list. Hiding removes those listeners, and the list container's lifecycle calls
 * are forwarded from the frame's hooks.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

namespace garderel.LSharpScript
{
    /// <summary>
    /// One list row: the sign config record, its display state and the reward text taken by index
    /// from a '|'-separated string.
    /// </summary>
    public class MySign
    {
        public garderel.cfg.sign sign;
        public NowTask nowTask;
        public string GetMoneyNumShow;
        
        /// <summary>
        /// Row state, chosen in DisplayCenter in this order: Done, then Award, then Doing,
        /// otherwise IsLock.
        /// </summary>
        public enum NowTask
        {
            Done,
            Award,
            Doing,
            IsLock,
        }
    }

    public class DailySignFrame : ILSharpScript
    {
        public Button bg_close;
        public Button bg_rule;
        public Text top_day;
        public Text top_task;
        public GuiBar top_progress;
        public Image top_progress_fill;
        public Text top_progress_Text;
        public LSharpListContainer center_dailySign;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            bg_rule = transform.Find("bg/@rule").GetComponent<Button>();
            top_day = transform.Find("top/@day").GetComponent<Text>();
            top_task = transform.Find("top/@task").GetComponent<Text>();
            top_progress = transform.Find("top/@progress").GetComponent<GuiBar>();
            top_progress_fill = transform.Find("top/@progress/@fill").GetComponent<Image>();
            top_progress_Text = transform.Find("top/@progress/@Text").GetComponent<Text>();
            center_dailySign = transform.Find("center/@dailySign").GetComponent<LSharpListContainer>();
        }
        private void __DoInit()
        {
            center_dailySign.OnInitialize();
        }
        private void __DoUninit()
        {
            center_dailySign.OnUnInitialize();
        }
        private void __DoShow()
        {
            center_dailySign.OnShow();
        }
        private void __DoHide()
        {
            center_dailySign.OnHide();
        }
        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);

            bg_close.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api.name);
            });
            bg_rule.onClick.AddListener(() =>
            {
                GuiManager.Inst().ShowFrame(nameof(DailySignRuleFrame));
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

            TaskModule.Inst().onTaskSync.Add(DisplayTop);
            TaskModule.Inst().onTaskUpdate.Add(Display);
            PlayerModule.Inst().onPlayerSync.Add(DisplayTop);
            DisplayTop();
            DisplayCenter();
        }
        public override void OnHide()
        {
            TaskModule.Inst().onTaskSync.Rmv(DisplayTop);
            TaskModule.Inst().onTaskUpdate.Rmv(Display);
            PlayerModule.Inst().onPlayerSync.Rmv(DisplayTop);
            __DoHide();
            base.OnHide();
        }

        /// <summary>
        /// Lets onTaskUpdate, which passes a task, trigger the same refresh as a sync.
        /// </summary>
        void Display(garderel.pps.ProtoTask obj)
        {
            DisplayTop();
        }

        void DisplayTop()
        {
            var continueSign = TaskModule.Inst().signContinue;
            var task = garderel.tab.task.Inst().Find(continueSign.mId);
            // clue is the current progress and cond.value the target, so the bar gets their ratio;
            // 3 of 7 gives about 0.43. The division is in float, so a target of 0 gives infinity
            // or NaN rather than an exception.
            var range = new RangeValue(continueSign.clue, task.cond.value);
            PlayerModule.Inst();

            top_task.text = task.des;
            top_progress.value = (continueSign.clue * 1f) / (task.cond.value * 1f);
            top_progress_Text.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, range.current, range.max);
            // The null-conditional leaves the text null when the player has no sign record.
            top_day.text = PlayerModule.Inst().continueSign?.continueDays.ToString();
            // The day text's width is fitted to the new string before the list is rebuilt.
            ChangeTextRectTransform();
            DisplayCenter();

        }
        void DisplayCenter()
        {
            var continueSign = PlayerModule.Inst().continueSign;
            // Reward texts are matched to records by index, so the string needs at least as many
            // parts as there are sign records or indexing throws.
            var moneyShows = CodeStr.StrValue(ClientErrorCode.LvlUp_LvlUpMoneyShow).Split('|');
            if (continueSign != null)
            {
                var records = garderel.tab.sign.Inst().RecordList;
                var mysign = new List<MySign>();
                for (int i = 0; i < records.Count; i++)
                {
                    var entry = new MySign();
                    entry.sign = records[i];
                    entry.GetMoneyNumShow = moneyShows[i];
                    
                    // FindInList returns the matching id itself, not its position, so the >= 0
                    // tests hold only for non-negative ids.
                    var doneIndex = FindInList(continueSign.dones, records[i].id);
                    var awardIndex = FindInList(continueSign.awards, records[i].id);
                    // With dayContinue thresholds 1, 3 and 7 and 4 continuous days, a row not done
                    // or awarded is Doing only for the 7-day record, because 3 < 4 <= 7. The first
                    // record is Doing only when the days are at most 1.
                    if (doneIndex >= 0)
                        entry.nowTask = MySign.NowTask.Done;
                    else if(awardIndex >= 0)
                        entry.nowTask = MySign.NowTask.Award;
                    else if(i > 0 && records[i - 1].dayContinue < continueSign.continueDays && continueSign.continueDays <= records[i].dayContinue)
                        entry.nowTask = MySign.NowTask.Doing;
                    else if (i ==0 && continueSign.continueDays <= records[i].dayContinue)
                        entry.nowTask = MySign.NowTask.Doing;
                    else
                        entry.nowTask = MySign.NowTask.IsLock;
                    mysign.Add(entry);
                }

                center_dailySign.SetValues(mysign.ToArray());
                return;
            }

            // With no player sign record, every row is shown as Done.
            var recordsNull = garderel.tab.sign.Inst().RecordList;
            var mysignNull = new List<MySign>();
            for (int i = 0; i < recordsNull.Count; i++)
            {
                var entry = new MySign();
                entry.sign = recordsNull[i];
                entry.nowTask = MySign.NowTask.Done;
                entry.GetMoneyNumShow = moneyShows[i];
                mysignNull.Add(entry);
            }

            center_dailySign.SetValues(mysignNull.ToArray());
        }

        /// <summary>
        /// Linear scan that returns the found value, or -1 when it is absent or the list is empty.
        /// </summary>
        private int FindInList(List<int> thecheck,int checkId)
        {
            for (int i = 0; i < thecheck.Count; i++)
            {
                if (thecheck[i] == checkId)
                    return thecheck[i];
            }
            return -1;
        }

        #region Param
        private void ChangeTextRectTransform()
        {

            // Width is rounded up from the text's preferred width, and height stays at the fixed
            // 200.
            int changeWidth = Mathf.CeilToInt(top_day.preferredWidth);
            top_day.rectTransform.sizeDelta = new Vector2(changeWidth, textSizeMaxHigh);
        }
        const float textSizeMaxHigh = 200.0f;
        #endregion
    }
}
