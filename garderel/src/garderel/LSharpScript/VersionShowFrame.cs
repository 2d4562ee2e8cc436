/*
 * Shows the version text and two buttons that open the user agreement and privacy policy pages in
 * the system browser through Application.OpenURL. The close button hides the frame.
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

namespace garderel.LSharpScript {
    public class VersionShowFrame:ILSharpScript {
        public Text bg_ShowVersion;
        public Button close;

	    public Button ShowText_user;
	    public Button ShowText_preson;

        void __LoadComponet(Transform transform)
        {
            bg_ShowVersion = transform.Find("bg/@ShowVersion").GetComponent<Text>();
            close = transform.Find("@close").GetComponent<Button>();
            ShowText_user = transform.Find("ShowText/@user").GetComponent<Button>();
            ShowText_preson = transform.Find("ShowText/@preson").GetComponent<Button>();
        }

        void __DoInit( ) {
        }
        void __DoUninit() {
        }
        void __DoShow() {
        }
        void __DoHide() {
        }

        public override void OnInitialize( BehaviorWrapper api ) {
            __LoadComponet( api.transform );
            __DoInit();
            //------------------------------------------------------------------
            base.OnInitialize( api );
            close.onClick.AddListener( ( ) => {
                    GuiManager.Inst().HideFrame(api);
                    } );
	        ShowText_user.onClick.AddListener(() =>
		        {
			        Application.OpenURL(GamePath.userAgreementURL);
		        });
	        ShowText_preson.onClick.AddListener(() =>
		        {
			        Application.OpenURL(GamePath.privacyPolicyURL);
		        });
        }

        public override void OnShow()
        {
            base.OnShow();
            // The text is read again on each show, after base.OnShow, rather than once at
            // initialization.
            bg_ShowVersion.text = CodeStr.StrValue(ClientErrorCode.Preson_version);
        }
    }
}
