/*
 * Buff entry that looks up a single icon image under its background and attaches a click listener
 * to the Button on its root during initialization.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class BuffItemPanel : ILSharpScript
    {
        public Image bg_icon;

        void __LoadComponet(Transform transform)
        {
            bg_icon = transform.Find("bg/@icon").GetComponent<Image>();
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
            // Base initialization runs before the lookup here; the root must carry a Button, or
            // the listener cannot be attached.
            base.OnInitialize(api);
            __LoadComponet(api.transform);
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
            });
        }
    }
}
