/*
 * Popup holding one list container under bottom/@pigBank and a close button. OnInitialize binds
 * the widgets by path and initializes the container. It then calls the base and makes the close
 * button hide this frame. The texts and the bottom button are bound, but they get no content or
 * listener here.
 */
using UnityEngine;

namespace garderel.LSharpScript
{
    public class PigBankFrame : ILSharpScript
    {
        public UnityEngine.UI.Button bg_close;
        public UnityEngine.UI.Text center_Text;
        public UnityEngine.UI.Text center_Image_Text;
        public LSharpListContainer bottom_pigBank;
        public UnityEngine.UI.Button bottom_button;
        public UnityEngine.UI.Text bottom_button_Text;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_close   = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
            center_Text   = transform.Find("center/@Text").GetComponent<UnityEngine.UI.Text>();
            center_Image_Text   = transform.Find("center/Image/@Text").GetComponent<UnityEngine.UI.Text>();
            // Found as an LSharpListContainer, so __DoInit can call its OnInitialize directly.
            bottom_pigBank   = transform.Find("bottom/@pigBank").GetComponent<LSharpListContainer>();
            bottom_button   = transform.Find("bottom/@button").GetComponent<UnityEngine.UI.Button>();
            bottom_button_Text   = transform.Find("bottom/@button/@Text").GetComponent<UnityEngine.UI.Text>();
        }
        
        void __DoInit()
        {
            bottom_pigBank.OnInitialize();
        }
        
        void __DoUninit()
        {
            bottom_pigBank.OnUnInitialize();
        }

        void __DoShow()
        {
            bottom_pigBank.OnShow();
        }

        void __DoHide()
        {
            bottom_pigBank.OnHide();
        }
		
		public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            
            // Runs after __LoadComponet because it uses the bottom_pigBank field that call
            // assigns.
            __DoInit();
            
            base.OnInitialize(api);
            bg_close.onClick.AddListener(() => { GuiManager.Inst().HideFrame(api); });
        }
    }
}
