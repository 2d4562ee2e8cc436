/*
 * Shows one reward item as an icon and a count. Item pairs an item id with an amount. SetValue
 * takes one Item, resolves the icon from the first level of the item's table entry through
 * SpritesManager, and clears both widgets when it is given null.
 */
using garderel.cfg;
using garderel.tab;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
    /// <summary>
    /// Item id and amount passed to AwardItemPanel.SetValue.
    /// </summary>
    public class Item
    {
        public int mId;
        public int count;
    }

    public class AwardItemPanel : ILSharpScript
    {
        public Image icon;
        public Text count;
        public Image unlock;
        Item m_dp;
        public Text name;
        private RectTransform m_cachedRc;
        void __LoadComponet(Transform transform)
        {
            icon = transform.Find("@icon").GetComponent<Image>();
            count = transform.Find("@count").GetComponent<Text>();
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
            // The name label is optional: it is set only when a child called "name" exists and
            // otherwise stays null.
            var transform = api.transform.Find("name");
            if (transform)
            {
                name = transform.GetComponent<Text>();
            }
            // The cast requires the root to be a RectTransform.
            m_cachedRc = (RectTransform) api.transform;

        }

        public void SetValue(Item dp)
        {
            m_dp = dp;
            // Unity's object truth test, so an unassigned unlock image is skipped.
            if (unlock)
            {
                UnityHelper.Hide(unlock, true);
            }

            if (m_dp != null)
            {
                // A count of zero or less shows no number: count 0 leaves the label empty, while 3
                // shows "3".
                count.text = m_dp.count > 0 ? m_dp.count.ToString() : string.Empty;
                // The icon comes from the first level's icon in the item table entry for mId.
                icon.sprite = Singleton<SpritesManager>.Inst().Find(CSingleton<tab.item>.Inst().Find(m_dp.mId).levels[0].icon);
               
            }
            else
            {
                icon.sprite = null;
                count.text = string.Empty;
            }
        }

        public void OnPointerClick()
        {
            
           
        }
    }
}
