/*
 * Shows a panel for one NPC, chosen by calling OnDisplay with the NPC id, and lets the player send
 * a record request for it while allowance remains. OnDisplay looks the id up in the item table,
 * toggles the two portrait images, sets the title for the two known ids and writes the remaining
 * count. While the frame is shown it listens to PlayerModule sync and re-runs OnDisplay with the
 * stored id, so the count follows player updates. The close button hides the frame and calls
 * HomeSceneManager.LevelNpc; the ad button hides it after either recording or showing a message.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using Util;
using HtmlAgilityPack;
using config;

namespace garderel.LSharpScript{
    public class NpcConterFrame : ILSharpScript
    {
        public UnityEngine.UI.Text bg_title;
        public UnityEngine.UI.Button bg_close;
        public UnityEngine.UI.Button ad;
        public UnityEngine.UI.Text  ad_Text;
        public UnityEngine.UI.Text CaishenShow;
        public UnityEngine.UI.Image caishen;
        public UnityEngine.UI.Image zhoujie;
        /// <summary>
        /// Id last passed to OnDisplay; RefreshShow reuses it on each player sync.
        /// </summary>
        private int m_mid;
        /// <summary>
        /// Item record for m_mid, or null when the table has no entry; null skips both the count
        /// text and the ad check.
        /// </summary>
        private garderel.cfg.item m_item;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_title   = transform.Find("bg/@title").GetComponent<UnityEngine.UI.Text>();
            bg_close   = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
            ad   = transform.Find("@ad").GetComponent<UnityEngine.UI.Button>();
            ad_Text   = transform.Find("@ad/@Text").GetComponent<UnityEngine.UI.Text >();
            CaishenShow   = transform.Find("@CaishenShow").GetComponent<UnityEngine.UI.Text>();
            caishen   = transform.Find("@caishen").GetComponent<UnityEngine.UI.Image>();
            zhoujie   = transform.Find("@zhoujie").GetComponent<UnityEngine.UI.Image>();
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
            
            __DoInit();
            
            base.OnInitialize(api);
            
            bg_close.onClick.AddListener(()=>
            {
                GuiManager.Inst().HideFrame(api);
                HomeSceneManager.Inst().LevelNpc();
            });

            ad.onClick.AddListener(() =>
            {
                if (m_item!=null)
                {
                    // Remaining count is the first level's value minus the player's NPC count. For
                    // example, 5 and 3 leave 2, so the record request is sent; 5 and 5 leave 0, so
                    // the cannot-get message is shown.
                    if (m_item.levels[0].value - HSingleton<PlayerModule>.Inst().GetNpcCount(m_item) > 0)
                    {
                        HomeSceneManager.Inst().Record(garderel.pps.CombatRequest.CType.Npc, m_mid);
                    }
                    else
                    {
                        HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CanNotGet) ,0f);
                    }
                }
                // Runs in every case, including a null m_item, so the frame closes after any click
                // on the ad button.
                GuiManager.Inst().HideFrame(api);
            });
        }

        public override void OnShow()
        {
            base.OnShow();
            
            // Subscribed on show and removed in OnHide, so a hidden frame does not refresh.
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(RefreshShow);
        }
        public override void OnHide()
        {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(RefreshShow);
			
			base.OnHide();
        }
        
        public override void OnUnInitialize()
        {
            
            base.OnUnInitialize();
        }
        private void RefreshShow()
        {
            OnDisplay(m_mid);
        }
        
        public void OnDisplay(int mId)
        {
            m_mid = mId;
             
            m_item =  CSingleton<garderel.tab.item>.Inst().Find(mId);
            
            // Each image is visible only when the id matches its own NpcId, so an id that matches
            // neither hides both.
            Util.UnityHelper.ShowHide(caishen,mId == (int)NpcId.chaishen);
            Util.UnityHelper.ShowHide(zhoujie,mId == (int)NpcId.zhoujie);
            
            // Ids outside the two cases leave the title text as it was before.
            switch ((NpcId)mId) {
                case NpcId.chaishen:
                    bg_title.text = CodeStr.StrValue(ClientErrorCode.Manage_NpcChaishen);
                break;
                case NpcId.zhoujie:
                    bg_title.text = CodeStr.StrValue(ClientErrorCode.Manage_NpcZhoujie);
                    break;
            }

            if (m_item!=null)
            {
                // Uses the same remaining-count formula as the ad button, so the number shown
                // agrees with what a click will allow.
                CaishenShow.text = CodeStr.StrValue(ClientErrorCode.Double_Count, m_item.levels[0].value - HSingleton<PlayerModule>.Inst().GetNpcCount(m_item));
            }
        }
    }
}
