/*
 * A reusable small dialog with a title, an action button that can show an icon, and a close
 * button. Callers fill it through Display, which stores the click callback. The Open button runs
 * that stored callback, and the close button hides the frame.
 */
using Util;
using UnityEngine.UI;
using PlayerModule = HSingleton<garderel.PlayerModule>;
using System;

namespace garderel.LSharpScript
{
    public class CommonLittleFrame : ILSharpScript
    {
        public Text bg_title;
        public Button bg_Close;
        public Text Bottom;
        public Button Open;
        public Image Open_ShowLittleIcon;
        public Text Open_UseText;
        public Image ShowIcon;
        /// <summary>
        /// Set by Display. Open invokes it directly, so a click before Display, or after passing a
        /// null action, throws.
        /// </summary>
        Action m_action;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_title = transform.Find("bg/@title").GetComponent<Text>();
            bg_Close = transform.Find("bg/@Close").GetComponent<Button>();
            Bottom = transform.Find("@Bottom").GetComponent<Text>();
            Open = transform.Find("@Open").GetComponent<Button>();
            Open_ShowLittleIcon = transform.Find("@Open/@ShowLittleIcon").GetComponent<Image>();
            Open_UseText = transform.Find("@Open/@UseText").GetComponent<Text>();
            ShowIcon = transform.Find("@ShowIcon").GetComponent<Image>();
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
            bg_Close.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
            Open.onClick.AddListener(() =>
            {
                m_action();
            });
        }
        /// <summary>
        /// Title and button texts are replaced on every call. The callback from the latest call
        /// replaces any earlier one.
        /// </summary>
        public void Display(string TitleStr,string ClickStr,string NumOfResidue,string iconName,Action ActOfClick)
        {
            bg_title.text = TitleStr;
            Open_UseText.text = ClickStr;
            // A null or empty iconName hides the small icon and keeps its old sprite. Otherwise
            // the icon is shown and its sprite looked up by name in SpritesManager.
            var noIcon = string.IsNullOrEmpty(iconName);
            UnityHelper.ShowHide(Open_ShowLittleIcon, !(noIcon), false);
            if (!noIcon)
                Open_ShowLittleIcon.sprite = SpritesManager.Inst().Find(iconName);
            m_action = ActOfClick;
        }
    }
}
