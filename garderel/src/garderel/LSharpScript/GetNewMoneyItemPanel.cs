/*
 * Selectable list entry for a wxdakuan record. A click casts the wrapper to LSharpItemPanel and
 * calls Select on it. SetValue stores the record, writes renminbi divided by m_exchangeMoney into
 * Text1 through the LvlUp_Drop format, and writes the record's des into Image_type.
 */
using garderel.cfg;
using garderel.LSharpScript;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    /// <summary>
    /// 领取奖励page
    /// </summary>
    public class GetNewMoneyItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text Text1;
        public UnityEngine.UI.Text Image_type;
        /// <summary>
        /// Declared as float so the division in SetValue is done in floating point; a renminbi of
        /// 25000 becomes 2.5.
        /// </summary>
        public const float m_exchangeMoney = 10000;
        private wxdakuan m_wxdakuan;
        private void __LoadComponet(UnityEngine.Transform transform)
        {
            Text1 = transform.Find("@Text1").GetComponent<UnityEngine.UI.Text>();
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
            // This relies on the wrapper being an LSharpItemPanel. For any other wrapper the as
            // cast yields null and the Select call throws.
            api.GetComponent<Button>().onClick.AddListener(() =>
            {
                (api as LSharpItemPanel).Select();
            });
        }
        public void SetValue(wxdakuan wxdakuan)
        {
            m_wxdakuan = wxdakuan;
            this.Text1.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, m_wxdakuan.renminbi / m_exchangeMoney);
            this.Image_type.text = m_wxdakuan.des;
        }

    }
}
