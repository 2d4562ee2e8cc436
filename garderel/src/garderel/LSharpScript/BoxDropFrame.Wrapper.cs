/*
 * Binds the box-drop frame's item image, count text and close image by child path, then wires its
 * lifecycle. Initialization loads those components, runs the empty init hook and makes a click on
 * the root's Button hide this frame through GuiManager.
 */
using UnityEngine.UI;
using PlayerModule = HSingleton<garderel.PlayerModule>;

namespace garderel.LSharpScript
{
    public partial class BoxDropFrame : ILSharpScript
    {
        public Image ItemSprite_ItemShow;
        public Text NumShow;
        public Image close;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            // Each path must match the prefab hierarchy, because Find returns null for a missing
            // child and GetComponent on null then throws.
            ItemSprite_ItemShow = transform.Find("ItemSprite/@ItemShow").GetComponent<Image>();
            NumShow = transform.Find("@NumShow").GetComponent<Text>();
            close = transform.Find("@close").GetComponent<Image>();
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
            base.OnInitialize(api);
            __LoadComponet(api.transform);
            __DoInit();
            // The root object itself must carry a Button, so a click anywhere on it closes the
            // frame.
            api.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                GuiManager.Inst().HideFrame(api);
            });
        }
        public override void OnUnInitialize()
        {
            __DoUninit();
            base.OnUnInitialize();
        }
        public override void OnShow()
        {
            base.OnShow();
            __DoShow();
        }
        public override void OnHide()
        {
            // Teardown runs the local hook before the base call, while OnShow runs the base call
            // first.
            __DoHide();
            base.OnHide();
        }
    }
}
