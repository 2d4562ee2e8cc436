/*
 * Popup with a close button and two text fields. Its init, show and hide hooks are empty and run
 * before the matching base calls, and the close button hides the frame by its wrapper object.
 */
using UnityEngine;
using UnityEngine.UI;
using garderel.pps;

namespace garderel.LSharpScript
{
    public class ActiveAwardFrame : ILSharpScript
    {
        public Button bg_close;
        public Text Text1;
        public Text Image_Text;

        void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            Text1 = transform.Find("@Text1").GetComponent<Text>();
            Image_Text = transform.Find("Image/@Text").GetComponent<Text>();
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

            bg_close.onClick.AddListener(() =>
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
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }
    }


}
