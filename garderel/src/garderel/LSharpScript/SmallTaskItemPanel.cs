/*
 * Binds the background image of a small task row to a public field when the script is initialized,
 * looking it up before base initialization runs; the remaining lifecycle hooks hold no code.
 */
using DeJson;
using garderel.pps;
using Util;
using UnityEngine;
using garderel.tab;
using UnityEngine.UI;
using UnityEngine.Events;

namespace garderel.LSharpScript
{
    public class SmallTaskItemPanel : ILSharpScript
    {
        public Image bg;

        private void __LoadComponet(Transform transform)
        {
            this.bg = transform.Find("@bg").GetComponent<Image>();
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
            this.__LoadComponet(api.transform);
            this.__DoInit();
            base.OnInitialize(api);
        }
    }
}
