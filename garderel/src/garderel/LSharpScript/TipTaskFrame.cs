/*
 * Tip popup with an icon, name, count and description under bg; the whole frame acts as a button
 * that hides the tip, by frame name, when clicked.
 */
using Object = UnityEngine.Object;
using garderel.pps;
using Util;
using DG.Tweening;
using UnityEngine.UI;
using garderel.cfg;
using garderel.tab;
using UnityEngine;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;

namespace garderel.LSharpScript {
    public class TipTaskFrame:ILSharpScript {
        public Image bg_icon;
        public Text bg_name;
        public Text bg_count;
        public Text bg_des;
        void __LoadComponet( Transform transform ) {
            bg_icon = transform.Find( "bg/@icon" ).GetComponent<Image>( );
            bg_name = transform.Find( "bg/@name" ).GetComponent<Text>( );
            bg_count = transform.Find( "bg/@count" ).GetComponent<Text>( );
            bg_des = transform.Find( "bg/@des" ).GetComponent<Text>( );
        }
        void __DoInit() {
        }
        void __DoUninit() {
        }
        void __DoShow() {
        }
        void __DoHide() {
        }
        public override void OnInitialize( BehaviorWrapper api ) {
            base.OnInitialize( api );
            __LoadComponet( api.transform );
            // Needs a Button component on the frame root itself, so a click anywhere on the frame
            // closes the tip.
            api.GetComponent<Button>().onClick.AddListener(()=>{
                    GuiManager.Inst().HideFrame(api.name);
                    });
        }

        public void DisplayItem(cfg.item itemCfg)
        {

        }
    }
}
