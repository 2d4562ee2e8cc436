/*
 * Lists restaurant levels, each with a status. On show the frame subscribes to PlayerModule sync
 * and calls Display. Display builds one ExpShow per exp config record and marks it NotLock,
 * Advance or None from the player's total exp and finished levels. It then sorts the entries and
 * hands the array to the list container. OnHide unsubscribes before hiding the container.
 */
using System.Collections.Generic;
using config;
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using Util;

namespace garderel.LSharpScript
{
    public class RestaurantLvlUpFrame : ILSharpScript
    {
        public UnityEngine.UI.Button bg_close;
        public LSharpListContainer center_RestaurantLvlUp;
        

        void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_close   = transform.Find("bg/@close")
            .GetComponent<UnityEngine.UI.Button>();
            center_RestaurantLvlUp   = transform.Find("center/@RestaurantLvlUp")
            .GetComponent<LSharpListContainer>();
            
        }

        void __DoInit()
        {
            center_RestaurantLvlUp.OnInitialize();
        }

        void __DoUninit()
        {
            center_RestaurantLvlUp.OnUnInitialize();
         
        }

        void __DoShow()
        {
            center_RestaurantLvlUp.OnShow();
        }

        void __DoHide()
        {
            center_RestaurantLvlUp.OnHide();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);

            __DoInit();


            base.OnInitialize(api);
            bg_close.onClick.AddListener(()=>
            {
                GuiManager.Inst().HideFrame(api);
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
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(Display);
            Display();
        }

        public override void OnHide()
        {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(Display);
            __DoHide();
            base.OnHide();
        }
        public void Display()
        {
            int totleExp = HSingleton<PlayerModule>.Inst().totalExp;
            List<int> expList = HSingleton<PlayerModule>.Inst().expDones;
            List<ExpShow> expShowList = new List<ExpShow>();
            List<garderel.cfg.exp> expCfgList = CSingleton<garderel.tab.exp>.Inst().RecordList;
            //此处For循环设置Proto状态
            for (int i = 0; i < expCfgList.Count; i++)
            {
                ExpShow expShow = new ExpShow();
                expShow.m_exp = expCfgList[i];
                // Records whose totalExp exceeds the player's total exp get NotLock; reached
                // records get Advance unless their lv appears in expDones, which gives None.
                if (expCfgList[i].totalExp > totleExp)
                {
                    expShow.m_proto = ProtoStatus.NotLock;
                }
                else
                {
                    int doneLv = -1;
                    for (int j = 0; j < expList.Count; j++)
                    {
                        if (expList[j] == expCfgList[i].lv)
                        {
                            doneLv = expList[j];
                            break;
                        }
                    }

                    // For example, with total exp 500, records lv1 at 100, lv2 at 300 and lv3 at
                    // 800, and expDones [1]: lv1 is None, lv2 is Advance and lv3 is NotLock.
                    expShow.m_proto = doneLv < 0 ? ProtoStatus.Advance : ProtoStatus.None;
                }
                
                expShowList.Add(expShow);
            }
            // None entries sort after all others, and each group is ascending by lv; the example
            // above orders as lv2, lv3, lv1.
            expShowList.Sort((x,y)=>x.m_proto==ProtoStatus.None? (y.m_proto==ProtoStatus.None?x.m_exp.lv.CompareTo(y.m_exp.lv):1):(y.m_proto==ProtoStatus.None?-1:x.m_exp.lv.CompareTo(y.m_exp.lv)));
            center_RestaurantLvlUp.SetValues(expShowList.ToArray());
        }


        /// <summary>
        /// Pairs an exp config record with the status Display computed for it; an array of these is
        /// what the list container receives.
        /// </summary>
        public class ExpShow
        {
            public garderel.cfg.exp m_exp;
            public ProtoStatus m_proto;
        }
    }
}
