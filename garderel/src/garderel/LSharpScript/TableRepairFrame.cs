/*
 * Small popup that closes through its close button or through an ad button. The ad button also
 * records a table-kit click with HomeSceneManager, passing the id that was handed in through
 * DisPlay.
 */
using garderel.cfg;
using garderel.pps;
using Util;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Button = UnityEngine.UI.Button;

namespace garderel.LSharpScript {
    public class TableRepairFrame :ILSharpScript {
        public Button bg_close;//关闭界面
        public Button ad;
        public Text ad_Text;

        void __LoadComponet( UnityEngine.Transform transform ) {
            bg_close = transform.Find( "bg/@close" ).GetComponent<Button>( );
            ad = transform.Find( "@ad" ).GetComponent<Button>();
            ad_Text = transform.Find("@ad/@Text").GetComponent<Text>();
        }

        void __DoInit() {
        }

        void __DoUninit() {
        }

        void __DoShow() {
        }

        void __DoHide() {
        }
        /// <summary>
        /// Widgets are loaded and __DoInit runs before base.OnInitialize, and the click handlers
        /// are added after it.
        /// </summary>
        public override void OnInitialize( BehaviorWrapper api ) {
            __LoadComponet( api.transform );
            __DoInit();
            //------------------------------------------------------------------
            base.OnInitialize( api );
            bg_close.onClick.AddListener( ( ) => {
                GuiManager.Inst( ).HideFrame( api );
            } );
            ad.onClick.AddListener(()=>{
                GuiManager.Inst( ).HideFrame( api );
                HomeSceneManager.Inst().Record(CombatRequest.CType.CT_clickOnTableKit, m_mid);
            });
        }

        /// <summary>
        /// Id passed to the record call; it stays 0 until DisPlay sets it, so callers need to set
        /// it before the player can press the ad button.
        /// </summary>
        private int m_mid;
        public void DisPlay( int mid) {
            m_mid = mid;
        }
    }
}
