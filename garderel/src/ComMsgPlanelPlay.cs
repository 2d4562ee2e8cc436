/*
 * Shows a panel when enabled, lets OnPlay start its DOTween animations, and hides the panel and
 * rewinds the animations once time seconds have passed.
 */
using DG.Tweening;
using UnityEngine;
using Util;

public class ComMsgPlanelPlay : MonoBehaviour
{
    public DOTweenAnimation[] m_animation;

    public float time;

    //计时器
    private float m_time;

    // 播放动效
    public void OnPlay()
    {
        for (int i = 0; i < m_animation.Length; i++)
        {
            m_animation[i].DOPlay();
        }
    }

    private void OnEnable()
    {
        // Resetting here means every re-enable restarts the countdown.
        m_time = 0f;
        UnityHelper.Show(transform, false);
    }

    private void Update()
    {
        if (m_time >= time)
        {
            UnityHelper.Hide(transform, false);
            // 动画归至原点
            for (int i = 0; i < m_animation.Length; i++)
            {
                m_animation[i].DORewind();
            }
        }
        else
        {
            m_time += Time.deltaTime;
        }
    }
}
