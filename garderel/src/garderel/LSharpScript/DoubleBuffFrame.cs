/*
 * Shows how many DOUBLE special uses remain and lets the player claim one through the ad button.
 * Remaining uses are the special table's configured count minus the player module's used count,
 * recomputed in both the click handler and Display. While the frame is shown, player sync and
 * token update events redraw the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
	public class DoubleBuffFrame : ILSharpScript
	{
		public UnityEngine.UI.Button bg_close;
		public UnityEngine.UI.Text Text;
		public UnityEngine.UI.Text Text1;
		public UnityEngine.UI.Button ad;
		public UnityEngine.UI.Text ad_Text;
		
		void __LoadComponet(Transform transform)
		{
			bg_close = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
			Text = transform.Find("@Text").GetComponent<UnityEngine.UI.Text>();
			Text1 = transform.Find("@Text1").GetComponent<UnityEngine.UI.Text>();
			ad = transform.Find("@ad").GetComponent<UnityEngine.UI.Button>();
			ad_Text = transform.Find("@ad/@Text").GetComponent<UnityEngine.UI.Text>();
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
			
			bg_close.onClick.AddListener(()=>
			{
				Singleton<GuiManager>.Inst().HideFrame(api);
			});
			ad.onClick.AddListener(()=>
			{
				var special = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.DOUBLE);
				var remaining = special.count - HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.DOUBLE);
				// Recording is allowed only while uses remain. For example, count 3 with 1 used
				// leaves 2 and records doubleBuff; at 0 or below, the can-not-get message shows
				// instead.
				if(remaining > 0)
				{
					HomeSceneManager.Inst().Record(pps.CombatRequest.CType.doubleBuff, 0);
				}
				else
				{
					HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CanNotGet), 0);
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
			HSingleton<PlayerModule>.Inst().onPlayerSync.Add(Display);
			HSingleton<PlayerModule>.Inst().onTokenUpdate.Add(Display);
			// Draws once on show so the count is current before any event arrives.
			Display();
		}
		
		public override void OnHide()
		{
			HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(Display);
			// Both handlers added in OnShow are removed here, so events stop redrawing a hidden
			// frame.
			HSingleton<PlayerModule>.Inst().onTokenUpdate.Rmv(Display);
			__DoHide();
			base.OnHide();
		}

		public void Display()
		{
			var special = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.DOUBLE);
			var remaining = special.count - HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.DOUBLE);
			// Double_Count formats the remaining number, which can be 0 or less when every use is
			// spent.
			Text.text = CodeStr.StrValue(ClientErrorCode.Double_Count,remaining);
		}
	}
}
