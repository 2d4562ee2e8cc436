/*
 * Runs two client-side queues. System notices for a scrolling marquee live in m_msg, which is
 * cleared on login, and HorseQuery rotates through them. Floating item or text tips are queued by
 * the Display overloads and popped by FloatingQuery. Each tip's startAt is set at least 0.2 s
 * after the startAt of the tip at the tail of the queue, so tips appear staggered. FloatingQuery
 * pops the front tip only once Time.time has passed its startAt.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace garderel
{
    internal class HorseTips
    {
        public ComMsgModule.NoticeType type;
        public string result;
        public int emo;
    }

    internal class ComMsgModule : HSingleton<ComMsgModule>, IModule
    {
        public void OnLogin()
        {
            m_msg.Clear();
        }

        public void OnLogout()
        {
        }

        public void OnMainEnter()
        {
        }

        public void OnMainExit()
        {
        }

        public enum Type
        {
            Coin = CC.ItemCoin1,
            Diamand = CC.ItemMoney2,
        }

        public enum NoticeType
        {
            None,
            Sys
        }

        private class ComMsg
        {
            public NoticeType type;
            public string msg;
            public long createTime;
            public long timeEndAt;
        }

        private LinkedList<ComMsg> m_msg = new LinkedList<ComMsg>();

        private LinkedList<FloatingTips> m_tips = new LinkedList<FloatingTips>();

        /// <summary>
        /// Each of the Count iterations removes the head, and only unexpired Sys notices are
        /// re-added at the tail, so expired notices and other types are dropped. A returned notice
        /// has createTime pushed 30000 ms ahead so it is not shown again for 30 s; for example, at
        /// nowMs 100000 it becomes 130000. Returning early leaves the remaining notices in rotated
        /// order.
        /// </summary>
        public HorseTips HorseQuery()
        {
            long nowMs = TimerManager.Inst().serverTimeMs;
            for (int n = m_msg.Count; n > 0; --n)
            {
                ComMsg msg = m_msg.First.Value;
                m_msg.RemoveFirst();
                switch (msg.type)
                {
                    case NoticeType.Sys:
                        {
                            if (msg.timeEndAt > nowMs)
                            {
                                m_msg.AddLast(msg);
                                if (nowMs >= msg.createTime)
                                {
                                    msg.createTime = nowMs + 30000;
                                    return new HorseTips() { type = msg.type, result = msg.msg };
                                }
                            }
                            break;
                        }
                }
            }
            return null;
        }

        //----------------------------------------------------
        // 浮动文本
        //----------------------------------------------------
        public void Display(int mId, int count, int mId2, int count2, float delaySec = 0f)
        {
            // Item tips show the icon of the config's first level and "x" plus the count. The tip
            // goes to the front while startAt is spaced from the tail. For example, with Time.time
            // 10, no delay and a tail startAt of 10.5, startAt is max(10, 10.7) = 10.7.
            cfg.item first = tab.item.Inst().Find(mId);
            cfg.item second = tab.item.Inst().Find(mId2);
            m_tips.AddFirst(new FloatingTips()
            {
                icon = first.levels[0].icon,
                text = "x" + count,
                startAt = (m_tips.Count > 0 ? Mathf.Max(Time.time + delaySec, m_tips.Last.Value.startAt + 0.2f) : Time.time + delaySec),
                icon2 = second.levels[0].icon,
                text2 = "x" + count2
            });
        }

        /// <summary>
        /// Reads dps[0] and dps[1], so the list needs at least two slots. The second item shows
        /// only when both are non-null, and nothing is queued when dps[0] is null.
        /// </summary>
        public void Display(IList<_item> dps, float delaySec = 0f)
        {
            if (dps[0] != null && dps[1] != null)
                Display(dps[0].id, dps[0].count, dps[1].id, dps[1].count, delaySec);
            else if (dps[0] != null)
            {
                cfg.item first = tab.item.Inst().Find(dps[0].id);
                m_tips.AddFirst(new FloatingTips()
                {
                    icon = first.levels[0].icon,
                    text = "x" + dps[0].count,
                    startAt = (m_tips.Count > 0 ? Mathf.Max(Time.time + delaySec, m_tips.Last.Value.startAt + 0.2f) : Time.time + delaySec)
                });
            }
        }

        public void Display(int mId, int count, float delaySec = 0f)
        {
            cfg.item itemCfg = tab.item.Inst().Find(mId);
            m_tips.AddFirst(new FloatingTips()
            {
                icon = itemCfg.levels[0].icon,
                text = "x" + count,
                startAt = (m_tips.Count > 0 ? Mathf.Max(Time.time + delaySec, m_tips.Last.Value.startAt + 0.2f) : Time.time + delaySec)
            });
        }

        public void Display(string text, float delaySec = 0f)
        {
            // A text-only tip carries an empty icon.
            Display(string.Empty, text, delaySec);
        }

        public void Display(string icon, string text, float delaySec = 0f)
        {
            // Text tips are appended at the tail, unlike item tips, which are added at the head.
            m_tips.AddLast(new FloatingTips()
            {
                icon = icon,
                text = text,
                startAt = (m_tips.Count > 0 ? Mathf.Max(Time.time + delaySec, m_tips.Last.Value.startAt + 0.2f) : Time.time + delaySec)
            });
        }

        /// <summary>
        /// Only the head is inspected, so a head that is not yet due holds back later tips even
        /// when theirs are due. Returns null when the queue is empty or the head is not due.
        /// </summary>
        public FloatingTips FloatingQuery()
        {
            var front = m_tips.First;
            if (front != null)
            {
                var tips = front.Value;
                if (Time.time > tips.startAt)
                {
                    m_tips.RemoveFirst();
                    return tips;
                }
            }
            return null;
        }
    }

    public class FloatingTips
    {
        public string icon;
        public string text;
        public float startAt;

        public string icon2;
        public string text2;
    }
}
