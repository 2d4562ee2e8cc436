/*
 * Shows one achievement with up to three levels: the current level's name, description and capped
 * progress count, the reward count, a row of one to three stars matching the level count, and a
 * claim button or a finished mark chosen by status. SetValue takes an AchieveEntry built by the
 * caller and derives everything from it. The claim button logs an event with the achievement id
 * and level index, then sends an AchieveFinishRequest for the stored entry. Initialization loads
 * the widgets before it initializes the nested drop container, because __DoInit uses the drop
 * field.
 */
using garderel.cfg;
using garderel.tab;
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    public class AchieveTaskItemPanel : ILSharpScript
    {
        public Button state_award;
        public Image state_finish;
        public Text name;
        public Image star1;
        public Image star1_0_star;
        public Image star2;
        public Image star2_0_star;
        public Image star2_1_star;
        public Image star3;
        public Image star3_0_star;
        public Image star3_1_star;
        public Image star3_2_star;
        public Text des;
        public Text count;
        public LSharpListContainer drop;
        public Image drop_quality;
        public Image drop_icon;
        public Text drop_count;
        /// <summary>
        /// Data passed to SetValue: the achievement config, the index of the current level within
        /// entry.lvs, that level's progress range, and the achievement's status.
        /// </summary>
        public class AchieveEntry
        {
            public cfg.achieve entry;
            public int idx;
            public RangeValue progress;
            public ProtoStatus status;
        }

        /// <summary>
        /// Entry from the last SetValue call; the claim button reads its id and idx.
        /// </summary>
        AchieveEntry m_value;

        void __LoadComponet(Transform transform)
        {
            name = transform.Find("@name").GetComponent<Text>();
            star1 = transform.Find("@star1").GetComponent<Image>();
            star1_0_star = transform.Find("@star1/0/@star").GetComponent<Image>();
            star2 = transform.Find("@star2").GetComponent<Image>();
            star2_0_star = transform.Find("@star2/0/@star").GetComponent<Image>();
            star2_1_star = transform.Find("@star2/1/@star").GetComponent<Image>();
            star3 = transform.Find("@star3").GetComponent<Image>();
            star3_0_star = transform.Find("@star3/0/@star").GetComponent<Image>();
            star3_1_star = transform.Find("@star3/1/@star").GetComponent<Image>();
            star3_2_star = transform.Find("@star3/2/@star").GetComponent<Image>();
            des = transform.Find("@des").GetComponent<Text>();
            count = transform.Find("@count").GetComponent<Text>();
            state_award = transform.Find("state/@award").GetComponent<Button>();
            state_finish = transform.Find("state/@finish").GetComponent<Image>();
            drop = transform.Find("@drop").GetComponent<LSharpListContainer>();
            drop_quality = transform.Find("@drop/@quality").GetComponent<Image>();
            drop_icon = transform.Find("@drop/@icon").GetComponent<Image>();
            drop_count = transform.Find("@drop/@count").GetComponent<Text>();
        }

        void __DoInit()
        {
            // Forwards this lifecycle call to the nested drop list container so that it follows
            // this panel.
            drop.OnInitialize();
        }

        void __DoUninit()
        {
            drop.OnUnInitialize();
        }

        void __DoShow()
        {
            drop.OnShow();
        }

        void __DoHide()
        {
            drop.OnHide();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);

            // Must run after __LoadComponet, because it calls into the drop field that the lookup
            // assigns.
            __DoInit();
            base.OnInitialize(api);
            state_award.onClick.AddListener(() =>
            {
                // Logs the claim through TDGAWrapper with the achievement id and the current level
                // index, then sends the request.
                TDGAWrapper.OnEventProto(typeof(AchieveFinishRequest), null, new TDGAKV("id", m_value.entry.id),
                    new TDGAKV("lv", m_value.idx));
                Singleton<HomeSceneManager>.Inst().CombatSync(new AchieveFinishRequest() { id = m_value.entry.id });
            });
        }

        public override void OnShow()
        {
            base.OnShow();
            __DoShow();
        }

        public void SetValue(AchieveEntry value)
        {
            m_value = value;
            // idx can run past the last level, and the level shown is then the last one. Example:
            // with 3 levels and idx 3, lvs[2] is shown.
            var pastLast = value.idx >= value.entry.lvs.Count;
            var lv = value.entry.lvs[pastLast ? value.entry.lvs.Count - 1 : value.idx];
            name.text = lv.name;
            des.text = lv.des;
            var count_max = value.progress.max == 0 ? 1 : value.progress.max; //预防除0
            // The displayed current value is capped at the max, so 7 of 5 shows "(5/5)"; a max of
            // 0 is shown as 1.
            count.text = "(" + (value.progress.current > count_max ? count_max : value.progress.current) + "/" +
                         count_max + ")";
            // The reward count is written only when the item table knows the drop id.
            if (CSingleton<tab.item>.Inst().Find(lv.drop.id) != null)
            {
                drop_count.text = lv.drop.count.ToString();
            }

            // Only the star group whose size equals the level count is visible; any other count
            // shows no group.
            UnityHelper.ShowHide(star1, value.entry.lvs.Count == 1, false);
            UnityHelper.ShowHide(star2, value.entry.lvs.Count == 2, false);
            UnityHelper.ShowHide(star3, value.entry.lvs.Count == 3, false);
            // Star k (counting from 0) is filled when idx is greater than k, or when idx equals k
            // and the status is Finished. Example with three levels: idx 1 with status Complete
            // fills only the first star, while idx 1 with status Finished fills the first two.
            switch (value.entry.lvs.Count)
            {
                case 1:
                    UnityHelper.ShowHide(star1_0_star, value.status == ProtoStatus.Finished, false);
                    break;
                case 2:
                    UnityHelper.ShowHide(star2_0_star, value.idx > 0, false);
                    UnityHelper.ShowHide(star2_1_star, value.idx == 1 && value.status == ProtoStatus.Finished, false);
                    break;
                case 3:
                    UnityHelper.ShowHide(star3_0_star, value.idx > 0, false);
                    UnityHelper.ShowHide(star3_1_star, value.idx > 1 || (value.idx == 1 && value.status == ProtoStatus.Finished), false);
                    UnityHelper.ShowHide(star3_2_star, value.idx == 2 && value.status == ProtoStatus.Finished, false);
                    break;
            }

            // The claim button appears only for Complete and the finished mark only for Finished;
            // any other status shows neither.
            UnityHelper.ShowHide(state_award, value.status == ProtoStatus.Complete, false);
            UnityHelper.ShowHide(state_finish, value.status == ProtoStatus.Finished, false);
        }
    }
}
