/*
 * Selectable list entry for a wxdakuan record. A click calls Select on the owning LSharpItemPanel
 * wrapper. SetValue writes the renminbi amount divided by 10000 into Text1 via the LvlUp_Drop
 * format, hides Text2, and shows the record's des in Image_type. OnShow and OnHide only forward to
 * the base class.
 */
using garderel.cfg;
using garderel.LSharpScript;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    /// <summary>
    /// 邀请page
    /// </summary>
    public class InviteMoneyItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text Text1;
        public UnityEngine.UI.Text Text2;
        public UnityEngine.UI.Text Image_type;
        private wxdakuan m_wxdakuan;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            Text1 = transform.Find("@Text1").GetComponent<UnityEngine.UI.Text>();
            Text2 = transform.Find("@Text2").GetComponent<UnityEngine.UI.Text>();
            Image_type = transform.Find("Image/@type").GetComponent<UnityEngine.UI.Text>();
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
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
                (api as LSharpItemPanel).Select();
            });
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }
        public void SetValue(wxdakuan wxdakuan)
        {
            m_wxdakuan = wxdakuan;
            // The 10000f literal makes the division floating point, so a renminbi of 5000 shows as
            // 0.5 rather than 0.
            this.Text1.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, m_wxdakuan.renminbi / 10000f);
            // Text2 is hidden on every SetValue call, and nothing in this class shows it again.
            UnityHelper.Hide(Text2);
            this.Image_type.text = wxdakuan.des;
        }

    }
}
