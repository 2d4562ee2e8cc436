/*
 * Row with two sides. The left side holds a label and a GuiBar progress bar with its fill and
 * text; the right side holds a label plus award and doing buttons. The class only resolves these
 * widgets by child path at initialization and forwards each lifecycle step to the base after an
 * empty hook. It has no SetValue and attaches no listeners, so nothing in this class writes to the
 * widgets.
 */
using garderel.LSharpScript;
using garderel.pps;
using garderel.tab;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class NewPlayer10ItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text left_Text;
        public GuiBar left_progress;
        public UnityEngine.UI.Image left_progress_fill;
        public UnityEngine.UI.Text left_progress_Text;
        public UnityEngine.UI.Text right_Text;
        public UnityEngine.UI.Button right_award;
        public UnityEngine.UI.Button right_doing;

        /// <summary>
        /// Paths go through fixed "left" and "right" children. The progress fill and text are
        /// looked up under the progress object, so they must stay nested under it in the prefab.
        /// </summary>
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            left_Text = transform.Find("left/@Text").GetComponent<UnityEngine.UI.Text>();
            left_progress = transform.Find("left/@progress").GetComponent<GuiBar>();
            left_progress_fill = transform.Find("left/@progress/@fill").GetComponent<UnityEngine.UI.Image>();
            left_progress_Text = transform.Find("left/@progress/@Text").GetComponent<UnityEngine.UI.Text>();
            right_Text = transform.Find("right/@Text").GetComponent<UnityEngine.UI.Text>();
            right_award = transform.Find("right/@award").GetComponent<UnityEngine.UI.Button>();
            right_doing = transform.Find("right/@doing").GetComponent<UnityEngine.UI.Button>();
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
    }
}
//end
