/*
 * Drives one list entry for a decoration item. SetValue fills the name, cost and icon from the
 * given EquipType and shows at most one of four buttons, chosen by the state EstateModule reports
 * for that EquipType. OnInitialize must run first because it resolves the child widgets by path
 * and wires the clicks. The locked button shows the Manage_Tip1 message, and a click anywhere on
 * the entry passes the EquipType stored by the last SetValue call to DecorateDetailFrame's
 * Display. The lifecycle overrides call empty hook methods before the base class.
 */
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class DecorateEquipItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text name;
        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Button buy;
        public UnityEngine.UI.Text buy_Text;
        public UnityEngine.UI.Button use;
        public UnityEngine.UI.Button get;
        public UnityEngine.UI.Button noHave;

        private EquipState m_state;
        private EquipType m_equipType;

        /// <summary>
        /// Each lookup uses a fixed child path under the entry's transform. If a child is renamed
        /// in the prefab, Find returns null and the GetComponent call on it throws.
        /// </summary>
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            name = transform.Find("@name").GetComponent<UnityEngine.UI.Text>();
            icon = transform.Find("@icon").GetComponent<UnityEngine.UI.Image>();
            buy = transform.Find("@buy").GetComponent<UnityEngine.UI.Button>();
            buy_Text = transform.Find("@buy/@Text").GetComponent<UnityEngine.UI.Text>();
            use = transform.Find("@use").GetComponent<UnityEngine.UI.Button>();
            get = transform.Find("@get").GetComponent<UnityEngine.UI.Button>();
            noHave = transform.Find("@noHave").GetComponent<UnityEngine.UI.Button>();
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
            // Widgets must be resolved before the listeners below touch noHave and the entry's
            // Button.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);



            //用不了
            noHave.onClick.AddListener(() =>
            {
                HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_Tip1), 0);
            });

            // The lambda reads m_equipType when the click happens, so it always uses whatever
            // SetValue stored most recently.
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
                T.AsUI<DecorateDetailFrame>().Display(m_equipType);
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

        public void SetValue(EquipType equipType)
        {
            m_equipType = equipType;
            this.name.text = equipType.lv.name;
            this.buy_Text.text = equipType.lv.cost.ToString();
            this.icon.sprite = Singleton<SpritesManager>.Inst().Find(equipType.lv.icon);
            // The state is fetched on every SetValue call, so an entry reused for another
            // EquipType shows that type's current state.
            m_state = HSingleton<EstateModule>.Inst().GetEquipState(equipType);
            // The four checks compare against different states, so at most one button is visible;
            // a state outside these four hides all of them.
            UnityHelper.ShowHide(noHave, m_state == EquipState.islock);
            UnityHelper.ShowHide(buy, m_state == EquipState.buy);
            UnityHelper.ShowHide(get, m_state == EquipState.get);
            UnityHelper.ShowHide(use, m_state == EquipState.underUse);
        }

    }
}
//end
