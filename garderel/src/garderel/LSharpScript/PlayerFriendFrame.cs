/*
 * Friend list popup. OnInitialize gives the scroll list the friend item panel, initializes it and
 * wires the close button. On show, the frame subscribes to FriendModule sync, fills the list at
 * once from the cached friends, and sends a friends INFOS request over HTTP to the auth module's
 * address. Whenever sync fires, Display refills the list from FriendModule, so later friend
 * updates replace what was shown first. OnHide unsubscribes before hiding the list.
 */
using UnityEngine;
using garderel.pps;


namespace garderel.LSharpScript
{
    public class PlayerFriendFrame : ILSharpScript
    {
        public UnityEngine.UI.Text bg_title;
        public LSharpListSuper Scr_control;
        public UnityEngine.UI.Button close;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_title   = transform.Find("bg/@title").GetComponent<UnityEngine.UI.Text>();
            Scr_control   = transform.Find("Scr/@control").GetComponent<LSharpListSuper>();
            close   = transform.Find("@close").GetComponent<UnityEngine.UI.Button>();
        }
        
        void __DoInit()
        {
            Scr_control.OnInitialize();
        }
        
        void __DoUninit()
        {
            Scr_control.OnUnInitialize();
        }

        void __DoShow()
        {
            Scr_control.OnShow();
        }

        void __DoHide()
        {
            Scr_control.OnHide();
        }
		
		public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);

            
            // Assigned before __DoInit so the list has its item panel by the time its OnInitialize
            // runs.
            Scr_control.listItem = ILSharpWrapper.load (typeof(PlayerFriendItemPanel).Name);
            
            __DoInit();
            
            base.OnInitialize(api);
            
            close.onClick.AddListener(()=>
            {
                GuiManager.Inst().HideFrame(api);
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
            
            // Subscribed before the request is sent, so a sync raised while the frame is shown is
            // not missed.
            HSingleton<FriendModule>.Inst().onFriendSync.Add(Display);
            
            Scr_control.SetValues(HSingleton<FriendModule>.Inst().friends.ToArray());
            Singleton<HttpNetwork>.Inst().Communicate(Singleton<AuthModule>.Inst().addr, new FriendsRequest() { type = FriendsRequest.Type.INFOS });
        }

        public override void OnHide()
        {
            // Removed first so no sync refills the list while it is being hidden.
            HSingleton<FriendModule>.Inst().onFriendSync.Rmv(Display);
            
            __DoHide();
            
            base.OnHide();
        }
        
        void Display()
        {
            Scr_control.SetValues(HSingleton<FriendModule>.Inst().friends.ToArray());
        }
    }
}
