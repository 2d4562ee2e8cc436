/*
 * Shows a static rules page whose only behaviour is a close button that hides this frame through
 * GuiManager; the title text is looked up but never set here, and the init, uninit, show and hide
 * hooks are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using UnityEngine.SceneManagement;
using config;
using UnityEngine.Playables;
using garderel;


namespace garderel.LSharpScript
{
    /// <summary>
    /// HowToPlayRuleFrame
    /// </summary>
    public class HowToPlayRuleFrame : ILSharpScript
    {
        public Text bg_title;
        
        public Button close;
        
        private void __LoadComponet(Transform transform)
        {
            bg_title = transform.Find("bg/@title").GetComponent<Text>();
            close = transform.Find("@close").GetComponent<Button>();
        }
        
        private void __DoInit()
        { }
        
        private void __DoUninit()
        { }
        
        private void __DoShow()
        { }
        
        private void __DoHide()
        { }
        
        public override void OnInitialize(BehaviorWrapper api)
        {
            // Child lookups must run before the listener below is attached, because close stays
            // null until __LoadComponet finds "@close".
            __LoadComponet(api.transform);
            __DoInit ();
            base.OnInitialize(api);
            close.onClick.AddListener(delegate { GuiManager.Inst().HideFrame(api); } );; 
		}

    }
}
