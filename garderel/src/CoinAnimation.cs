/*
 * Animates a currency Text counting up to a new total that has already been written into it.
 */
using garderel;
using UnityEngine;
using UnityEngine.UI;
using Util;

/// <summary>
/// 加钻石和金币时的数字跳动
/// </summary>
public class CoinAnimation : MonoBehaviour
{
    // 持有ui Text【当前钻石和金币数量】
    public Text currency;

    //等待时间
    public float WaitTime;

    //跳动总次数
    public int ChangeCount = 10;

    //跳动速度
    public float spaceTime = 0.08f;

    private int oldCoin;

    private CoroutineHelper m_coroutineHelper = new CoroutineHelper();

    /// <summary>
    /// 用来变化的gold和diamond的changge的数量
    /// </summary>
    /// <param name="coinValue">增加的数量</param>
    public void GoldCoinChangeShow(int coinValue)
    {
        m_coroutineHelper.StartCoroutine(ShowCoinAnim(coinValue), null, true);
    }

    // 延时
    private System.Collections.IEnumerator ShowCoinAnim(int coinValue)
    {
        // 当前的金币数
        int newCoin = int.Parse(currency.text);
        // 增加之前的金币数
        int basevalue = int.Parse(currency.text) - coinValue;
        // The text must already hold the new total. The start value is that total minus coinValue,
        // floored at 0, and int.Parse throws if the text is not an integer.
        oldCoin = basevalue > 0 ? basevalue : 0;

        yield return WaitSeconds.Delay(WaitTime, TimeType.Time);

        float lastGoldCount = oldCoin;
        // Each of the ChangeCount steps adds an equal float share, truncated for display. Going
        // from 100 to 150 in 10 steps shows 105, 110 and so on up to 150, one step every spaceTime
        // seconds after WaitTime.
        float onceAddCount = 1.0f / ChangeCount * (newCoin - lastGoldCount);

        for (int i = 0; i < ChangeCount; ++i)
        {
            yield return WaitSeconds.Delay(spaceTime, TimeType.Time);
            currency.text = ((int) (lastGoldCount += onceAddCount)).ToString();
        }
        // Setting the exact total at the end covers any float drift in the steps.
        currency.text = newCoin.ToString();
    }
}
