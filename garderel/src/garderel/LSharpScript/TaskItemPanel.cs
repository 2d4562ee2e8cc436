/*
 * Drives one daily task row. SetValue stores the server task and its config entry, then sets the
 * text, progress bar and reward label, and chooses which drop icon and action button are shown.
 * The claim button sends a finish request for the stored task id, while the in-progress button
 * only pops a message, so SetValue must run before the claim button is pressed.
 */
using DeJson;
using garderel.pps;
using Util;
using UnityEngine;
using garderel.tab;
using UnityEngine.UI;
using UnityEngine.Events;

namespace garderel.LSharpScript
{
    public class TaskItemPanel : ILSharpScript
    {
        public Text Text;
        public GuiBar progress;
        public Image progress_fill;
        public Text progress_Text;
        public Button right_award;
        public Button right_doing;
        public Image right_drop_coin;
        public Image right_drop_money;
        public Text right_Text;
        /// <summary>
        /// Task last passed to SetValue; the claim listener reads its id, so it is null until
        /// SetValue has run.
        /// </summary>
        ProtoTask m_task;
        cfg.task m_taskCfg;

        private void __LoadComponet(Transform transform)
        {
            this.Text = transform.Find("@Text").GetComponent<Text>();
            this.progress = transform.Find("@progress").GetComponent<GuiBar>();
            this.progress_fill = transform.Find("@progress/@fill").GetComponent<Image>();
            this.progress_Text = transform.Find("@progress/@Text").GetComponent<Text>();
            this.right_award = transform.Find("right/@award").GetComponent<Button>();
            this.right_doing = transform.Find("right/@doing").GetComponent<Button>();
            this.right_drop_coin = transform.Find("right/@drop_coin").GetComponent<Image>();
            this.right_drop_money = transform.Find("right/@drop_money").GetComponent<Image>();
            this.right_Text = transform.Find("right/@Text").GetComponent<Text>();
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

        /// <summary>
        /// Base initialization runs first here, then the widget lookup. The listeners are added
        /// once per initialization and read m_task when clicked, not when registered.
        /// </summary>
        public override void OnInitialize(BehaviorWrapper api)
        {
            base.OnInitialize(api);
            this.__LoadComponet(api.transform);
            right_award.onClick.AddListener(delegate
            {
                Singleton<HomeSceneManager>.Inst().CombatSync(new TaskFinishRequest() { id = m_task.mId });
            });
            right_doing.onClick.AddListener(delegate
            {
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CondNotEnough), 0f);
            });
        }

        public override void OnUnInitialize()
        {
            base.OnUnInitialize();
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        /// <summary>
        /// Task 1 is judged by its progress against the config target, and every other task by the
        /// status the server sent. For example, with r.current 3 against a target of 5, task 1
        /// shows the in-progress button; at 5 it shows the claim button.
        /// </summary>
        void SetValue(ProtoTask task)
        {
            m_task = task;
            m_taskCfg = CSingleton<tab.task>.Inst().Find(task.mId);
            RangeValue r = new RangeValue(task.clue, m_taskCfg.cond.value);

            // Drop id 1 shows the coin icon, 2 shows the money icon, and any other id hides both.
            UnityHelper.ShowHide(right_drop_coin, m_taskCfg.drop.id == CC.ItemCoin1);
            UnityHelper.ShowHide(right_drop_money, m_taskCfg.drop.id == CC.ItemMoney2);
            UnityHelper.ShowHide(right_award, m_task.mId == 1 ? r.current >= m_taskCfg.cond.value : m_task.status == ProtoStatus.READYGET);
            UnityHelper.ShowHide(right_doing, m_task.mId == 1 ? r.current < m_taskCfg.cond.value : m_task.status == ProtoStatus.UN_DONE);

            Text.text = m_taskCfg.des;
            // Fill fraction; for example, r.current 3 of r.max 5 gives 0.6.
            progress.value = r.current * 1f / r.max;
            progress_Text.text = r.ToStyle1();
            right_Text.text = CodeStr.StrValue(ClientErrorCode.Manage_AddCoinShow, m_taskCfg.drop.count.ToString());
        }
    }
}
