/*
 * Resolves the single des text widget by child path when initialized. The other lifecycle hooks
 * are empty, and nothing in this class writes to des.
 */
using garderel.LSharpScript;
using garderel.tab;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class IntroduceItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text des;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            des = transform.Find("@des").GetComponent<UnityEngine.UI.Text>();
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
        /// The widget is resolved before the base initializer runs.
        /// </summary>
        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
        }
    }
}
//end
