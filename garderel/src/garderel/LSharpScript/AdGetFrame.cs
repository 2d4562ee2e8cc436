/*
 * Reward popup that hosts a DropItemPanel script inside an LSharpAPI component and forwards init,
 * show, hide and uninit to it. Every button closes the frame, and the normal-get button also
 * reports its click to TDGAWrapper.
 */
using UnityEngine;
using UnityEngine.UI;
using garderel.pps;

namespace garderel.LSharpScript
{
    public class AdGetFrame : ILSharpScript
    {
        public Button close;
        public LSharpAPI bg_dropItemPanel;
        public Text bg_leftValue;
        public Button bg_normGet;
        public Button bg_adGet;

        void __LoadComponet(Transform transform)
        {
            close = transform.Find("@close").GetComponent<Button>();
            bg_dropItemPanel = transform.Find("bg/@dropItemPanel").GetComponent<LSharpAPI>();
            bg_leftValue = transform.Find("bg/@leftValue").GetComponent<Text>();
            bg_normGet = transform.Find("bg/@normGet").GetComponent<Button>();
            bg_adGet = transform.Find("bg/@adGet").GetComponent<Button>();
        }

        void __DoInit()
        {
            // The hosted script is created from DropItemPanel's full type name, namespace
            // included.
            bg_dropItemPanel.OnInitialize(typeof(DropItemPanel).FullName);

        }

        void __DoUninit()
        {
            bg_dropItemPanel.OnUnInitialize();
        }
        void __DoShow()
        {
            bg_dropItemPanel.OnShow();
        }
        void __DoHide()
        {
            bg_dropItemPanel.OnHide();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();

            base.OnInitialize(api);
            bg_normGet.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
                // The click is reported after HideFrame, still passing the same wrapper.
                TDGAWrapper.OnButtonClick(bg_normGet, api);

            });
            bg_adGet.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
                
            });
            close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
        }

        public override void OnUnInitialize()
        {
            // Unlike the other frames, base teardown runs before the drop panel is uninitialized.
            base.OnUnInitialize();
            __DoUninit();
        }

        public override void OnShow()
        {
            __DoShow();
            base.OnShow();
            // OnTimer runs on every show, after the base show.
            OnTimer();
        }

        public override void OnHide()
        {
            base.OnHide();
            __DoHide();
        }

        void OnTimer()
        {
            
        }


    }
}
