/*
 * Binds the return-screen frame's close button, two texts, ad button and money text. The close
 * button hides the frame by name. The init, uninit, show and hide hooks are empty, so lifecycle
 * calls do nothing beyond the base class.
 */
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class CommingBackFrame : ILSharpScript
    {
        public Button bg_close;
        public Text Text;
        public Text Text1;
        public Button ad;
        public Text ad_Text;
        public Text money_Text;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            Text = transform.Find("@Text").GetComponent<Text>();
            Text1 = transform.Find("@Text1").GetComponent<Text>();
            ad = transform.Find("@ad").GetComponent<Button>();
            ad_Text = transform.Find("@ad/@Text").GetComponent<Text>();
            money_Text = transform.Find("money/@Text").GetComponent<Text>();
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
            // Components are bound before base.OnInitialize, so bg_close exists when its listener
            // is attached below.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            bg_close.onClick.AddListener(() =>
            {
                // Hides by the wrapper's name here, where several other frames pass the wrapper
                // itself.
                GuiManager.Inst().HideFrame(api.name);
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
    }
}
