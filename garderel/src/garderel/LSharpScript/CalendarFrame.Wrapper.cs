/*
 * Binds the calendar frame's day text and makes a click on the root Button hide the frame.
 * Components load and the init hook runs before the base initializer.
 */
using PlayerModule = HSingleton<garderel.PlayerModule>;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public partial class CalendarFrame : ILSharpScript
    {
        public Text DayShow;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            DayShow = transform.Find("@DayShow").GetComponent<Text>();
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
            // DayShow must be bound before Display runs, since Display writes to it directly.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            api.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
        }
    }
}
