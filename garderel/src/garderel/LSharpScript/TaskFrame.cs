/*
 * Shows a two-tab task window. The daily tab lists TaskModule's daily tasks sorted by status and
 * then id. The achievement tab builds one entry per achievement record from AchieveModule's
 * progress. OnSync rebuilds the visible list in full; it runs when a tab turns on, when the frame
 * shows, and on every sync or update event from the two modules. OnShow subscribes to those events
 * and OnHide removes the same ones, so the two methods must stay matched or handlers would pile up
 * on repeated shows.
 */
using Object = UnityEngine.Object;
using garderel.pps;
using Util;
using garderel.tab;
using System.Collections.Generic;
using System;
using garderel.cfg;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;
using Image = UnityEngine.UI.Image;
using RectTransform = UnityEngine.RectTransform;

namespace garderel.LSharpScript {
	/// <summary>
	/// Row data for one achievement entry: the config record, the level to display, and the
	/// progress group whose type matches that level's first condition, or null when the achievement
	/// has no progress yet.
	/// </summary>
	public class achieveTask{
		public cfg.achieve achieve;
		public cfg.achieve._lv _Lv;
		public AchieveNotify.Group group;
	}

    public class TaskFrame:ILSharpScript {
        public Button bg_close;
        public Toggle page_daily;
        public TweenRotation page_daily_point;
        public Text page_daily_point_value;
        public Toggle page_achieve;
        public TweenRotation page_achieve_point;
        public Text page_achieve_point_value;
        public Image taskBg;
        public Text taskBg_refresh_Time;
        public RectTransform daily;
        public LSharpListSuper daily_clip_list;
        public RectTransform achieve;
        public LSharpListSuper achieve_clip_list;
        void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            page_daily = transform.Find("page/@daily").GetComponent<Toggle>();
            page_daily_point = transform.Find("page/@daily/@point").GetComponent<TweenRotation>();
            page_daily_point_value = transform.Find("page/@daily/@point/@value").GetComponent<Text>();
            page_achieve = transform.Find("page/@achieve").GetComponent<Toggle>();
            page_achieve_point = transform.Find("page/@achieve/@point").GetComponent<TweenRotation>();
            page_achieve_point_value = transform.Find("page/@achieve/@point/@value").GetComponent<Text>();
            taskBg = transform.Find("@taskBg").GetComponent<Image>();
            taskBg_refresh_Time = transform.Find("@taskBg/@refresh_Time").GetComponent<Text>();
            daily = transform.Find("@daily").GetComponent<RectTransform>();
            daily_clip_list = transform.Find("@daily/clip/@list").GetComponent<LSharpListSuper>();
            achieve = transform.Find("@achieve").GetComponent<RectTransform>();
            achieve_clip_list = transform.Find("@achieve/clip/@list").GetComponent<LSharpListSuper>();
        }
        void __DoInit()
        {
            daily_clip_list.OnInitialize();
            achieve_clip_list.OnInitialize();
        }
        void __DoUninit()
        {
            daily_clip_list.OnUnInitialize();
            achieve_clip_list.OnUnInitialize();
        }
        void __DoShow()
        {
            daily_clip_list.OnShow();
            achieve_clip_list.OnShow();
        }
        void __DoHide()
        {
            daily_clip_list.OnHide();
            achieve_clip_list.OnHide();
        }

        /// <summary>
        /// List templates are assigned before __DoInit, so each list initializes with its item
        /// prefab, which is loaded by the panel class's name.
        /// </summary>
        public override void OnInitialize( BehaviorWrapper api ) {
            __LoadComponet(api.transform);
            daily_clip_list.listItem = load(typeof(TaskItemPanel).Name);
            achieve_clip_list.listItem = load(typeof(AchieveItemPanel).Name);
            __DoInit();
            base.OnInitialize(api);
            bg_close.onClick.AddListener(() =>
                                         {
                                             GuiManager.Inst().HideFrame(api.name);
                                         });
            // Only a toggle turning on triggers a sync, so a tab switch rebuilds once rather than
            // once per toggle.
            page_daily.onValueChanged.AddListener(isOn =>
                                                  {
                                                      if (isOn) OnSync();
                                                  });
            page_achieve.onValueChanged.AddListener(isOn =>
                                                    {
                                                        if (isOn) OnSync();
                                                    });
        }

        /// <summary>
        /// Base teardown runs first, then the two lists are uninitialized; OnHide likewise runs
        /// base before the lists, the reverse of OnShow.
        /// </summary>
        public override void OnUnInitialize()
        {
            base.OnUnInitialize();
            __DoUninit();
        }

        public override void OnShow()
        {
            __DoShow();
            base.OnShow();
            TaskModule.Inst().onTaskSync.Add(OnSync);
            AchieveModule.Inst().onSync.Add(OnSync);
            AchieveModule.Inst().onDoingUpdate.Add(DoingUpdate);
            AchieveModule.Inst().onTValueUpdate.Add(TValueUpdate);
            TimerManager.Inst().Add(OnTimer, 1000);
            // Turning daily on fires its listener, which syncs; the OnSync call after it covers
            // the case where daily was already on.
            if(page_daily.isOn == false )  page_daily.isOn = true;
            OnSync();
        }

        public override void OnHide()
        {
            TaskModule.Inst().onTaskSync.Rmv(OnSync);
            AchieveModule.Inst().onSync.Rmv(OnSync);
            AchieveModule.Inst().onDoingUpdate.Rmv(DoingUpdate);
            AchieveModule.Inst().onTValueUpdate.Rmv(TValueUpdate);
            TimerManager.Inst().Remove(OnTimer);
            base.OnHide();
            __DoHide();
        }

        void OnTimer() {
        }

        /// <summary>
        /// Rebuilds only the list for the tab that is on, then sets visibility from the toggles:
        /// the daily list and taskBg follow the daily toggle, and the achievement list follows its
        /// own toggle.
        /// </summary>
        void OnSync() {
            List<ProtoTask> dailys=TaskModule.Inst().dailys;
            List<ProtoTask> sorteddailys = new List<ProtoTask>();
            if( page_daily.isOn )
            {
                for (int i = 0; i < dailys.Count; i++)
                {
                    sorteddailys.Add(dailys[i]);
                }
                // Sorts by status first, then by mId; for example (status 1, mId 5), (0, 9), (0,
                // 2) become (0, 2), (0, 9), (1, 5).
                sorteddailys.Sort((x, y) => {
                    var orderByStatus = x.status.CompareTo(y.status);
                    if (orderByStatus != 0) return orderByStatus; //comparer value type using CompareTo
                    return x.mId.CompareTo(y.mId);
                });
                daily_clip_list.SetValues(sorteddailys.ToArray());
            }
            else {
                var doinigs = AchieveModule.Inst().doings;
                var groups = AchieveModule.Inst().groups;
                var achieves = CSingleton<tab.achieve>.Inst().RecordList;

                var res = new List<achieveTask>();
                for (int i = 0; i < achieves.Count; i++) {
                    var task = achieves[i];
                    // Progress for this record, matched by id; null means the achievement has not
                    // started.
                    var doing = doinigs.Find(it => it.id == task.id);
                    // With progress, idx selects the current level: with three levels and idx 1,
                    // the entry shows lvs[1] and the group whose type equals that level's first
                    // condition type. When idx equals the level count every level is done, the
                    // else test below also fails, and the achievement is left out.
                    if (doing != null && doing.idx != task.lvs.Count) {
                        var _Lv = task.lvs[doing.idx];
                        var g = groups.Find(it => it.type == _Lv.conds[0].type);
                        res.Add(new achieveTask() { _Lv = _Lv , group = g , achieve = achieves[i] });
                    }else if(doing == null || doing.idx < task.lvs.Count){
                        res.Add(new achieveTask() { _Lv = achieves[i].lvs[0] , achieve = achieves[i], group = null });
                    }
                }
                achieve_clip_list.SetValues(res.ToArray());
            }
            UnityHelper.ShowHide(daily  , page_daily.isOn);
            UnityHelper.ShowHide(taskBg , page_daily.isOn);
            UnityHelper.ShowHide(achieve, page_achieve.isOn);
        }

        /// <summary>
        /// Every progress or group update rebuilds the whole visible list; the argument is not
        /// used.
        /// </summary>
        public void DoingUpdate( garderel.pps.AchieveNotify.Doing doing ) {
            OnSync( );
        }
        public void TValueUpdate(AchieveNotify.Group tValue){
            OnSync();
        }
    }
}
