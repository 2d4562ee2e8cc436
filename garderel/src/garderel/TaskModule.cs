/*
 * Keeps the task lists the server pushes and computes achievement progress. Sync replaces the
 * daily list, the main task and the continued-sign task all at once. Update merges a partial
 * change into them, and both methods end by firing onTaskSync. DoingProgress turns an achievement
 * level's conditions into a current and target pair, reading current values through FindAbility
 * from the groups the caller passes in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using garderel.pps;
using garderel.tab;
using garderel.cfg;

namespace garderel {
    class TaskModule : HSingleton<TaskModule>, IModule {
        public List<ProtoTask> dailys = new List<ProtoTask>();
        public ProtoTask main;
        public ProtoTask signContinue;

        public ParamActions onTaskSync = new ParamActions();
        public Param1Actions<ProtoTask> onTaskUpdate = new Param1Actions<ProtoTask>();

        public void OnLogin() {
        }

        public void OnLogout() {
        }

        public void OnMainEnter() {
        }

        public void OnMainExit() {

        }

        public void Sync(ProtoTaskInfo dailys, ProtoTask main, ProtoTask signContinue) {
            this.dailys = dailys.norm;
            this.main = main;
            this.signContinue = signContinue;

            HSingleton<TaskModule>.Inst().onTaskSync.Fire();
        }

        /// <summary>
        /// A null argument leaves the current value untouched, so a partial update changes only
        /// what it carries.
        /// </summary>
        public void Update(ProtoTaskInfo dailyUps, ProtoTask main, ProtoTask signContinue) {
            if (main != null) {
                this.main = main;
            }
            if (signContinue != null) {
                this.signContinue = signContinue;
            }
            if (dailyUps != null) {
                // An entry with a known mId is replaced in place and reported through
                // onTaskUpdate; an unknown one is appended without that event.
                foreach (ProtoTask up in dailyUps.norm) {
                    int idx = dailys.FindIndex(info => { return info.mId == up.mId; });
                    if (idx >= 0) {
                        HSingleton<TaskModule>.Inst().onTaskUpdate.Fire(dailys[idx] = up);
                    }
                    else {
                        dailys.Add(up);
                    }
                }

                // Removal runs after the merge, so a task that is both updated and listed as done
                // ends up removed.
                for (int i = 0; i < dailyUps.done.Count; ++i) {
                    int idx = dailys.FindIndex(it => it.mId == dailyUps.done[i]);
                    if (idx >= 0) {
                        dailys.RemoveAt(idx);
                    }
                }
            }

            // Fires even when every argument is null.
            HSingleton<TaskModule>.Inst().onTaskSync.Fire();
        }
        public bool HasAward() {
            return false;
        }

        public bool HasNew() {
            return false;
        }
        /// <summary>
        /// 获得 RealValue 当前值 RealHigh 目标值进度
        /// </summary>
        public RangeValue DoingProgress(cfg.achieve._lv lv, IList<AchieveNotify.Group> typeValues)
        {
            // A single condition reports real progress, such as 7 of 10.
            if (lv.conds.Length == 1) {
                _finish cond = lv.conds[0];
                return new RangeValue(FindAbility(cond.type, cond.id, typeValues), cond.value);
            }
            else {
                // With several conditions the result is 0 or 1 out of 1, and every condition must
                // reach its value. Targets of 10 and 5 against values of 12 and 3 give 0/1. An
                // empty condition list also lands here and gives 1/1.
                bool pass = true;
                for (int i = 0; i < lv.conds.Length; i++) {
                    _finish cond = lv.conds[i];
                    if (FindAbility(cond.type, cond.id, typeValues) < cond.value) {
                        pass = false;
                        break;
                    }
                }
                return new RangeValue(pass ? 1 : 0, 1);
            }
        }

        public int FindAbility(int type, int id, IList<AchieveNotify.Group> typeValues)
        {
            AchieveNotify.Group grp = null;
            // The loop never breaks, so when several groups share a type, the last one wins.
            for (int i = 0; i < typeValues.Count; i++) {
                if (typeValues[i].type == type) {
                    grp = typeValues[i];
                }
            }
            if (grp != null) {
                // A positive id returns that entry's value, or 0 if the entry is absent; an id of
                // 0 or less returns the group's any value.
                if (id > 0) {
                    for (int i = 0; i < grp.progs.Count; ++i) {
                        if (grp.progs[i].mId == id)
                            return grp.progs[i].value;
                    }
                }
                else
                    return grp.any;
            }
            return 0;
        }
    }
}
