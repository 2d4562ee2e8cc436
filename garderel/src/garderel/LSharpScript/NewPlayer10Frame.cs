/*
 * Drives a popup with a page selector at the top and a scrolling item list in the center.
 * OnInitialize binds the child widgets by path, gives the list its item panel, initializes both
 * child lists, and hooks up the selector and the close button. The other lifecycle overrides pass
 * OnUnInitialize, OnShow and OnHide to both child lists before calling the base version, so the
 * children follow the frame's own state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class NewPlayer10Frame : ILSharpScript
    {
        public UnityEngine.UI.Button bg_close;
        public UnityEngine.UI.Image tip;
        public LSharpListContainer top_newPlayerPage;
        public LSharpListSuper center_clip_list;
        /// <summary>
        /// Page number taken from the selector's values table for the first selected entry; it
        /// stays 0 until a selection arrives.
        /// </summary>
        private int m_page;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            // Widgets are found by path under the frame's transform, so a renamed child in the
            // prefab makes this lookup fail.
            bg_close   = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
            tip   = transform.Find("@tip").GetComponent<UnityEngine.UI.Image>();
            top_newPlayerPage   = transform.Find("top/@newPlayerPage").GetComponent<LSharpListContainer>();
            center_clip_list   = transform.Find("center/clip/@list").GetComponent<LSharpListSuper>();
        }
        
        void __DoInit()
        {
            top_newPlayerPage.OnInitialize();
            center_clip_list.OnInitialize();
        }
        
        void __DoUninit()
        {
            top_newPlayerPage.OnUnInitialize();
            center_clip_list.OnUnInitialize();
        }

        void __DoShow()
        {
            top_newPlayerPage.OnShow();
            center_clip_list.OnShow();
        }

        void __DoHide()
        {
            top_newPlayerPage.OnHide();
            center_clip_list.OnHide();
        }
		
		public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);

			// Set before __DoInit so the item panel is already assigned when the list's
			// OnInitialize runs.
			center_clip_list.listItem = ILSharpWrapper.load (typeof(NewPlayer10ItemPanel).Name);
            
            // Runs after __LoadComponet because it uses the fields that call assigns.
            __DoInit();
            
            base.OnInitialize(api);
            top_newPlayerPage.selectListener.Add( () => 
            {
                // Only the first selected entry is used; an empty selection leaves m_page
                // unchanged and skips SwitchPage.
                var first = top_newPlayerPage.itemSelected.First;
                if(null!=first)
                {
                    // The selected entry is an index into values, and the element found there is
                    // cast to int to become the page number.
                    m_page = (int)top_newPlayerPage.values[first.Value];
                    SwitchPage();
                }
            });
            
            bg_close.onClick.AddListener(() =>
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
        }

        public override void OnHide()
        {
            __DoHide();
            
            base.OnHide();
        }
        void SwitchPage()
        {
        }
        
        void OnSync()
        {
            
        }
    }
}
