/*
 * Steps through guide pages kept as children of the NoviceGuide transform, showing one at a time.
 * OnShow resets to the first child and counts the children. Each click on the frame's own Button
 * moves to the next page. After the last page the frame hides, the calendar frame is displayed
 * with the player's total day count, and PlayerModule.IsPassDay runs.
 */
using config;
using garderel.cfg;
using garderel.tab;
using Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
namespace garderel.LSharpScript
{
    public class NoviceGuideFrame : ILSharpScript
    {
        public RectTransform NoviceGuide;
        /// <summary>
        /// Child count is captured in OnShow, so children added later are not stepped through until
        /// the next show.
        /// </summary>
        private int ChildNum;
        private int ShowNum;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            NoviceGuide   = transform.Find("@NoviceGuide").GetComponent<RectTransform>();
        }

        void __DoInit()
        {
        }

        void __DoUninit()
        {
        }

        void __DoShow()
        {
        }

        void __DoHide()
        {
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);

            __DoInit();

            base.OnInitialize(api);

            api.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                ShowNum++;
                // With 3 children, the first and second clicks show children 1 and 2; the third
                // makes ShowNum 3 and closes the guide. With no children, the first click closes
                // it.
                if (ShowNum < ChildNum)
                {
                    ChangeShow();
                }else
                {
                    GuiManager.Inst().HideFrame(api);
                    T.AsUI<CalendarFrame>().Display(HSingleton<PlayerModule>.Inst().totalDay);
                    HSingleton<PlayerModule>.Inst().IsPassDay();
                }
            });
        }

        public override void OnShow()
        {
            ShowNum = 0;
            ChildNum = NoviceGuide.childCount;
            ChangeShow();
        }

        private void ChangeShow()
        {
            for (int i = 0; i < ChildNum; i++)
            {
                // The child at ShowNum is shown and every other child is hidden, so one page is
                // visible at a time.
                NoviceGuide.GetChild(i).ShowHide(i == ShowNum, false);
            }
        }

    }
}
