/*
 * Floating tip panel. Display fills the main text and an optional icon, shows or hides a second
 * row for extra text and an icon, makes the panel visible and plays its Tweener. A handler added
 * at initialization hides the panel when the tween stops, so each Display call shows the tip for
 * one run of the tween.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using Util;


namespace garderel.LSharpScript
{
    public class ComMsgPanel : ILSharpScript
    {
        public Image icon;
        public Text des;
        public Image TheOther;
        public Image TheOther_icon;
        public Text TheOther_des;
        Tweener m_tweener;
        private void __LoadComponet(Transform transform)
        {
            icon = transform.Find("@icon").GetComponent<Image>();
            des = transform.Find("@des").GetComponent<Text>();
            TheOther = transform.Find("@TheOther").GetComponent<Image>();
            TheOther_icon = transform.Find("@TheOther/@icon").GetComponent<Image>();
            TheOther_des = transform.Find("@TheOther/@des").GetComponent<Text>();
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
            base.OnInitialize(api);
            __LoadComponet(api.transform);

            // Requires a Tweener on the root; the stop handler added here is what hides the panel
            // after each Display.
            m_tweener = api.GetComponent<Tweener>();
            m_tweener.onStop.Add(() =>
            {
                UnityHelper.Hide(api, false);
            });
        }

        public void Display(FloatingTips dp)
        {
            UnityHelper.Show(api, false);
            UnityHelper.ShowHide(TheOther, !string.IsNullOrEmpty(dp.text2),false);
            // When no icon name is given, the main icon is disabled rather than cleared, and its
            // sprite is replaced only when a name is given.
            icon.enabled = !string.IsNullOrEmpty(dp.icon);
            if (!string.IsNullOrEmpty(dp.icon))
            {
                icon.sprite = Singleton<SpritesManager>.Inst().Find( dp.icon);
            }

            if (!string.IsNullOrEmpty(dp.text2))
            {
                // Without icon2, the second row keeps the sprite it had last.
                if (!string.IsNullOrEmpty(dp.icon2))
                {
                    TheOther_icon.sprite = Singleton<SpritesManager>.Inst().Find(dp.icon2);
                }
                TheOther_des.text = dp.text2;

            }
            
            des.text = dp.text;
            // The tween plays only after all the content is set, so it runs with the new text.
            m_tweener.Play(true);
        }
    }
}
