/*
 * Lists the player's RMB exchange records in one scroll list with GetMoneyShowItemPanel rows and
 * has a close button. The list is refilled each time the frame is shown.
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
    public class UserGetMoneyShowFrame:ILSharpScript {
        public  LSharpListSuper Scr_control;//滚动码
        public Button close;//关闭界面
        void __LoadComponet( UnityEngine.Transform transform ) {
            Scr_control = transform.Find( "Scr/@control" ).GetComponent<LSharpListSuper>( );
            close = transform.Find( "@close" ).GetComponent<Button>( );
        }
        void __DoInit() {
            Scr_control.OnInitialize();
        }
        void __DoUninit() {
            Scr_control.OnUnInitialize();
        }
        void __DoShow() {
            Scr_control.OnShow();
        }
        void __DoHide() {
            Scr_control.OnHide();
        }
        public override void OnInitialize( BehaviorWrapper api ) {
            __LoadComponet( api.transform );
            // The row panel must be set before __DoInit initializes the list.
            Scr_control.listItem = load(typeof(GetMoneyShowItemPanel).Name);
            __DoInit();
            //------------------------------------------------------------------
            base.OnInitialize( api );
            close.onClick.AddListener( ( ) => {
                GuiManager.Inst().HideFrame(api);
            } );
        }

        public override void OnUnInitialize()
        {
            __DoUninit();
            base.OnUnInitialize();
        }

        public override void OnShow()
        {
            __DoShow();
            base.OnShow();
            // The records are copied into a new array after the list has been shown. Records added
            // while the frame stays open appear only on the next show, because nothing else in the
            // frame refills the list.
            Scr_control.SetValues(HSingleton<ExchangeRMBMoudle>.Inst().ExchangeRmbRecords.ToArray( ) );
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }
    }
}
