/*
 * List entry whose OnInitialize resolves a background image, a name, an icon, and two buttons with
 * their label texts, all by child path. Each lifecycle override runs an empty hook and then the
 * base implementation. SetValue takes an item but writes nothing to the widgets, and no click
 * listeners are attached in this class.
 */
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class ManageGirlsItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Image bg;
        public UnityEngine.UI.Text name;
        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Button buy;
        public UnityEngine.UI.Text buy_Text;
        public UnityEngine.UI.Button lvUp;
        public UnityEngine.UI.Text lvUp_Text;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg = transform.Find("@bg").GetComponent<UnityEngine.UI.Image>();
            name = transform.Find("@name").GetComponent<UnityEngine.UI.Text>();
            icon = transform.Find("@icon").GetComponent<UnityEngine.UI.Image>();
            buy = transform.Find("@buy").GetComponent<UnityEngine.UI.Button>();
            buy_Text = transform.Find("@buy/@Text").GetComponent<UnityEngine.UI.Text>();
            lvUp = transform.Find("@lvUp").GetComponent<UnityEngine.UI.Button>();
            lvUp_Text = transform.Find("@lvUp/@Text").GetComponent<UnityEngine.UI.Text>();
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


        /// <summary>
        /// Widgets are resolved before the base initializer, so they are already set when it runs.
        /// </summary>
        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
        }

        /// <summary>
        /// Teardown runs the hook before the base class, the same order OnInitialize uses.
        /// </summary>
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

        public void SetValue(item item)
        {

        }

    }
}
//end
