/*
 * A tutorial overlay that hides itself when any tap lands on its Button.
 */
using garderel;
using UnityEngine.Events;
using UnityEngine.UI;

namespace garderel.ui
{
    public class TeachingFrame : GuiFrame
    {
        public override void OnInitialize()
        {
            base.OnInitialize();
            GetComponent<Button>().onClick.AddListener(() => { GuiManager.Inst().HideFrame(this); });
        }
    }
}
