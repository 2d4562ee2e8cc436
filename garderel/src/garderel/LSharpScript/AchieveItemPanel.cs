/*
 * Shows one achievement task as a row: its description, a progress bar, the reward amount with a
 * coin or money icon, and either a claim button or an in-progress button. SetValue stores the task
 * and derives its progress through DoingProgress, which reads the player's per-type progress
 * groups from AchieveModule by way of FindAbility. The claim button sends an AchieveFinishRequest
 * for the stored task, so SetValue must have run before that button can be clicked. The
 * in-progress button only shows a "condition not met" message.
 */
using System.Collections.Generic;
using garderel.pps;
using garderel.cfg;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    public class AchieveItemPanel : ILSharpScript
    {
        public Text Text;
        public Text progress_Text;
        public Image progress_fill;
        public GuiBar progress;
        public Button right_award;
        public Button right_doing;
        public Image right_drop_coin;
        public Image right_drop_money;
        public Text right_Text;
        /// <summary>
        /// Task from the last SetValue call; the claim button's click handler reads the achievement
        /// id from it.
        /// </summary>
        achieveTask m_task;
        /// <summary>
        /// Each widget is found by its path under the panel root, so every listed path must exist
        /// in the prefab; otherwise GetComponent is called on a null Transform and throws.
        /// </summary>
        void __LoadComponet(Transform transform)
        {
            Text = transform.Find("@Text").GetComponent<Text>();
            progress = transform.Find("@progress").GetComponent<GuiBar>();
            progress_fill = transform.Find("@progress/@fill").GetComponent<Image>();
            progress_Text = transform.Find("@progress/@Text").GetComponent<Text>();
            right_award = transform.Find("right/@award").GetComponent<Button>();
            right_doing = transform.Find("right/@doing").GetComponent<Button>();
            right_drop_coin = transform.Find("right/@drop_coin").GetComponent<Image>();
            right_drop_money = transform.Find("right/@drop_money").GetComponent<Image>();
            right_Text = transform.Find("right/@Text").GetComponent<Text>();
        }

        void __DoInit()
        {
            
        }

        void __DoUninit()
        {
            
        }

        void __DoShow()
        {
            
        }

        void __DoHide()
        {
            
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            base.OnInitialize(api);
            
			// Widgets are looked up before the listeners below are attached, because those
			// listeners use right_award and right_doing.
			__LoadComponet(api.transform);
			
            right_award.onClick.AddListener(() =>
            {
                Singleton<HomeSceneManager>.Inst().CombatSync(new AchieveFinishRequest()
                {
                    id = m_task.achieve.id
                });
            });
            right_doing.onClick.AddListener(() =>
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

        void SetValue(achieveTask achieveTask)
        {
            m_task = achieveTask;
            // current is the player's value and max is the target; levels with several conditions
            // give only 0/1 or 1/1.
            var progressRange = DoingProgress(achieveTask._Lv, HSingleton<AchieveModule>.Inst().groups);
            Text.text = achieveTask._Lv.des;
            progress.value = progressRange.current * 1.0f / progressRange.max;
            progress_Text.text = progressRange.ToStyle1();
            right_Text.text = CodeStr.StrValue(ClientErrorCode.Manage_AddCoinShow, achieveTask._Lv.drop.count);
            // The coin or money icon is chosen by the reward item id; an id that matches neither
            // hides both icons.
            UnityHelper.ShowHide(right_drop_coin,achieveTask._Lv.drop.id==CC.ItemCoin1,false);
            UnityHelper.ShowHide(right_drop_money,achieveTask._Lv.drop.id==CC.ItemMoney2,false);
            // Exactly one of the two buttons is visible: claim once current reaches max,
            // in-progress otherwise. For example, 5/5 shows claim and 4/5 shows in-progress.
            UnityHelper.ShowHide(right_award, progressRange.max <= progressRange.current, false);
            UnityHelper.ShowHide(right_doing, progressRange.max > progressRange.current, false);
        }

        #region 静态工具
        /// <summary>
        /// 分析成就任务的进度
        /// </summary>
        /// <param name="lv"> 弹框冲等级数据 </param>
        /// <param name="typeValues"> 玩家数据 </param>
        public static RangeValue DoingProgress(cfg.achieve._lv lv, List<AchieveNotify.Group> typeValues)
        {
            // A single condition reports real progress: a target of 10 with the player at 4 gives
            // 4/10.
            if (lv.conds.Length == 1)
            {
                var finishValue = lv.conds[0];
                return new RangeValue(FindAbility(finishValue.type, finishValue.id, typeValues), finishValue.value);
            }
            else
            {
                // With several conditions, progress is all-or-nothing: 1/1 only if every
                // condition's value is reached, otherwise 0/1 after stopping at the first unmet
                // condition. An empty condition list also ends up here and counts as met, giving
                // 1/1.
                var allMet = true;
                for (int i = 0; i < lv.conds.Length; i++)
                {
                    var finishValue = lv.conds[i];
                    var ability = FindAbility(finishValue.type, finishValue.id, typeValues);
                    if (ability >= finishValue.value) continue;
                    allMet = false;
                    break;
                }

                return new RangeValue(allMet ? 1 : 0, 1);
            }
        }

        /// <summary>
        /// 查找指定能力值
        /// </summary>
        /// <param name="id"> 能力id </param>
        /// <param name="typeValues"> 玩家的能力值列表 </param>
        public static int FindAbility(int type, int id, List<AchieveNotify.Group> typeValues)
        {
            // Takes the first group whose type matches.
            var group = typeValues.Find(it => it.type == type);
            // A positive id selects the entry with that mId inside the group and returns 0 when no
            // such entry exists; an id of 0 or below falls through to the group's any value.
            // Example: type 3 with id 5 returns the value of entry 5, while type 3 with id 0
            // returns group.any.
            if (group != null && id > 0)
            {
                var prog = group.progs.Find(it => it.mId == id);
                return prog == null ? 0 : prog.value;
            }
            // No group for the type means no progress, so the result is 0.
            return group == null ? 0 : group.any;
        }

        #endregion
    }
}
