/*
 * Keeps a client-side copy of achievement state: groups of tracked values, each with an any value
 * and per-id progress entries, plus a list of doing entries. Sync replaces both lists and fires
 * onSync. Update merges partial updates: known entries raise per-item events, and if any new group
 * or doing was appended, onSync fires once at the end. FindDoing and FindAbility read the merged
 * state and return 0 when nothing matches.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using System;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace garderel
{
    class AchieveModule : HSingleton<AchieveModule>, IModule
    {
        public void OnLogin()
        {
        }

        public void OnLogout()
        {
        }

        public void OnMainEnter()
        {
        }

        public void OnMainExit()
        {
        }


        /// <summary>
        /// Sync assigns these lists by reference, so the caller's list becomes the module's list
        /// and later Update calls change it in place.
        /// </summary>
        public List<AchieveNotify.Group> groups = new List<AchieveNotify.Group>();
        public List<AchieveNotify.Doing> doings = new List<AchieveNotify.Doing>();

        public ParamActions onSync = new ParamActions();
        public Param1Actions<AchieveNotify.Group> onTValueUpdate = new Param1Actions<AchieveNotify.Group>();
        public Param1Actions<AchieveNotify.Doing> onDoingUpdate = new Param1Actions<AchieveNotify.Doing>();

        public void Sync(List<AchieveNotify.Group> groups, List<AchieveNotify.Doing> doings)
        {
            this.groups = groups;
            this.doings = doings;
            onSync.Fire();
        }

        /// <summary>
        /// Groups are matched by type and progress entries by mId. A matching progress entry only
        /// has its value copied; an unmatched one is appended. An unknown group is appended without
        /// onTValueUpdate, and the dirty flag replaces that with a single onSync after all updates.
        /// </summary>
        public void Update(List<AchieveNotify.Group> tvUps, List<AchieveNotify.Doing> doUps)
        {
            bool dirty = false;
            for (int i = 0; i < tvUps.Count; i++)
            {
                AchieveNotify.Group tvUp = tvUps[i];
                AchieveNotify.Group tv = groups.Find(it => it.type == tvUp.type);
                if (tv != null)
                {
                    tv.any = tvUp.any;
                    for (int p = 0; p < tvUp.progs.Count; p++)
                    {
                        AchieveNotify.Progress nowP = tvUp.progs[p];
                        AchieveNotify.Progress op = tv.progs.Find(it => it.mId == nowP.mId);
                        if (op != null)
                            op.value = nowP.value;
                        else
                            tv.progs.Add(nowP);
                    }
                    // Fires once per matched group, after all of that group's progress entries are
                    // merged.
                    onTValueUpdate.Fire(tv);
                }
                else
                {
                    dirty = true;
                    groups.Add(tvUp);
                }
            }
            for (int i = 0; i < doUps.Count; i++)
            {
                AchieveNotify.Doing up = doUps[i];
                // A known doing is replaced whole by the incoming object, and that new object is
                // what listeners receive.
                int idx = doings.FindIndex(it => it.id == up.id);
                if (idx >= 0)
                    onDoingUpdate.Fire(doings[idx] = up);
                else
                {
                    dirty = true;
                    doings.Add(doUps[i]);
                }
            }
            if (dirty)
                onSync.Fire();
        }

        /// <summary>
        /// Returns 0 when no doing has this id, so callers cannot tell an absent doing from one
        /// whose idx is 0.
        /// </summary>
        public int FindDoing(int mId)
        {
            AchieveNotify.Doing doing = doings.Find(it => it.id == mId);
            return doing == null ? 0 : doing.idx;
        }

        /// <summary>
        /// A positive id reads one progress value and any other id reads the group's any. For
        /// example, FindAbility(3, 0) returns group 3's any, and FindAbility(3, 7) returns progress
        /// 7's value, or 0 when it is missing.
        /// </summary>
        public int FindAbility(int type, int id)
        {
            AchieveNotify.Group tv = groups.Find(it => it.type == type);
            if (tv != null)
            {
                if (id > 0)
                {
                    AchieveNotify.Progress prog = tv.progs.Find(it => it.mId == id);
                    return prog == null ? 0 : prog.value;
                }
                return tv.any;
            }
            return 0;
        }
    }
}
