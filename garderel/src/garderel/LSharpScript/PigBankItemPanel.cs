/*
 * Resolves a Text1 label and a type label under an "Image" child when initialized. It has no
 * SetValue, no listeners and no other lifecycle overrides, so nothing in this class writes to the
 * labels.
 */
using garderel.cfg;
using garderel.LSharpScript;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class PigBankItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text Text1;
        public UnityEngine.UI.Text Image_type;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            Text1 = transform.Find("@Text1").GetComponent<UnityEngine.UI.Text>();
            Image_type = transform.Find("Image/@type").GetComponent<UnityEngine.UI.Text>();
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
        }
    }
}
//end
