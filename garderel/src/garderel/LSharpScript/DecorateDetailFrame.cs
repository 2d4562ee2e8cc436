/*
 * Drives a detail popup for one decoration entry. OnInitialize binds widgets by hierarchy path and
 * wires the close and buy buttons. Display fills the texts and picks which bottom button to show
 * from the estate module's state for that entry. The entry passed to Display is kept so the buy
 * handler and sync redraws can reuse it. While the frame is shown, it listens to the estate
 * module's sync event and redraws on each one.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
	public class DecorateDetailFrame : ILSharpScript
	{
		public UnityEngine.UI.Text top_name;
		public UnityEngine.UI.Text top_des;
		public UnityEngine.UI.Image top_bg_icon;
		public UnityEngine.UI.Button top_close;
		public UnityEngine.UI.Button bottom_decorate_buy;
		public UnityEngine.UI.Text bottom_decorate_buy_cost;
		public UnityEngine.UI.Image bottom_decorate_buy_cost_image;
		public UnityEngine.UI.Button bottom_decorate_underUse;
		public UnityEngine.UI.Text bottom_decorate_underUse_Text;
		public UnityEngine.UI.Button bottom_decorate_get;
		public UnityEngine.UI.Text bottom_decorate_get_Text;
		public UnityEngine.UI.Button bottom_menu_buy;
		public UnityEngine.UI.Text bottom_menu_buy_Text;
		public UnityEngine.UI.Button bottom_menu_use;
		public UnityEngine.UI.Text bottom_menu_use_Text;
		public UnityEngine.RectTransform center_decorate;
		public UnityEngine.RectTransform center_decorate_buy;
		public UnityEngine.RectTransform center_decorate_buy_des;
		public UnityEngine.UI.Text center_decorate_buy_des_Tip1_Text;
		public UnityEngine.UI.Text center_decorate_buy_des_Tip2_ShowText;
		public UnityEngine.UI.Text center_decorate_buy_des_Tip2_Text;
		public UnityEngine.UI.Text center_decorate_buy_des_Tip3_Text;
		
		/// <summary>
		/// Set only by Display; the buy handler and onSync read it, so Display must run before
		/// either fires.
		/// </summary>
		private EquipType m_equipType;
		
		/// <summary>
		/// Each path must exist under the frame root: Find returns null for a missing child, and
		/// the GetComponent call then throws.
		/// </summary>
		void __LoadComponet(Transform transform)
		{
			top_name = transform.Find("top/@name").GetComponent<UnityEngine.UI.Text>();
			top_des = transform.Find("top/@des").GetComponent<UnityEngine.UI.Text>();
			top_bg_icon = transform.Find("top/bg/@icon").GetComponent<UnityEngine.UI.Image>();
			top_close = transform.Find("top/@close").GetComponent<UnityEngine.UI.Button>();
			bottom_decorate_buy = transform.Find("bottom/decorate/@buy").GetComponent<UnityEngine.UI.Button>();
			bottom_decorate_buy_cost = transform.Find("bottom/decorate/@buy/@cost").GetComponent<UnityEngine.UI.Text>();
			bottom_decorate_buy_cost_image = transform.Find("bottom/decorate/@buy/@cost/@image").GetComponent<UnityEngine.UI.Image>();
			bottom_decorate_underUse = transform.Find("bottom/decorate/@underUse").GetComponent<UnityEngine.UI.Button>();
			bottom_decorate_underUse_Text = transform.Find("bottom/decorate/@underUse/@Text").GetComponent<UnityEngine.UI.Text>();
			bottom_decorate_get = transform.Find("bottom/decorate/@get").GetComponent<UnityEngine.UI.Button>();
			bottom_decorate_get_Text = transform.Find("bottom/decorate/@get/@Text").GetComponent<UnityEngine.UI.Text>();
			bottom_menu_buy = transform.Find("bottom/menu/@buy").GetComponent<UnityEngine.UI.Button>();
			bottom_menu_buy_Text = transform.Find("bottom/menu/@buy/@Text").GetComponent<UnityEngine.UI.Text>();
			bottom_menu_use = transform.Find("bottom/menu/@use").GetComponent<UnityEngine.UI.Button>();
			bottom_menu_use_Text = transform.Find("bottom/menu/@use/@Text").GetComponent<UnityEngine.UI.Text>();
			center_decorate = transform.Find("center/@decorate").GetComponent<UnityEngine.RectTransform>();
			center_decorate_buy = transform.Find("center/@decorate/@buy").GetComponent<UnityEngine.RectTransform>();
			center_decorate_buy_des = transform.Find("center/@decorate/@buy/@des").GetComponent<UnityEngine.RectTransform>();
			center_decorate_buy_des_Tip1_Text = transform.Find("center/@decorate/@buy/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
			center_decorate_buy_des_Tip2_ShowText = transform.Find("center/@decorate/@buy/@des/Tip2/@ShowText").GetComponent<UnityEngine.UI.Text>();
			center_decorate_buy_des_Tip2_Text = transform.Find("center/@decorate/@buy/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
			center_decorate_buy_des_Tip3_Text = transform.Find("center/@decorate/@buy/@des/Tip3/@Text").GetComponent<UnityEngine.UI.Text>();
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
			// Widgets are bound first because the listeners added below attach to these fields.
			__LoadComponet(api.transform);
			
			this.__DoInit();
			base.OnInitialize(api);
			
			top_close.onClick.AddListener(()=>
			{
				Singleton<GuiManager>.Inst().HideFrame(api.name);
			});
			bottom_decorate_buy.onClick.AddListener(()=>
			{
				int coin = HSingleton<PlayerModule>.Inst().coin;
				// Affordability uses the coin total at click time and counts an equal amount as
				// enough. For example, cost 500 with 500 coins sends the unlock request, while
				// cost 501 shows the not-enough-money message.
				if(m_equipType.lv.cost <= coin)
				{
					// Nothing on the frame changes here; it redraws only when the estate module
					// raises onEstateSync.
					HomeSceneManager.Inst().CombatSync(new pps.EstateUnlockRequest(){id = m_equipType.mId});
				}
				else
				{
					HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_MoneyNotEnough), 0);
				}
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
			// OnHide removes this same handler, so redraws happen only between show and hide.
			HSingleton<EstateModule>.Inst().onEstateSync.Add(onSync);
		}
		
		public override void OnHide()
		{
			HSingleton<EstateModule>.Inst().onEstateSync.Rmv(onSync);
			base.OnHide();
			__DoHide();
		}
		
		public void onSync()
		{
			// Redraws from the stored entry with freshly read state.
			Display(m_equipType);
		}
		
		public void Display(EquipType equipType)
		{
			m_equipType = equipType;
			top_name.text = equipType.lv.name;
			top_des.text = equipType.lv.des;
			top_bg_icon.sprite = SpritesManager.Inst().Find(equipType.lv.icon);
			bottom_decorate_buy_cost.text = equipType.lv.cost.ToString();
			var state = HSingleton<EstateModule>.Inst().GetEquipState(equipType);
			center_decorate_buy_des_Tip1_Text.text = equipType.lv.upAwardMoney.ToString();
			// The item table is looked up by mId; with no matching row, the Tip2 label keeps
			// whatever text it had.
			var item = CSingleton<tab.item>.Inst().Find(equipType.mId);
			if(item != null)
			{
				// Id 1000 gets the coin-limit label; every other id gets the income label.
				if(item.id == 1000)
				{
					center_decorate_buy_des_Tip2_ShowText.text = CodeStr.StrValue(ClientErrorCode.Manage_AddCoinLimit);
				}
				else
				{
					center_decorate_buy_des_Tip2_ShowText.text = CodeStr.StrValue(ClientErrorCode.Manage_AddCoinIncome);
				}
			}
			// Requires at least one attr entry; only the first attribute's value is shown.
			center_decorate_buy_des_Tip2_Text.text = equipType.lv.attr[0].value.ToString();
			// At most one bottom button is visible: buy, underUse or get according to state, and
			// any other state hides all three.
			UnityHelper.ShowHide(bottom_decorate_buy, state == EquipState.buy);
			UnityHelper.ShowHide(bottom_decorate_underUse, state == EquipState.underUse);
			UnityHelper.ShowHide(bottom_decorate_get, state == EquipState.get);
		}
	}
}
