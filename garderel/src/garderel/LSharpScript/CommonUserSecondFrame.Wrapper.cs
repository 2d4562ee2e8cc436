/*
 * A confirmation dialog with a title, scrollable body text and close, Cancel and Sure buttons.
 * Display sets the texts and the Sure callback, then resizes the body text to fit. Close and
 * Cancel both hide the frame, while Sure only runs the callback and leaves hiding to it.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

namespace garderel.LSharpScript
{
    public class CommonUserSecondFrame : ILSharpScript
    {
        public Text bg_title;
        public Button bg_close;
        public Image bg_Scr;
        public Text bg_Scr_ShowText;
        public Button bg_Cancel;
        public Button bg_Sure;
        /// <summary>
        /// Sure invokes this as is, so a click before Display, or with a null action, throws.
        /// </summary>
        Action m_action;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_title = transform.Find("bg/@title").GetComponent<Text>();
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            bg_Scr = transform.Find("bg/@Scr").GetComponent<Image>();
            bg_Scr_ShowText = transform.Find("bg/@Scr/@ShowText").GetComponent<Text>();
            bg_Cancel = transform.Find("bg/@Cancel").GetComponent<Button>();
            bg_Sure = transform.Find("bg/@Sure").GetComponent<Button>();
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
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            bg_close.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
            bg_Cancel.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
            bg_Sure.onClick.AddListener(() =>
            {
                m_action();
            });
            // The scroll area's width is read once here, so later layout changes to it are not
            // picked up.
            textSizeMaxWidth = bg_Scr.GetComponent<RectTransform>().rect.width;
        }

        public void Display(string titleStr,string ShowText, Action ActOfSure)
        {
            bg_title.text = titleStr;
            bg_Scr_ShowText.text = ShowText;
            m_action = ActOfSure;
            ChangeTextRectTransform();
        }

        #region Param
        private void ChangeTextRectTransform()
        {
            // Height is rounded up from the text's preferred height, so 143.2 gives 144. Width is
            // pinned to the scroll area's width.
            int changeHigh = Mathf.CeilToInt(bg_Scr_ShowText.preferredHeight);
            bg_Scr_ShowText.rectTransform.sizeDelta = new Vector2(textSizeMaxWidth, changeHigh);
        }
        float textSizeMaxWidth;
        #endregion
    }
}
