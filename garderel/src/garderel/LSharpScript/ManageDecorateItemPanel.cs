/*
 * Shows one decoration category as a titled, scrollable list of DecorateEquipItemPanel entries.
 * OnInitialize binds the list's item template to that script before the list's own initialization,
 * and each later lifecycle step is forwarded to the list. SetValue filters the page's items, feeds
 * the remaining ones to the list, stops scrolling and pins the list to the left edge. CheckInner
 * lets a caller learn whether a drag in a given direction over this entry's viewport belongs to
 * its scroll.
 */
using garderel.LSharpScript;
using System.Collections.Generic;
using Util;
using UnityEngine;
using UnityEngine.UI;
using garderel.cfg;
using garderel.pps;
using UnityEngine.EventSystems;

namespace garderel.LSharpScript
{
    public class ManageDecorateItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text name;
        public GuiScroll bg_clip;
        public LSharpListSuper bg_clip_list;

        private RectTransform m_rc;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            name = transform.Find("@name").GetComponent<UnityEngine.UI.Text>();
            bg_clip = transform.Find("bg/@clip").GetComponent<GuiScroll>();
            bg_clip_list = transform.Find("bg/@clip/@list").GetComponent<LSharpListSuper>();
        }

        private void __DoInit()
        {
            bg_clip_list.OnInitialize();
        }

        private void __DoUninit()
        {
            bg_clip_list.OnUnInitialize();
        }

        private void __DoShow()
        {
            bg_clip_list.OnShow();
        }

        private void __DoHide()
        {
            bg_clip_list.OnHide();
        }


        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            // This must come before __DoInit, so that the list's OnInitialize runs with the
            // template already set.
            bg_clip_list.listItem = ILSharpWrapper.load(typeof(DecorateEquipItemPanel).Name);
            __DoInit();
            base.OnInitialize(api);

            // Cached once here; SetValue uses it to reset the list's horizontal position.
            m_rc = bg_clip_list.transform as RectTransform;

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
            bg_clip.StopMovement();
        }

        public override void OnHide()
        {
            __DoHide();
            base.OnHide();
        }

        public void SetValue(DecoratePage centerPage)
        {
            name.text = centerPage.type;
            List<EquipType> values = new List<EquipType>();
            for (int i = 0; i < centerPage.items.Count; i++)
            {
                // Items whose lv is 0 or below are skipped, so levels 0, 1 and 3 produce two
                // entries. Each entry pairs the item with the page's mId.
                if (centerPage.items[i].lv > 0)
                    values.Add(new EquipType() { lv = centerPage.items[i], mId = centerPage.mId });
            }
            bg_clip.StopMovement();
            bg_clip_list.SetValues(values.ToArray());

            // Puts the list's left edge at inset 0 from its parent while keeping its current
            // width, so each new page starts at the beginning of the scroll.
            m_rc.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, m_rc.sizeDelta.x);
        }

        /// <summary>
        /// 检查list的范围，每次上下划的时候都调用这个函数，保证那个对象能找到
        /// </summary>
        public GuiScroll CheckInner(PointerEventData ev, GuiScroll.MoveType dir)
        {
            // Both conditions must hold: moveType must equal dir, and the pointer must be inside
            // viewRect as seen from the press camera. Otherwise the method returns null.
            if(bg_clip.moveType == dir && RectTransformUtility.RectangleContainsScreenPoint(bg_clip.viewRect, ev.position, ev.pressEventCamera))
            {
                return bg_clip;
            }
            return null;
        }
    }
}
//end
