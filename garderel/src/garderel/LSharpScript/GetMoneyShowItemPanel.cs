/*
 * List entry for one ExchangeRMBRecordsNotify.Record. SetValue looks up the wxdakuan row by the
 * record's mId, then shows the record time as a date and the row's renminbi amount divided by
 * 10000. OnInitialize resolves the widgets by path and attaches a click listener with an empty
 * body to Btn.
 */
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using Util;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace garderel.LSharpScript
{
    public class GetMoneyShowItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text TimeText;
        public UnityEngine.UI.Text NumText;
        public UnityEngine.UI.Button Btn;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            TimeText = transform.Find("@TimeText").GetComponent<UnityEngine.UI.Text>();
            NumText = transform.Find("@NumText").GetComponent<UnityEngine.UI.Text>();
            Btn = transform.Find("@Btn").GetComponent<UnityEngine.UI.Button>();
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
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
            this.Btn.onClick.AddListener(() =>
            {

            });
        }

        private void SetValue(ExchangeRMBRecordsNotify.Record record)
        {
            var wxdaKuan = CSingleton<garderel.tab.wxdakuan>.Inst().Find(record.mId);
            // record.time is added as seconds to TimerManager.twepoch, so the displayed moment is
            // counted from that epoch value.
            this.TimeText.text = TimerManager.twepoch.AddSeconds(record.time).ToString();
            // Multiplying by 1.000f forces float division, so 25000 shows as 2.5 instead of
            // integer 2.
            this.NumText.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, wxdaKuan.renminbi * 1.000f / 10000);
        }

    }
}
//end
