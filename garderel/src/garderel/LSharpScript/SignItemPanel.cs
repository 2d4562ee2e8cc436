/*
 * Binds the child widgets of one sign-in reward cell to public fields when the script is
 * initialized. The lookup runs before base initialization, and the other lifecycle hooks are
 * empty.
 */
using DeJson;
using garderel.pps;
using Util;
using UnityEngine;
using garderel.tab;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
public class SignItemPanel : ILSharpScript
{
    public Text day;
    public Image awardTip;
    public Image quality;
    public Image quality_icon;
    public Text quality_count;
    public Image got;
        private void __LoadComponet(Transform transform)
        {
            this.day = transform.Find("@day").GetComponent<Text>();
            this.awardTip = transform.Find("@awardTip").GetComponent<Image>();
            this.quality = transform.Find("@quality").GetComponent<Image>();
            this.quality_icon = transform.Find("@quality/@icon").GetComponent<Image>();
            this.quality_count = transform.Find("@quality/@count").GetComponent<Text>();
            this.got = transform.Find("@got").GetComponent<Image>();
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
            this.__LoadComponet(api.transform);
            this.__DoInit();
            base.OnInitialize(api);
        }
    }
}
