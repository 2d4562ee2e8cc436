/*
 * Tab header for one day of the seven-day activity, holding label texts for its unselected and
 * selected looks and a red-dot marker; it only looks these up during initialization and leaves
 * filling them to its caller.
 */
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
    public class Activity7daysPageItemPanel : ILSharpScript
    {
        /// <summary>
        /// 没有选中的文字
        /// </summary>
        public Text norm_name;
        /// <summary>
        /// 选中的时候文字
        /// </summary>
        public Text select_name;
        
        /// <summary>
        /// 活动还有几天是红点
        /// </summary>
        public Transform point;
        
        void __LoadComponet(Transform transform)
        {
            norm_name = transform.Find("norm/@name").GetComponent<Text>();
            select_name = transform.Find("select/@name").GetComponent<Text>();
            // The marker is kept as a plain Transform, with no component lookup.
            point = transform.Find("@point");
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
            // Widgets are looked up before the base initialization runs.
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
        }
    }
}
