/*
 * Runs a visiting NPC through a loop. Enter walks the entry route, and Idle waits for the
 * configured time while showing a click hint. Leave walks the exit route, then Reset hides the
 * model and the scene summons the next NPC. Clicking during Idle opens the NPC frame for this item
 * id.
 */
using garderel;
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using UnityEngine;
using Util;

namespace garderel
{
    public class NpcObj : IDynamicObj
    {
        public struct State
        {
            /// <summary>
            /// Reset equals the default state 0, so a first ChangeState(Reset) does not run
            /// OnEnter.
            /// </summary>
            public const int Reset = 0;
            public const int Enter = 1;
            public const int Idle = 2;
            public const int Leave = 3;
        }

        private static PathCaches m_pathCaches = new PathCaches();

        private State m_state;
        public Transform m_clickShow;
        protected override void OnInitGo(GameObject obj)
        {
            base.OnInitGo(obj);
            // The whole model serves as the tip object that Reset and HideObj hide.
            tipGo = obj;
            m_clickShow = obj.transform.Find("@clickShow");
        }
        public GameObject tipGo;
        protected override void OnEnter(int state)
        {
            switch (state)
            {
                case State.Reset:
                    UnityHelper.Hide(tipGo.transform);
                    break;
                case State.Idle:    //闲置状态时候出现与NPC的对话框
                    skeleton.state.SetAnimation(0, "idle", true);
                    UnityHelper.Show(m_clickShow, true);
                    break;
                case State.Enter:
                    UnityHelper.Hide(m_clickShow, true);
                    UnityHelper.Show(tipGo.transform);
                    BindAlong(HomeSceneManager.Inst().npcEnterAlongs);
                    break;
                case State.Leave:
                    UnityHelper.Hide(m_clickShow, true);
                    BindAlong(HomeSceneManager.Inst().npcLeaveAlongs);
                    break;
            }
        }

        protected override void OnLeave(int state) { }

        public override void OnDisplayUpdate(long timeMs, int deltaMs)
        {
            base.OnDisplayUpdate(timeMs, deltaMs);
            switch (state)
            {
                case State.Enter:
                    if (GoAlongArrive(deltaMs * speed * 0.001f))
                    {
                        ChangeState(State.Idle);
                    }
                    break;
                case State.Idle:
                    // npcShowTime is in seconds; for example, 10 keeps the NPC idle for 10000 ms.
                    if(timeMs - timeMsEnter > Global.cconf.npcShowTime * 1000) ChangeState(State.Leave); 
                    break;
                case State.Leave:
                    if (GoAlongArrive(deltaMs * speed * 0.001f))
                    {
                        // Reset hides this NPC before the next one is summoned.
                        ChangeState(State.Reset);
                        HomeSceneManager.Inst().SummonNextNpc(false);
                    }
                    break;
            }
        }

        public override void OnClick()
        {
            if (state == State.Idle)
            {
                T.AsUI<NpcConterFrame>().OnDisplay(mId);
            }
        }

        public void HideObj()
        {
            UnityHelper.Hide(tipGo.transform);
        }
    }
}
