/*
 * List entry for a menu item. SetValue takes the item's first level for the icon, name and cost,
 * and shows one of four widgets based on the MenuState that EstateModule reports. OnInitialize
 * resolves thirteen widgets by child path and wires two clicks: ClickBtn opens GameDetailFrame
 * with the stored item, and isLock shows the Manage_Tip1 message through ComMsgModule. The click
 * handlers read m_item when clicked, so they follow the most recent SetValue.
 */
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class ManageMenuItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Button ClickBtn;
        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Text name;
        public UnityEngine.UI.Image have;
        public UnityEngine.UI.Image have_Text_get;
        public UnityEngine.UI.Text have_Text_get_name;
        public UnityEngine.UI.Button lvlUp;
        public UnityEngine.UI.Text lvlUp_name;
        public UnityEngine.UI.Button isLock;
        public UnityEngine.UI.Text isLock_Text;
        public UnityEngine.UI.Button buy;
        public UnityEngine.UI.Text buy_cost;
        public UnityEngine.UI.Image buy_cost_image;

        /// <summary>
        /// Set by SetValue and read by the ClickBtn handler, which passes it to GameDetailFrame.
        /// </summary>
        private item m_item;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            ClickBtn = transform.Find("@ClickBtn").GetComponent<UnityEngine.UI.Button>();
            icon = transform.Find("@icon").GetComponent<UnityEngine.UI.Image>();
            name = transform.Find("@name").GetComponent<UnityEngine.UI.Text>();
            have = transform.Find("@have").GetComponent<UnityEngine.UI.Image>();
            have_Text_get = transform.Find("@have/Text/@get").GetComponent<UnityEngine.UI.Image>();
            have_Text_get_name = transform.Find("@have/Text/@get/@name").GetComponent<UnityEngine.UI.Text>();
            lvlUp = transform.Find("@lvlUp").GetComponent<UnityEngine.UI.Button>();
            lvlUp_name = transform.Find("@lvlUp/@name").GetComponent<UnityEngine.UI.Text>();
            isLock = transform.Find("@isLock").GetComponent<UnityEngine.UI.Button>();
            isLock_Text = transform.Find("@isLock/@Text").GetComponent<UnityEngine.UI.Text>();
            buy = transform.Find("@buy").GetComponent<UnityEngine.UI.Button>();
            buy_cost = transform.Find("@buy/@cost").GetComponent<UnityEngine.UI.Text>();
            buy_cost_image = transform.Find("@buy/@cost/@image").GetComponent<UnityEngine.UI.Image>();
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
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);

            ClickBtn.onClick.AddListener(() =>
            {

                // Passes whatever m_item holds at click time to GameDetailFrame's Display.
                T.AsUI<GameDetailFrame>().Display(m_item);
            });

            isLock.onClick.AddListener(() =>
            {
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_Tip1), 0);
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
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }

        public void SetValue(item item)
        {
            m_item = item;
            // The state is recomputed on each call, so an entry reused for another item reflects
            // that item.
            var state = HSingleton<EstateModule>.Inst().GetMenuState(item);
            // Every displayed value comes from levels[0], so the item needs at least one level; an
            // empty levels list throws here.
            icon.sprite = Singleton<SpritesManager>.Inst().Find(item.levels[0].icon);
            this.name.text = item.levels[0].name;
            this.buy_cost.text = item.levels[0].cost.ToString();
            // Each check compares against a different state, so at most one of buy, isLock, have
            // and lvlUp is visible, and any other state hides all four. The get state is the one
            // that shows the have image.
            UnityHelper.ShowHide(buy, state == MenuState.buy);
            UnityHelper.ShowHide(isLock, state == MenuState.isLock);
            UnityHelper.ShowHide(have, state == MenuState.get);
            UnityHelper.ShowHide(lvlUp, state == MenuState.lvlUp);
        }

    }
}
//end
