/*
 * Holds per-activity task state as Date objects. Each Date is keyed by activity type, which is
 * stored in id, and carries a day number and a list of ProtoTask entries. DateSync rebuilds the
 * whole list and calls OnDateSync on the registered listeners. DateUpdate merges into existing
 * Dates or appends new ones. Inside a Date, every task id in the info's done list is forced to
 * done status, and a bare done entry is appended when the id is missing. GetToday and the Find
 * helpers give read access.
 */
using garderel.cfg;
using garderel.pps;
using System.Collections.Generic;
using Util;

namespace garderel
{
    class ActivityModule : HSingleton<ActivityModule>, IModule
    {
        /// <summary>
        /// Activity type used to look up the seven-day login Date, as in HighLightModule's
        /// Activity7Day tip.
        /// </summary>
        public const int NewLogin7 = 1;

        #region IModule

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

        #endregion

        internal interface IListener
        {
            void OnDateSync();
            void OnDateUpdate(Date value);
        }

        public class Date
        {
            public int id;
            public int day;
            public List<ProtoTask> entries = new List<ProtoTask>();

            #region Init
            public Date(int type, int day, ProtoTaskInfo info)
            {
                this.id = type;
                this.day = day;
                // entries takes the info.norm list itself, so DoneGroups marks and appends into
                // that same list.
                this.entries = info.norm;
                DoneGroups(entries, info.done);
            }

            /// <summary>
            /// An id with no matching task is added as a new ProtoTask with only mId and status
            /// set.
            /// </summary>
            void DoneGroups(List<ProtoTask> norms, IList<int> dones)
            {
                for (int i = 0; i < dones.Count; i++)
                {
                    int mId = dones[i];
                    ProtoTask entry = norms.Find(it => it.mId == mId);
                    if (entry != null)
                    {
                        entry.status = ProtoStatus.done;
                    }
                    else
                    {
                        norms.Add(new ProtoTask
                        {
                            mId = mId,
                            status = ProtoStatus.done,
                        });
                    }
                }
            }
            #endregion

            #region Update
            /// <summary>
            /// Tasks are matched by mId. The inner loop does not break, so with duplicate ids the
            /// last match wins. Matched entries get status and clue copied, and unmatched norms are
            /// appended. The done list is applied after the merge, so done overrides any status
            /// that came in with a norm.
            /// </summary>
            public void Update(int type, int day, ProtoTaskInfo info)
            {
                this.id = type;
                this.day = day;
                for (int i = 0; i < info.norm.Count; i++)
                {
                    ProtoTask norm = info.norm[i];
                    ProtoTask entry = null;
                    for (int n=0;n< entries.Count;n++)
                    {
                        if (entries[n].mId==norm.mId)
                        {
                            entry = entries[n];
                        }
                    }
                    if (entry == null)
                        entries.Add(norm);
                    else
                    {
                        entry.status = norm.status;
                        entry.clue = norm.clue;
                    }
                }
                DoneGroups(entries, info.done);
            }
            #endregion

            /// <summary>
            /// Returns true as soon as any entry is in award status, and false for an empty list.
            /// </summary>
            public virtual bool HasAward()
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    if (entries[i].status == ProtoStatus.award)
                        return true;
                }
                return false;
            }
        }

        public IList<Date> dates = new List<Date>();
        
        public TListener<IListener> activityNo = new TListener<IListener>();

        public void DateSync(IList<pps.ActivityNotify.Norm> dateNows)
        {
            // Clearing first drops Dates from earlier syncs instead of merging with them.
            this.dates.Clear();
            for(int i=0;i< dateNows.Count;i++)
            { 
                this.dates.Add(new Date(dateNows[i].type, dateNows[i].day, dateNows[i].info));
            }
            activityNo.Foreach(it=> {
                it.OnDateSync();
            });
        }

        public void DateUpdate(IList<pps.ActivityNotify.Norm> dateUps)
        {
            // Once a new Date has been appended, dirty suppresses per-Date OnDateUpdate calls,
            // because the closing OnDateSync covers everything. Updates processed before the first
            // new Date still get their own notifications.
            bool dirty = false;
            Date date;
            for (int i = 0; i < dateUps.Count; i++)
            {
                pps.ActivityNotify.Norm normal = dateUps[i];
                date = Find(dates, normal.type);
                if (date == null)
                {
                    dirty = true;
                    dates.Add(date = new Date(normal.type, normal.day, normal.info));
                }
                else
                {
                    date.Update(normal.type, normal.day, normal.info);
                    if (!dirty)
                    {
                        activityNo.Foreach(it=> {
                            it.OnDateUpdate(date);
                        });
                    }
                }
            }
            if (dirty)
            {
                activityNo.Foreach(it=> {
                    it.OnDateSync();
                });
            }
        }

        public Date FindDate(int id)
        {
            return Find(this.dates, id);
        }

        /// <summary>
        /// Linear search by id; returns the first match, or null.
        /// </summary>
        public Date Find(IList<Date> dates, int mId)
        {
            for (int i = 0; i < dates.Count; i++)
            {
                if (dates[i].id == mId)
                    return dates[i];
            }
            return null;
        }

        /// <summary>
        /// Same search over config activity entries, matching on tId.
        /// </summary>
        public cfg.activity._entry Find(IList<activity._entry> entries, int mId)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].tId == mId)
                    return entries[i];
            }
            return null;
        }

        /// <summary>
        /// Largest day across all Dates, or -1 when there are none; for example, days 2, 5 and 3
        /// give 5.
        /// </summary>
        public int GetToday()
        {
            int max = -1;
            for (int i = 0; i < dates.Count; i++)
            {
                if (max < dates[i].day)
                    max = dates[i].day;
            }
            return max;
        }
    }
}
