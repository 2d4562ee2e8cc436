/*
 * Drives a detail popup for one configured item with three modes: buy, level-up and get, chosen by
 * the estate module's menu state for that item. Display fills the header from level 0, fills only
 * the center panel for the current mode, and toggles buttons and panels to match. The item is
 * stored so the shared buy/level-up handler and estate sync redraws can reuse it. The close button
 * hides the frame by name, and the estate sync subscription lasts from OnShow to OnHide.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
	public class GameDetailFrame : ILSharpScript
	{
		public UnityEngine.UI.Text top_name;
		public UnityEngine.UI.Text top_des;
		public UnityEngine.UI.Image top_bg_icon;
		public UnityEngine.UI.Button top_close;
		public UnityEngine.UI.Button bottom_game_get;
		public UnityEngine.UI.Text bottom_game_get_Text;
		public UnityEngine.UI.Button bottom_game_buy;
		public UnityEngine.UI.Text bottom_game_buy_cost;
		public UnityEngine.UI.Image bottom_game_buy_cost_image;
		public UnityEngine.UI.Button bottom_game_lvlUp;
		public UnityEngine.UI.Text bottom_game_lvlUp_cost;
		public UnityEngine.UI.Image bottom_game_lvlUp_cost_image;
		public UnityEngine.RectTransform center_buy;
		public UnityEngine.RectTransform center_buy_des;
		public UnityEngine.UI.Text center_buy_des_Tip1_Text;
		public UnityEngine.UI.Text center_buy_des_Tip2_Text;
		public UnityEngine.UI.Text center_buy_des_Tip3_Text;
		public UnityEngine.RectTransform center_lvlUp;
		public UnityEngine.RectTransform center_lvlUp_left_des;
		public UnityEngine.UI.Text center_lvlUp_left_des_Tip1_Text;
		public UnityEngine.UI.Text center_lvlUp_left_des_Tip2_Text;
		public UnityEngine.UI.Text center_lvlUp_left_des_Tip3_Text;
		public UnityEngine.RectTransform center_lvlUp_right_des;
		public UnityEngine.UI.Text center_lvlUp_right_des_Tip1_Text;
		public UnityEngine.UI.Text center_lvlUp_right_des_Tip2_Text;
		public UnityEngine.UI.Text center_lvlUp_right_des_Tip3_Text;
		public UnityEngine.RectTransform center_get;
		public UnityEngine.RectTransform center_get_des;
		public UnityEngine.UI.Text center_get_des_Tip1_Text;
		public UnityEngine.UI.Text center_get_des_Tip2_Text;
		public UnityEngine.UI.Text center_get_des_Tip3_Text;

		/// <summary>
		/// Set only by Display; ClickButton and OnSync read it, so Display must run before either
		/// fires.
		/// </summary>
		private cfg.item m_item;
		
		/// <summary>
		/// Every path must exist under the frame root, or GetComponent is called on null and
		/// throws.
		/// </summary>
		void __LoadComponet(Transform transform)
		{
			top_name = transform.Find("top/@name").GetComponent<UnityEngine.UI.Text>();
			top_des = transform.Find("top/@des").GetComponent<UnityEngine.UI.Text>();
			top_bg_icon = transform.Find("top/bg/@icon").GetComponent<UnityEngine.UI.Image>();
			top_close = transform.Find("top/@close").GetComponent<UnityEngine.UI.Button>();
			bottom_game_get = transform.Find("bottom/game/@get").GetComponent<UnityEngine.UI.Button>();
			bottom_game_get_Text = transform.Find("bottom/game/@get/@Text").GetComponent<UnityEngine.UI.Text>();
			bottom_game_buy = transform.Find("bottom/game/@buy").GetComponent<UnityEngine.UI.Button>();
			bottom_game_buy_cost = transform.Find("bottom/game/@buy/@cost").GetComponent<UnityEngine.UI.Text>();
			bottom_game_buy_cost_image = transform.Find("bottom/game/@buy/@cost/@image").GetComponent<UnityEngine.UI.Image>();
			bottom_game_lvlUp = transform.Find("bottom/game/@lvlUp").GetComponent<UnityEngine.UI.Button>();
			bottom_game_lvlUp_cost = transform.Find("bottom/game/@lvlUp/@cost").GetComponent<UnityEngine.UI.Text>();
			bottom_game_lvlUp_cost_image = transform.Find("bottom/game/@lvlUp/@cost/@image").GetComponent<UnityEngine.UI.Image>();
			center_buy = transform.Find("center/@buy").GetComponent<UnityEngine.RectTransform>();
			center_buy_des = transform.Find("center/@buy/@des").GetComponent<UnityEngine.RectTransform>();
			center_buy_des_Tip1_Text = transform.Find("center/@buy/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
			center_buy_des_Tip2_Text = transform.Find("center/@buy/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
			center_buy_des_Tip3_Text = transform.Find("center/@buy/@des/Tip3/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp = transform.Find("center/@lvlUp").GetComponent<UnityEngine.RectTransform>();
			center_lvlUp_left_des = transform.Find("center/@lvlUp/left/@des").GetComponent<UnityEngine.RectTransform>();
			center_lvlUp_left_des_Tip1_Text = transform.Find("center/@lvlUp/left/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp_left_des_Tip2_Text = transform.Find("center/@lvlUp/left/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp_left_des_Tip3_Text = transform.Find("center/@lvlUp/left/@des/Tip3/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp_right_des = transform.Find("center/@lvlUp/right/@des").GetComponent<UnityEngine.RectTransform>();
			center_lvlUp_right_des_Tip1_Text = transform.Find("center/@lvlUp/right/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp_right_des_Tip2_Text = transform.Find("center/@lvlUp/right/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
			center_lvlUp_right_des_Tip3_Text = transform.Find("center/@lvlUp/right/@des/Tip3/@Text").GetComponent<UnityEngine.UI.Text>();
			center_get = transform.Find("center/@get").GetComponent<UnityEngine.RectTransform>();
			center_get_des = transform.Find("center/@get/@des").GetComponent<UnityEngine.RectTransform>();
			center_get_des_Tip1_Text = transform.Find("center/@get/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
			center_get_des_Tip2_Text = transform.Find("center/@get/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
			center_get_des_Tip3_Text = transform.Find("center/@get/@des/Tip3/@Text").GetComponent<UnityEngine.UI.Text>();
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
			__LoadComponet(api.transform);
			
			this.__DoInit();
			base.OnInitialize(api);
			
			// Buy and level-up share one handler; ClickButton chooses which level's cost applies
			// from the current menu state.
			bottom_game_lvlUp.onClick.AddListener(()=>
			{
				ClickButton();
			});
			bottom_game_buy.onClick.AddListener(()=>
			{
				ClickButton();
			});
			top_close.onClick.AddListener(()=>
			{
				// Hides by the wrapper's name rather than by passing the wrapper itself.
				Singleton<GuiManager>.Inst().HideFrame(api.name);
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
			// OnHide removes this handler, so estate syncs redraw the frame only while it is
			// shown.
			HSingleton<EstateModule>.Inst().onEstateSync.Add(OnSync);
		}
		
		public override void OnHide()
		{
			__DoHide();
			base.OnHide();
			HSingleton<EstateModule>.Inst().onEstateSync.Rmv(OnSync);
		}

		public void OnSync()
		{
			// Redraws from the stored item; state is read anew inside Display.
			Display(m_item);
		}
		
		private void ClickButton()
		{
			int coin = HSingleton<PlayerModule>.Inst().coin;
			// Reads the state again at click time: lvlUp checks levels[1].cost, and any other
			// state checks levels[0].cost. For example, lvlUp with levels[1].cost 800 and 600
			// coins shows the not-enough-money message, while 800 coins passes.
			if(m_item.levels[HSingleton<EstateModule>.Inst().GetMenuState(m_item) == MenuState.lvlUp ? 1 : 0].cost <= coin)
			{
				// The request carries only the item id for both buttons; the frame changes only
				// when a later estate sync redraws it.
				HomeSceneManager.Inst().CombatSync(new pps.EstateUnlockRequest(){id = m_item.id});
			}
			else
			{
				HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_MoneyNotEnough), 0);
			}
		}
		
		/// <summary>
		/// Requires levels[0] in every state and levels[1] for lvlUp and get, with each used level
		/// having at least one attr entry.
		/// </summary>
		public void Display(cfg.item item)
		{
			m_item = item;
			// State is read once here and decides both which labels are filled and which widgets
			// show.
			var state = HSingleton<EstateModule>.Inst().GetMenuState(item);
			// The header always shows level 0, whatever the state.
			top_name.text = item.levels[0].name;
			top_des.text = item.levels[0].des;
			top_bg_icon.sprite = SpritesManager.Inst().Find(item.levels[0].icon);
			//购买
			if(state == MenuState.buy)
			{
				// Buy shows level 0's figures and level 0's cost.
				center_buy_des_Tip1_Text.text = item.levels[0].upAwardMoney.ToString();
				center_buy_des_Tip2_Text.text = item.levels[0].value.ToString();
				center_buy_des_Tip3_Text.text = item.levels[0].attr[0].value.ToString();
				bottom_game_buy_cost.text = item.levels[0].cost.ToString();
			}
			//升级
			else if(state == MenuState.lvlUp)
			{
				// Level-up puts level 0 figures on the left and level 1 on the right, and shows
				// level 1's cost, the same index ClickButton checks.
				center_lvlUp_left_des_Tip1_Text.text = item.levels[0].upAwardMoney.ToString();
				center_lvlUp_left_des_Tip2_Text.text = item.levels[0].value.ToString();
				center_lvlUp_left_des_Tip3_Text.text = item.levels[0].attr[0].value.ToString();
				center_lvlUp_right_des_Tip1_Text.text = item.levels[1].upAwardMoney.ToString();
				center_lvlUp_right_des_Tip2_Text.text = item.levels[1].value.ToString();
				center_lvlUp_right_des_Tip3_Text.text = item.levels[1].attr[0].value.ToString();
				bottom_game_lvlUp_cost.text = item.levels[1].cost.ToString();
			}
			//领取
			else if(state == MenuState.get)
			{
				// Get shows level 1's figures and has no cost label.
				center_get_des_Tip1_Text.text = item.levels[1].upAwardMoney.ToString();
				center_get_des_Tip2_Text.text = item.levels[1].value.ToString();
				center_get_des_Tip3_Text.text = item.levels[1].attr[0].value.ToString();
			}
			// Buttons and panels follow the same state, so one matching pair is shown; a state
			// other than these three hides all six. Labels in hidden panels keep their previous
			// text.
			UnityHelper.ShowHide(bottom_game_buy, state == MenuState.buy);
			UnityHelper.ShowHide(bottom_game_lvlUp, state == MenuState.lvlUp);
			UnityHelper.ShowHide(bottom_game_get, state == MenuState.get);
			UnityHelper.ShowHide(center_buy, state == MenuState.buy);
			UnityHelper.ShowHide(center_lvlUp, state == MenuState.lvlUp);
			UnityHelper.ShowHide(center_get, state == MenuState.get);
		}
	}
}
