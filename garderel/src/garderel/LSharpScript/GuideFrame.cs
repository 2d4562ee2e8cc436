/*
 * Shows the current main task as a guide panel and keeps it in step with the task module. OnShow
 * subscribes OnGuideSync to the module's task-sync event and calls it once; OnHide unsubscribes,
 * so the panel refreshes only while it is visible. OnGuideSync finds the task config by the main
 * task id, then fills in the name, progress and drop count and toggles the Get and Jump buttons by
 * status. Jump navigates through the task's link, and Get sends a finish request.
 */
namespace garderel.LSharpScript
{
    using config;
    using garderel.cfg;
    using garderel.pps;
    using garderel.tab;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    public class GuideFrame : ILSharpScript
    {
        public Button bg_close;
        public Text name;
        public Text center_des;
        public Text center_text_progressText;
        public Text bottom_Text;
        public Button Jump;
        public Button Get;
        /// <summary>
        /// Config row for the current main task, set by OnGuideSync. The Jump and Get handlers read
        /// it, so they depend on OnShow having run first.
        /// </summary>
        private cfg.task m_task;

        private void __LoadComponet(Transform transform)
        {
            this.bg_close = transform.Find("bg/@close").GetComponent<Button>();
            this.name = transform.Find("@name").GetComponent<Text>();
            this.center_des = transform.Find("center/@des").GetComponent<Text>();
            this.center_text_progressText = transform.Find("center/text/@progressText").GetComponent<Text>();
            this.bottom_Text = transform.Find("bottom/@Text").GetComponent<Text>();
            this.Jump = transform.Find("@Jump").GetComponent<Button>();
            this.Get = transform.Find("@Get").GetComponent<Button>();
        }

        private void __DoInit()
        {
        }

        private void __DoUninit()
        {
        }

        private void __DoShow()
        {
        }

        private void __DoHide()
        {
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            this.__LoadComponet(api.transform);
            this.__DoInit();
            base.OnInitialize(api);
            this.bg_close.onClick.AddListener(()=> {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
            this.Jump.onClick.AddListener(()=> {
                Singleton<GuiManager>.Inst().HideFrame(api);
                // A link naming NpcConterFrame opens that frame with the task's condition id. Any
                // other link is taken as a frame name and shown directly.
                if (this.m_task.link == typeof(NpcConterFrame).Name)
                {
                    T.AsUI<NpcConterFrame>().OnDisplay(this.m_task.cond.id);
                }
                else
                {
                    Singleton<GuiManager>.Inst().ShowFrame(this.m_task.link, null);
                }
            });
            this.Get.onClick.AddListener(()=> {
                // Sends a finish request with the stored task's id. The panel does not hide or
                // update itself here; it redraws only when the module raises its sync event.
                Singleton<HomeSceneManager>.Inst().CombatSync(new TaskFinishRequest {
                    id = this.m_task.id
                });
            });
        }

        public override void OnUnInitialize()
        {
            this.__DoUninit();
            base.OnUnInitialize();
        }

        public override void OnShow()
        {
            this.__DoShow();
            base.OnShow();
            // Subscribes before the first refresh. OnHide removes the same delegate, so a hidden
            // panel stops reacting to syncs.
            HSingleton<TaskModule>.Inst().onTaskSync.Add(this.OnGuideSync);
            this.OnGuideSync();
        }

        public override void OnHide()
        {
            HSingleton<TaskModule>.Inst().onTaskSync.Rmv(this.OnGuideSync);
            this.__DoHide();
            base.OnHide();
        }

        private void OnGuideSync()
        {
            // The stored task and every field below are rebuilt from the module's main task on
            // each sync.
            this.m_task = CSingleton<tab.task>.Inst().Find(HSingleton<TaskModule>.Inst().main.mId);
            // Passes the main task's clue count and the condition's value to the task-progress
            // message as its two arguments.
            this.center_text_progressText.text = CodeStr.StrValue(ClientErrorCode.Task_Progress, HSingleton<TaskModule>.Inst().main.clue, this.m_task.cond.value);
            this.center_des.text = this.m_task.name;
            this.bottom_Text.text = this.m_task.drop.count.ToString();
            // Get shows only in the finished state and Jump only in the unfinished state; any
            // other status hides both.
            UnityHelper.ShowHide(this.Get, HSingleton<TaskModule>.Inst().main.status == ProtoStatus.PROTO_STATUS_FINISH, false);
            UnityHelper.ShowHide(this.Jump, HSingleton<TaskModule>.Inst().main.status == ProtoStatus.PROTO_STATUS_UNFINISH, false);
        }
    }
}
