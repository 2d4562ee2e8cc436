/*
 * Tracks highlight flags. Two checkers, keyed 1001 for task awards and 1002 for new tasks, each
 * cache a result and re-evaluate only when marked dirty. While the main state is active, task
 * events mark both dirty, and a timer set to 1000 runs every checker, collecting the keys whose
 * flag changed into one list that is passed to onHighLight. GetTip answers other tip kinds
 * directly, reading player, activity, task and achievement data on each call.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using System;
using System.Collections.Generic;
using Util;

namespace garderel
{
    class HighLightModule : HSingleton<HighLightModule>, IModule
    {
        private MapVector<int, IHighLight> m_modules = new MapVector<int, IHighLight>();
        /// <summary>
        /// Reused across timer ticks: listeners receive this same list instance, which is cleared
        /// on the next tick.
        /// </summary>
        private List<int> m_moduleUps = new List<int>();

        public Param1Actions<List<int>> onHighLight = new Param1Actions<List<int>>();

        public HighLightModule()
        {
            m_modules.Add(1001, new _TaskAward());
            m_modules.Add(1002, new _TaskNew());
        }

        public void OnLogin()
        {
        }

        public void OnLogout()
        {
        }

        /// <summary>
        /// Every checker is marked dirty on entry, so the first tick re-evaluates against current
        /// data.
        /// </summary>
        public void OnMainEnter()
        {
            TaskModule.Inst().onTaskSync.Add(OnTaskSync);
            TaskModule.Inst().onTaskUpdate.Add(OnTaskUpdate);
            AchieveModule.Inst().onSync.Add(OnAchieveSync);
            AchieveModule.Inst().onTValueUpdate.Add(OnAchieveUpdate);
            AchieveModule.Inst().onDoingUpdate.Add(OnAchieveUpdate);

            {
                var walk = m_modules.First;
                while (walk != null)
                {
                    walk.Value.SetDirty();
                    walk = walk.Next;
                }
            }

            TimerManager.Inst().Add(OnTimer, 1000);
        }

        public void OnMainExit()
        {
            // Removes the same handlers and timer that OnMainEnter added.
            TaskModule.Inst().onTaskSync.Rmv(OnTaskSync);
            TaskModule.Inst().onTaskUpdate.Rmv(OnTaskUpdate);
            AchieveModule.Inst().onSync.Rmv(OnAchieveSync);
            AchieveModule.Inst().onTValueUpdate.Rmv(OnAchieveUpdate);
            AchieveModule.Inst().onDoingUpdate.Rmv(OnAchieveUpdate);

            TimerManager.Inst().Remove(OnTimer);
        }

        private void OnTaskSync()
        {
            m_modules.Get(1001).SetDirty();
            m_modules.Get(1002).SetDirty();
        }

        private void OnTaskUpdate(ProtoTask task)
        {
            OnTaskSync();
        }

        /// <summary>
        /// Achievement events are subscribed, but this handler changes no checker state.
        /// </summary>
        private void OnAchieveSync()
        {
        }

        private void OnAchieveUpdate(AchieveNotify.Group tv)
        {
            OnAchieveSync();
        }

        private void OnAchieveUpdate(AchieveNotify.Doing doing)
        {
            OnAchieveSync();
        }

        /// <summary>
        /// Each checker's flag is compared before and after DoCheck. For example, if 1001 goes from
        /// false to true and 1002 is unchanged, listeners get [1001]. Nothing fires when no flag
        /// changes.
        /// </summary>
        private void OnTimer()
        {
            m_moduleUps.Clear();
            var walk = m_modules.First;
            while (walk != null)
            {
                bool before = walk.Value.HasNew();

                walk.Value.DoCheck();

                bool now = walk.Value.HasNew();
                if (before != now)
                    m_moduleUps.Add(walk.Key);

                walk = walk.Next;
            }

            if (m_moduleUps.Count > 0)
                onHighLight.Fire(m_moduleUps);
        }

        /// <summary>
        /// Check runs only through DoCheck and only while dirty. m_dirty starts true, so the first
        /// DoCheck always evaluates, and m_hasNew keeps the last result between checks.
        /// </summary>
        internal abstract class IHighLight
        {
            protected abstract bool Check();

            public void SetDirty()
            {
                m_dirty = true;
            }

            public void DoCheck()
            {
                if (m_dirty)
                {
                    // Dirty is cleared before Check runs, so a SetDirty raised during Check causes
                    // another evaluation on the next tick.
                    m_dirty = false;
                    m_hasNew = Check();
                }
            }

            public bool HasNew()
            {
                return m_hasNew;
            }

            private bool m_dirty = true;
            private bool m_hasNew = false;
        }

        class _TaskAward : IHighLight
        {
            protected override bool Check()
            {
                return TaskModule.Inst().HasAward();
            }
        }

        class _TaskNew : IHighLight
        {
            protected override bool Check()
            {
                return TaskModule.Inst().HasNew();
            }
        }

        public bool HasTip(params int[] tipM)
        {
            return false;
        }

        /// <summary>
        /// Each case reads live data instead of the cached checkers, and unknown tip values return
        /// false.
        /// </summary>
        public bool GetTip(int myTip)
        {
            switch (myTip)
            {
                case MyTip.DailySign:
                    PlayerNotify.ContinueSign cs = PlayerModule.Inst().continueSign;
                    if (cs.awards != null && cs.awards.Count > 0)
                    {
                        return true;
                    }
                    break;
                case MyTip.Activity7Day:
                    // True only when the seven-day login Date has the highest day of all
                    // activities and holds an entry in award status.
                    int day = ActivityModule.Inst().GetToday();
                    ActivityModule.Date date = ActivityModule.Inst().Find(ActivityModule.Inst().dates, ActivityModule.NewLogin7);
                    if (date != null && date.entries.Count > 0)
                    {
                        for (int i = 0; i < date.entries.Count; i++)
                        {
                            if (date.day == day && date.entries[i].status == ProtoStatus.award)
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case MyTip.DoubleBuff:
                    // True while the VipExp special count is below the count of the special config
                    // with id 1.
                    var itemCfgT = tab.special.Inst().Find(it => it.id == 1);
                    return PlayerModule.Inst().GetSpecicalCount(cfg.special.Type.VipExp) < itemCfgT.count;

                case MyTip.TaskOfDailyAndAchieve:
                    {
                        List<ProtoTask> dailys = TaskModule.Inst().dailys;
                        for (int i = 0; i < dailys.Count; i++)
                        {
                            if (dailys[i].status == ProtoStatus.award)
                                return true;
                        }
                        // For each achievement record, the doing index selects the current level,
                        // and records whose index is past their last level are skipped. A level
                        // whose progress current has reached max counts as claimable.
                        var records = tab.achieve.Inst().RecordList;
                        for (int i = 0; i < records.Count; i++)
                        {
                            int doing = AchieveModule.Inst().FindDoing(records[i].id);
                            if (doing < records[i].lvs.Count)
                            {
                                var tv = AchieveModule.Inst().groups.Find(it => it.type == records[i].lvs[doing].conds[0].type);
                                var progress = LSharpScript.AchieveItemPanel.DoingProgress(records[i].lvs[doing], AchieveModule.Inst().groups);
                                if (progress.max <= progress.current)
                                    return true;
                            }
                        }
                        break;
                    }
            }
            return false;
        }
    }
}
