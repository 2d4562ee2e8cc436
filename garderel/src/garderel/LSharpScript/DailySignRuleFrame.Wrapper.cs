/*
 * Binds the sign-in rule frame's title and close button, and makes the close button hide this
 * frame through GuiManager.
 */
using UnityEngine.UI;
using PlayerModule = HSingleton<garderel.PlayerModule>;

namespace garderel.LSharpScript
{
    public partial class DailySignRuleFrame : ILSharpScript
    {
        public Text bg_title;
        public Button close;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            bg_title = transform.Find("bg/@title").GetComponent<Text>();
            close = transform.Find("@close").GetComponent<Button>();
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
            // Components load before base.OnInitialize, so close is bound when its listener is
            // attached below.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            close.onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
        }
    }
}
