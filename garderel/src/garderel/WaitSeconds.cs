/*
 * A coroutine wait that finishes once a timer clock passes a deadline. It is built only through
 * the Delay helpers.
 */
using System.Collections;
using UnityEngine;
using Util;

namespace garderel
{
    public class WaitSeconds : IYieldInstruction
    {
        private TimeType m_timeType;
        private float m_endMs;
        WaitSeconds(float sec, TimeType timeType)
        {
            m_timeType = timeType;
            // The deadline is in milliseconds: 2 seconds started at 500 ms gives 2500.
            m_endMs = sec * 1000 + TimerManager.Inst().TimeGet(m_timeType);
        }
        public bool done
        {
            get
            {
                float time = TimerManager.Inst().TimeGet(m_timeType);
                // A negative clock reading also ends the wait.
                return time > m_endMs || time < 0;
            }
        }

        /// <summary>
        /// A zero or negative delay still yields once, so the caller resumes a frame later.
        /// </summary>
        public static IEnumerator Delay(float delaySec, TimeType timeType = TimeType.Time)
        {
            if (delaySec > 0)
            {
                yield return new WaitSeconds(delaySec, timeType);
            } else
            {
                yield return null;
            }
        }

        /// <summary>
        /// The action always runs after at least one yield, never synchronously.
        /// </summary>
        public static IEnumerator Delay(System.Action action, float delaySec, TimeType timeType = TimeType.Time)
        {
            if (delaySec > 0)
            {
                yield return new WaitSeconds(delaySec, timeType);
                action();
            }
            else
            {
                yield return null;
                action();
            }
        }

    }
}
