/*
 * Drives a confirmation dialog whose text and action are set by the caller. OnInitialize binds the
 * Text and Button children by path, then wires the close and Sure clicks. Display fills the title,
 * body and button labels and stores an optional callback. Clicking Sure hides the frame first and
 * then runs that callback, while close only hides it. Display writes to the bound components, so
 * it must be called after OnInitialize.
 */
namespace garderel.LSharpScript
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    public class GetMoneySecondFrame : ILSharpScript
    {
        public Text bg_title;
        public Button bg_close;
        public Text bg_Show_ShowText;
        public Text bg_Show_TimeText;
        public Button bg_Sure;
        public Text bg_Sure_SureText;
        private Action m_action;
        /// <summary>
        /// Looks up each child by its path under the frame root. If a path is missing, Find returns
        /// null and GetComponent throws, so these paths must match the prefab.
        /// </summary>
        private void __LoadComponet(Transform transform)
        {
            this.bg_title = transform.Find("bg/@title").GetComponent<Text>();
            this.bg_close = transform.Find("bg/@close").GetComponent<Button>();
            this.bg_Show_ShowText = transform.Find("bg/Show/@ShowText").GetComponent<Text>();
            this.bg_Show_TimeText = transform.Find("bg/Show/@TimeText").GetComponent<Text>();
            this.bg_Sure = transform.Find("bg/@Sure").GetComponent<Button>();
            this.bg_Sure_SureText = transform.Find("bg/@Sure/@SureText").GetComponent<Text>();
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

        public void Display(string title, string show, string btn, Action actBtn = null, bool OpenTime = false)
        {
            this.bg_title.text = title;
            this.bg_Show_ShowText.text = show;
            this.bg_Sure_SureText.text = btn;
            // Replaces any earlier callback, so Sure runs only the action from the latest Display
            // call; null means Sure only closes.
            this.m_action = actBtn;
            // When OpenTime is true, the time label is reset to 00:00 and shown; otherwise it is
            // hidden.
            if (OpenTime)
            {
                this.bg_Show_TimeText.text = "00:00";
                UnityHelper.Show(this.bg_Show_TimeText, false);
            }
            else
            {
                UnityHelper.Hide(this.bg_Show_TimeText, false);
            }
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            this.__LoadComponet(api.transform);
            this.__DoInit();
            base.OnInitialize(api);
            this.bg_close.onClick.AddListener(()=> {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
            this.bg_Sure.onClick.AddListener(()=> {
                Singleton<GuiManager>.Inst().HideFrame(api);
                if (this.m_action != null)
                {
                    this.m_action();
                }
            });
        }
    }
}
