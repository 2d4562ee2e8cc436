/*
 * Achievement window with a category list on the left and an entry list on the right. Picking a
 * left item stores its achieve id and rebuilds the right list through OnSync. While the frame is
 * shown, AchieveModule's sync, group-value and doing notifications all trigger the same full
 * rebuild. Display fills the left list from the achieve table and preselects an index.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using pps = garderel.pps;

namespace garderel.LSharpScript
{
    public class AchieveTaskFrame : ILSharpScript
    {
        public Button top_close;
        public Text top_diamond_value;
        public Text top_coin_value;

       
        void __LoadComponet(Transform transform)
        {
            top_close = transform.Find("top/@close").GetComponent<Button>();
            top_diamond_value = transform.Find("top/diamond/@value").GetComponent<Text>();
            top_coin_value = transform.Find("top/coin/@value").GetComponent<Text>();
            left_list = transform.Find("left/@list").GetComponent<LSharpListSuper>();
            right_list = transform.Find("right/@list").GetComponent<LSharpListSuper>();
        }

        void __DoInit()
        {
           left_list.OnInitialize();
           right_list.OnInitialize();
        }

        void __DoUninit()
        {
            left_list.OnUnInitialize();
            right_list.OnUnInitialize();
        }

        void __DoShow()
        {
            left_list.OnShow();
            right_list.OnShow(); 
        }

        void __DoHide()
        {
            left_list.OnHide();
            right_list.OnHide();
        }


        public LSharpListSuper left_list;
        public LSharpListSuper right_list;
        int m_page;

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            // The item template is assigned before __DoInit initializes the lists.
            right_list.listItem = ILSharpWrapper.load(typeof(AchieveTaskItemPanel).Name);

            __DoInit();

            base.OnInitialize(api);
            // Only the first selected index is used. When nothing is selected the handler returns
            // without rebuilding.
            left_list.selectListener.Add(() =>
                {
                    var first = left_list.itemSelected.First;
                    if (first == null) return;

                    m_page = (left_list.values[first.Value] as cfg.achieve).id;
                    OnSync();
                });

            // The frame is hidden by its name here, unlike the other frames, which pass the
            // wrapper object.
            top_close.onClick.AddListener(() => { Singleton<GuiManager>.Inst().HideFrame(api.name); });
        }

        public override void OnUnInitialize()
        {
            __DoUninit();
            base.OnUnInitialize();
        }

        public override void OnShow()
        {
            base.OnShow();
            __DoShow();
            OnTokenSync();

            // Every subscription added here is removed in OnHide. Keep them paired, or a hidden
            // frame keeps receiving callbacks and a second show adds duplicates.
            HSingleton<AchieveModule>.Inst().onSync.Add(OnSync);
            HSingleton<AchieveModule>.Inst().onTValueUpdate.Add(OnTValueUpdate);
            HSingleton<AchieveModule>.Inst().onDoingUpdate.Add(OnDoingUpdate);
        }

        public override void OnHide()
        {
            HSingleton<AchieveModule>.Inst().onSync.Rmv(OnSync);
            HSingleton<AchieveModule>.Inst().onTValueUpdate.Rmv(OnTValueUpdate);
            HSingleton<AchieveModule>.Inst().onDoingUpdate.Rmv(OnDoingUpdate);
            __DoHide();
            base.OnHide();
        }

        /// <summary>
        /// Here page is an index into the achieve RecordList. It selects that row and scrolls the
        /// left list to it.
        /// </summary>
        public void Display(int page)
        {
            var table = CSingleton<tab.achieve>.Inst().RecordList;
            left_list.SetValues(table.ToArray());
            left_list.SelectIndex(page);
            left_list.Goto(page);
        }

        private void OnTokenSync()
        {
          
           
        }

        /// <summary>
        /// Builds one entry per achieve record. FindDoing gives the level index currently in
        /// progress. Status comes from that level's conditions when the index is inside lvs. Once
        /// the index has run past the last level (for example idx 3 with 3 levels), progress is
        /// full at 1/1 and the status is TIMEOUT.
        /// </summary>
        private void OnSync()
        {
            //要排序
            var list = CSingleton<tab.achieve>.Inst().RecordList.ConvertAll(
                it =>
                {
                    int idx = HSingleton<AchieveModule>.Inst().FindDoing(it.id);
                    var progress = default(RangeValue);
                    pps.ProtoStatus status = pps.ProtoStatus.UNAVAILABLE;
                    if (idx < it.lvs.Count)
                    {
                      
                       if (it.lvs[idx].conds.Length == 1)
                        {
                            var cond = it.lvs[idx].conds[0];
                            progress = new RangeValue(HSingleton<AchieveModule>.Inst().FindAbility(cond.type, cond.id), cond.value);
                            status = progress.current < progress.max ? pps.ProtoStatus.UNAVAILABLE : pps.ProtoStatus.FINISHED;
                        }
                        else if ( it.lvs[idx].conds.Length > 1 )
                        {
                            bool finish = true;
                            for (int i = 0, imax = it.lvs[idx].conds.Length; i < imax; ++i)
                            {
                                var cond = it.lvs[idx].conds[i];
                                if (HSingleton<AchieveModule>.Inst().FindAbility(cond.type, cond.id) < cond.value) finish = false;
                            }
                            progress = new RangeValue(finish ? 1 : 0, 1);
                            status = finish ? pps.ProtoStatus.FINISHED : pps.ProtoStatus.UNAVAILABLE;
                        }
                    }
                    else 
                    {
                        progress = new RangeValue(1,1);
                        status = pps.ProtoStatus.TIMEOUT;
                    }            

                  

                    return new AchieveTaskItemPanel.AchieveEntry()
                    {
                        entry = it,
                        idx = idx,
                        progress = progress,
                        status = status,
                    };
                });

            // Orders entries by the numeric value of their status and then by ascending id. For
            // example, two entries with the same status and ids 5 and 2 end up as 2, then 5.
            list.Sort((x, y) =>
            {
                int c = x.status.CompareTo(y.status);
                if (c != 0)
                    return c;
                return x.entry.id.CompareTo(y.entry.id);
            });

            

            // Each sync replaces the whole right list and scrolls it to the chosen achievement.
            right_list.SetValues(list.ToArray());
            right_list.Goto(Math.Max(0, list.FindIndex(it => it.entry.id == m_page)));
        }

        /// <summary>
        /// Both notifications ignore their payload and rebuild everything through OnSync.
        /// </summary>
        void OnTValueUpdate(pps.AchieveNotify.Group typeValue)
        {
            OnSync();
        }

        void OnDoingUpdate(pps.AchieveNotify.Doing doing)
        {
            OnSync();
        }

    }
}
