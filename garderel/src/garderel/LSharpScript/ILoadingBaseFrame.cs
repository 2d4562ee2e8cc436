/*
 * Gives loading screens a timed auto-hide: showing the frame subscribes OnUpdate to the per-frame
 * timer and clears the deadline, HideAtTime sets a Time.time deadline, and hiding unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using UnityEngine.SceneManagement;
using config;
using UnityEngine.Playables;
using garderel;


namespace garderel.LSharpScript
{
    /// <summary>
    /// ILoadingBaseFrame
    /// </summary>
    public abstract class ILoadingBaseFrame : ILSharpScript, ILoadingFrame
    {
        protected abstract Text tipText { get; }

		public override void OnShow()
		{
			base.OnShow ();

			TimerManager.Inst ().onFrameUpdate.Add (OnUpdate);
			// A zero deadline means no auto-hide, so a reshown frame stays up until HideAtTime is
			// called again.
			m_hideTime = 0;
			m_waitReconn = false;
		}

		public override void OnHide()
		{
			TimerManager.Inst ().onFrameUpdate.Rmv (OnUpdate);
			base.OnHide ();
		}

		protected virtual void OnUpdate()
		{
			// For example HideAtTime(Time.time + 2) hides the frame about two seconds later, but
			// not while m_waitReconn is true.
			if (!m_waitReconn && m_hideTime > 0 && Time.time >= m_hideTime) {
				GuiManager.Instance.HideFrame (this.api.name);
			}
		}

		private void OnWaitReconn(bool waitReconn)
		{
			m_waitReconn = waitReconn;
		}
		public virtual void HideAtTime(float time)
		{
			m_hideTime = time;
		}

		protected float m_hideTime;
		protected bool m_waitReconn = false;
    }
}
