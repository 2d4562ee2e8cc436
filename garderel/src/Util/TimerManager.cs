/*
 * Keeps an estimate of the server clock and a list of repeating callbacks, and Update advances
 * both. serverTimeMs is the last synced clock plus the real time elapsed since then. Each due
 * timer is rescheduled before its callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    // Frame and timer hub; the start calls Update once a frame. Server clocks are seconds since twepoch.
    public class TimerManager : Singleton<TimerManager>
    {
        public static readonly DateTime twepoch = Helper.FromClock(0);

        class Timer
        {
            public Action cb;
            public int periodMs;
            public float nextMs;
        }

        readonly List<Timer> m_timers = new List<Timer>();
        long m_syncMs;
        float m_syncAt;

        public readonly ParamActions onFrameUpdate = new ParamActions();
        public long serverTimeMs { get; private set; }
        public int deltaTimeMs { get; private set; }

        public TimerManager()
        {
            // The local clock stands in until the server's arrives.
            Synchronize(Helper.Clock(DateTime.UtcNow), 0, 0);
        }

        public void Synchronize(long clock, int hour, int minute)
        {
            // clock is in seconds. Storing milliseconds lets Update add elapsed real time
            // directly: clock 100 synced 2.5 s ago gives 102500.
            m_syncMs = clock * 1000;
            m_syncAt = Time.realtimeSinceStartup;
            serverTimeMs = m_syncMs;
        }

        public DateTime Now()
        {
            return twepoch.AddMilliseconds(serverTimeMs);
        }

        public float TimeGet(TimeType type)
        {
            return (type == TimeType.RealTime ? Time.realtimeSinceStartup : Time.time) * 1000;
        }

        public void Add(Action cb, int periodMs)
        {
            // Removing first keeps one timer per callback, so adding the same callback again
            // restarts its period instead of doubling it.
            Remove(cb);
            m_timers.Add(new Timer { cb = cb, periodMs = periodMs, nextMs = TimeGet(TimeType.Time) + periodMs });
        }

        public void Remove(Action cb)
        {
            m_timers.RemoveAll(t => t.cb == cb);
        }

        public void Update()
        {
            deltaTimeMs = (int)(Time.deltaTime * 1000);
            serverTimeMs = m_syncMs + (long)Math.Round((Time.realtimeSinceStartup - m_syncAt) * 1000d);
            onFrameUpdate.Fire();
            float now = TimeGet(TimeType.Time);
            // Iterating a copy lets callbacks add or remove timers. Contains skips timers removed
            // earlier in this frame, and the next due time counts from now, so a late frame causes
            // no catch-up calls.
            foreach (var t in m_timers.ToArray())
            {
                if (now >= t.nextMs && m_timers.Contains(t))
                {
                    t.nextMs = now + t.periodMs;
                    t.cb();
                }
            }
        }
    }
}
