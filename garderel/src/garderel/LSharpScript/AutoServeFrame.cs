/*
 * Auto-serve popup. The remaining number of uses is the count in special table record 2 minus the
 * Auto count that PlayerModule reports as used. The label shows that number and is redrawn on
 * every player sync while the popup is visible. The ad button records a UseAuto combat request
 * when uses remain and otherwise shows string 10023.
 */
using UnityEngine;
using UnityEngine.UI;
using pps = garderel.pps;

namespace garderel.LSharpScript
{
    public class AutoServeFrame : ILSharpScript
    {
        public Button bg_close;
        public Text Text;
        public Button ad;
        public Text ad_Text;
        public Text time;

        void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<Button>();
            Text = transform.Find("@Text").GetComponent<Text>();
            ad = transform.Find("@ad").GetComponent<Button>();
            ad_Text = transform.Find("@ad/@Text").GetComponent<Text>();
            time = transform.Find("@time").GetComponent<Text>();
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
            __LoadComponet(api.transform);
            __DoInit();

            base.OnInitialize(api);
            ad.onClick.AddListener(() =>
            {
                //检查次数是够大于0
                if (CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.Auto).count  - HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.Auto) >0)
                {
                    Singleton<HomeSceneManager>.Inst().Record(pps.CombatRequest.CType.UseAuto, 0);
                }
                else
                {
                    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_CanNotGet), 0);
                }
            });
            bg_close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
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
            // Paired with the removal in OnHide. The direct call fills the label before the first
            // sync arrives.
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(OnDisplay);
            OnDisplay();
        }

        public override void OnHide()
        {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(OnDisplay);
            __DoHide();
            base.OnHide();
        }

      
        void OnDisplay()
        {
            var spe = CSingleton<tab.special>.Inst().Find((int)cfg.special.Type.Auto);
            // Uses the same count-minus-used formula as the ad button's check.
            Text.text = CodeStr.StrValue(ClientErrorCode.Double_Count,spe.count- HSingleton<PlayerModule>.Inst().GetSpecicalCount(cfg.special.Type.Auto));
        }

	}
}
