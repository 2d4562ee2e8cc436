/*
 * Holds display settings for a UI frame that are set in the Unity inspector: whether it is
 * transparent to messages, fullscreen, top-most or first-level, whether it releases itself, and
 * which display animation it plays.
 */
using UnityEngine;

public class FrameParam : MonoBehaviour
{
#region 数据成员
    public bool transparentMessage = false;//设置为true,则打开本频道时讯息不会关闭(用作浮动层频道)
    public bool fullscreen = false;
    public bool autoRelease;
    public bool firstLevelFrame;
	public bool topMost = false;
    public DisplayAnim displayAnim = DisplayAnim.None;

    /// <summary>
    /// 当第二层页面以下(topMost == false)时，是否需要隐藏动画由于声音问题, 隐藏动画中有声音的可以把这个关闭
    /// </summary>
    public bool hideAnimEnable;

    public enum DisplayAnim
    {
        None,
        FirstLevelFrame,
        PopFrame
    }
#endregion
}
