/*
 * Base for interface frames that reads its display settings from an optional FrameParam component.
 * In Awake it makes sure the frame has a GraphicRaycaster, adding one when the object lacks it.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel.LSharpScript
{
public class LSharpFrame : LSharpAPI, IGuiFrame
{
        GraphicRaycaster _raycaster;
        public GraphicRaycaster raycaster
        {
            get { return _raycaster; }
            private set { _raycaster = value; }
        }

        /// <summary>
        /// Cached in Awake and may be null; in that case every setting property below falls back to
        /// false or DisplayAnim.None.
        /// </summary>
        FrameParam fp;       // param

        public bool TransparentMessage
        {
            get { return fp ? fp.transparentMessage : false; }
        }

        public bool Fullscreen
        {  // 是否全屏
            get { return fp ? fp.fullscreen : false; }
        }

        public bool AutoRelease
        {  // 自动释放
            get { return fp ? fp.autoRelease : false; }
        }

        public bool FirstLevelFrame
        { // 第一级界面
            get { return fp ? fp.firstLevelFrame : false; }
        }

        public bool TopMost
        { // 置顶
            get { return fp ? fp.topMost : false; }
        }

        public FrameParam.DisplayAnim displayAnim
        {  // 显示模式
            get { return fp ? fp.displayAnim : FrameParam.DisplayAnim.None; }
        }

        public bool hideAnimEnable
        {  // 隐藏模式
            get { return fp ? fp.hideAnimEnable : false; }
        }

        /// <summary>
        /// Must run before the properties or the raycaster are read, since both fields are set only
        /// here.
        /// </summary>
        protected void Awake()
        {
            fp = GetComponent<FrameParam>();
            _raycaster = transform.GetComponent<GraphicRaycaster>();
            if (!_raycaster)
            {
                _raycaster = transform.gameObject.AddComponent<GraphicRaycaster>();
            }
        }
}
}
