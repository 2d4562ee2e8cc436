/*
 * Tab-style entry with normal and selected name labels and a point marker. Clicking it calls
 * Select on the owning LSharpItemPanel wrapper. SetValue takes no arguments and writes nothing,
 * and the lifecycle overrides run empty hooks before the base class.
 */
using garderel.LSharpScript;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class ManagePageItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text norm_name;
        public UnityEngine.UI.Text select_name;
        public UnityEngine.Transform point;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            // The two labels are looked up under separate norm and select children, so the prefab
            // must keep both subtrees.
            norm_name = transform.Find("norm/@name").GetComponent<UnityEngine.UI.Text>();
            select_name = transform.Find("select/@name").GetComponent<UnityEngine.UI.Text>();
            point = transform.Find("@point");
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

            // If the wrapper is not an LSharpItemPanel, the as cast gives null and the Select call
            // throws.
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
                (api as LSharpItemPanel).Select();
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

        public void SetValue()
        {

        }

    }
}
//end
