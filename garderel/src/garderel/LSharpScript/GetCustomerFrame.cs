/*
 * Offers extra customers through the ad button, limited by the ADD_CUSTOMER special's configured
 * count. OnDisplay sets the title, picks one of two images by comparing the player's customer
 * counter with the custom_limit entry, and shows the remaining claims. It runs on show and on each
 * player sync or token update until OnHide unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
	public class GetCustomerFrame : ILSharpScript
	{
		public UnityEngine.UI.Text title;
		public UnityEngine.UI.Button close;
		public UnityEngine.UI.Text Text;
		public UnityEngine.UI.Text Text1;
		public UnityEngine.UI.Button ad;
		public UnityEngine.UI.Text ad_Text;
		public UnityEngine.UI.Image GetOneCustomer;
		public UnityEngine.UI.Image GetMuchCustomer;
		
		void __LoadComponet(Transform transform)
		{
			title = transform.Find("@title").GetComponent<UnityEngine.UI.Text>();
			close = transform.Find("@close").GetComponent<UnityEngine.UI.Button>();
			Text = transform.Find("@Text").GetComponent<UnityEngine.UI.Text>();
			Text1 = transform.Find("@Text1").GetComponent<UnityEngine.UI.Text>();
			ad = transform.Find("@ad").GetComponent<UnityEngine.UI.Button>();
			ad_Text = transform.Find("@ad/@Text").GetComponent<UnityEngine.UI.Text>();
			GetOneCustomer = transform.Find("@GetOneCustomer").GetComponent<UnityEngine.UI.Image>();
			GetMuchCustomer = transform.Find("@GetMuchCustomer").GetComponent<UnityEngine.UI.Image>();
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
			
			ad.onClick.AddListener(()=>
			{
				var special = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.ADD_CUSTOMER);
				// Allowed only while the used count is strictly below the configured count. For
				// example, count 5 with 4 used records once more, while 5 used shows the
				// can-not-get message. The record carries the special's id.
				if(HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.ADD_CUSTOMER) < special.count)
				{
					HomeSceneManager.Inst().Record(pps.CombatRequest.CType.special, special.id);
				}
				else
				{
					HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CanNotGet), 0);
				}
			});
			close.onClick.AddListener(()=>
			{
				Singleton<GuiManager>.Inst().HideFrame(api);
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
			HSingleton<PlayerModule>.Inst().onPlayerSync.Add(OnDisplay);
			HSingleton<PlayerModule>.Inst().onTokenUpdate.Add(OnDisplay);
			// Called directly so the frame is filled before any event fires.
			OnDisplay ();
		}
		
		private void OnDisplay()
		{
			// The title takes the second '|'-separated piece, so the string must contain at least
			// one '|'.
			var str = CodeStr.StrValue(ClientErrorCode.Manage_GetCustomTitle).Split('|');
			var limit = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.custom_limit);
			// The two conditions are complementary, so exactly one image shows. GetOneCustomer
			// shows while the counter is below the limit, and GetMuchCustomer shows once it
			// reaches it, for example limit 10 with counter 10.
			UnityHelper.ShowHide(GetOneCustomer, HSingleton<PlayerModule>.Inst().customerCounter <limit.count);
			UnityHelper.ShowHide(GetMuchCustomer, HSingleton<PlayerModule>.Inst().customerCounter >= limit.count);
			title.text = str[1];
			var special = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.ADD_CUSTOMER);
			// This is the same count the ad check uses, shown as a difference: count 5 with 4 used
			// displays 1.
			var remaining = special.count - HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.ADD_CUSTOMER);
			Text.text = CodeStr.StrValue(ClientErrorCode.Double_Count,remaining);
		}
		public override void OnHide()
		{
			HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(OnDisplay);
			HSingleton<PlayerModule>.Inst().onTokenUpdate.Rmv(OnDisplay);
			__DoHide();
			base.OnHide();
		}
	}
}
