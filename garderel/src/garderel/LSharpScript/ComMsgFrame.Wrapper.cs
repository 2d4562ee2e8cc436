/*
 * Drives an on-screen message layer with three channels: a timed warning, floating award messages
 * and a scrolling notice marquee. Initialization clones five ComMsgPanel items under the award
 * container and records the notice mask width. Showing registers a per-frame Update and a 1000
 * timer, and hiding removes both. Update hides the warning once its deadline passes and gives each
 * floating message from ComMsgModule to the next cached panel. OnTimer asks for a new horse tip
 * only when none is playing, because the tweener's stop callback clears m_horseTips.
 */
using garderel.cfg;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Util.Extention;

namespace garderel.LSharpScript
{
    public class ComMsgFrame : ILSharpScript
    {
        public Image warning;
        public Text warning_des;
        public RectTransform award;
        public Image notice;
        public Image notice_mask;
        public Tweener notice_mask_tweener;
        public Text notice_mask_tweener_des;
        public Image notice_mask_tweener_des_emo;
        public Image notice_mask_tweener_des_voice;

        /// <summary>
        /// Counts panels used. Taken modulo the cache length, it picks the next panel, so with five
        /// panels the sixth message reuses the first.
        /// </summary>
        private int m_cacheIndex = 0;
        private ComMsgPanel[] m_cache = new ComMsgPanel[5];
        /// <summary>
        /// Time.time at which the warning hides; -1 means no warning is pending.
        /// </summary>
        private float m_warningEndAt = -1;
        /// <summary>
        /// The tip now scrolling. While it is non-null, OnTimer asks for no new tip.
        /// </summary>
        private HorseTips m_horseTips;
        /// <summary>
        /// Visible width of the notice mask, used to decide whether and how far the text must
        /// scroll.
        /// </summary>
        private float m_clipWidth;
        private void __LoadComponet(Transform transform)
        {
            warning = transform.Find("@warning").GetComponent<Image>();
            warning_des = transform.Find("@warning/@des").GetComponent<Text>();
            award = transform.Find("@award").GetComponent<RectTransform>();
            notice = transform.Find("@notice").GetComponent<Image>();
            notice_mask = transform.Find("@notice/@mask").GetComponent<Image>();
            notice_mask_tweener = transform.Find("@notice/@mask/@tweener").GetComponent<Tweener>();
            notice_mask_tweener_des = transform.Find("@notice/@mask/@tweener/@des").GetComponent<Text>();
            notice_mask_tweener_des_emo = transform.Find("@notice/@mask/@tweener/@des/@emo").GetComponent<Image>();
            notice_mask_tweener_des_voice = transform.Find("@notice/@mask/@tweener/@des/@voice").GetComponent<Image>();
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
            base.OnInitialize(api);
            __LoadComponet(api.transform);
            var template = ILSharpWrapper.load(typeof(ComMsgPanel).Name);
            for (int i = 0; i < m_cache.Length; i++)
            {
                // Each clone is placed with award and hidden at once, so panels stay invisible
                // until a message is displayed on them.
                var clone = UnityHelper.CloneGameObject(template.gameObject, template.name);
                UnityHelper.Show(clone.transform, award);
                UnityHelper.Hide(clone.transform, false);
                m_cache[i] = clone.GetComponent<LSharpItemPanel>().As<ComMsgPanel>();
            }
            m_clipWidth = notice_mask.rectTransform.sizeDelta.x;
            // Clearing the tip when the scroll stops is what lets the next OnTimer tick fetch
            // another one.
            notice_mask_tweener.onStop.Add(() => { m_horseTips = null; });
        }
        public override void OnShow()
        {
            base.OnShow();
            TimerManager.Inst().onFrameUpdate.Add(Update);
            TimerManager.Inst().Add(OnTimer, 1000);
        }
        public override void OnHide()
        {
            TimerManager.Inst().onFrameUpdate.Rmv(Update);
            TimerManager.Inst().Remove(OnTimer);
            base.OnHide();
        }

        public void Warning(string text)
        {
            UnityHelper.Show(warning, false);
            // A new warning replaces the text and resets the deadline to three seconds from now.
            m_warningEndAt = Time.time + 3;
            warning_des.text = text;
        }

        private void Update()
        {
            if (m_warningEndAt > 0 && Time.time > m_warningEndAt)
            {
                m_warningEndAt = -1;
                UnityHelper.Hide(warning);
            }

            var floating = ComMsgModule.Inst().FloatingQuery();
            // Only one floating message is taken per frame.
            if (floating != null)
                m_cache[m_cacheIndex++ % m_cache.Length].Display(floating);
        }
        private void OnTimer()
        {
            if (m_horseTips == null)
            {
                m_horseTips = ComMsgModule.Inst().HorseQuery();
                // The notice panel is visible only while a tip was found.
                UnityHelper.ShowHide(notice, m_horseTips != null, false);
                if (m_horseTips != null)
                {
                    notice_mask_tweener_des.text = m_horseTips.result;
                    var width = notice_mask_tweener_des.preferredWidth + 1;
                    notice_mask_tweener_des.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    var tweener = notice_mask_tweener.GetImpl<Tweener.TweenerPosition>();
                    tweener.from = Vector3.zero;
                    // With a 200-wide mask and 500-wide text, the text moves from 0 to -300 over
                    // (500-200)*0.01+3 = 6 seconds. Text that fits stays in place for 3 seconds.
                    if (width > m_clipWidth)
                    {
                        tweener.to = new Vector3(m_clipWidth - width, 0, 0);
                        notice_mask_tweener.duration = (width - m_clipWidth) * 0.01f + 3;
                    }
                    else
                    {
                        tweener.to = Vector3.zero;
                        notice_mask_tweener.duration = 3;
                    }
                    notice_mask_tweener.Play();
                }
            }
        }
    }
}
