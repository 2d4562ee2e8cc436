/*
 * Holds a description text and runs a callback handed to SetDelegater. SetDelegater keeps the
 * callback in m_ok and also in m_whenNorm. OnUpdate then invokes m_whenNorm once and clears it, so
 * each call runs its callback exactly once, right away.
 */
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class ReconnectFrame : ILSharpScript
    {
        public UnityEngine.UI.Text Image_des;
        private System.Action m_ok;
        
        private System.Action m_whenNorm;

        void __LoadComponet(UnityEngine.Transform transform)
        {
            Image_des   = transform.Find("Image/@des").GetComponent<UnityEngine.UI.Text>();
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
            base.OnInitialize(api);

            __LoadComponet(api.transform);
        }
        
        public void SetDelegater(System.Action ok)
        {
            m_ok = ok;
            m_whenNorm = m_ok;
            
            OnUpdate();
        }
        
        private void OnUpdate()
        {
            // A null callback does nothing; after the call m_whenNorm is null again, while m_ok
            // still holds the callback.
            if (m_whenNorm != null)
            {
                m_whenNorm();
                m_whenNorm = null;
            }
        }
    }
}
