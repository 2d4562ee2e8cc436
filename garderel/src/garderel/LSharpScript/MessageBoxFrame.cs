/*
 * A text box frame with an ok button and an optional cancel button. Callers fill it with SetDesc
 * and may then pass an action for the ok button.
 */
using System;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    // Message box: "@ok" hides it and runs the delegater set after SetDesc, "@cancel" (Mbt_OkCancel only) hides it.
    public class MessageBoxFrame : ILSharpScript
    {
        public Text des;
        public Button ok;
        public Button cancel;
        /// <summary>
        /// Null means ok only closes the box.
        /// </summary>
        private Action m_ok;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            des = transform.Find("@des").GetComponent<Text>();
            ok = transform.Find("@ok").GetComponent<Button>();
            cancel = transform.Find("@cancel").GetComponent<Button>();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            base.OnInitialize(api);
            ok.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
                if (m_ok != null) m_ok();
            });
            cancel.onClick.AddListener(() => { GuiManager.Inst().HideFrame(api); });
        }

        /// <summary>
        /// Clearing m_ok means an action left from an earlier use of the box cannot run for the new
        /// text.
        /// </summary>
        public void SetDesc(string text, MsgBoxType type)
        {
            des.text = text;
            m_ok = null;
            UnityHelper.ShowHide(cancel, type == MsgBoxType.Mbt_OkCancel);
        }

        public void SetDelegater(Action ok)
        {
            m_ok = ok;
        }
    }
}
