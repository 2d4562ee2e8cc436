/*
 * Sends game analytics through the TalkingData SDK classes, with TDGAKV carrying key and
 * numeric-value pairs for custom events. Initialize starts the session with the channel id read
 * from ADTopOn, so that singleton must be usable first, and UnInitialize ends the session. Most
 * reporting methods catch any exception and only log its message, so analytics failures do not
 * reach the caller; SetAccount, OnPurchase, OnUse and OnEvent have no such guard. UI and building
 * clicks are turned into named custom events through OnEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Util;
using Logger = Util.Logger;

public struct TDGAKV
{
    public TDGAKV(string key, long value)
    {
        this.key = key;
        this.value = value;
    }

    public string key;
    public long value;
}

public class AnalyticsData : Singleton<AnalyticsData>, IPluginLib
{
    const string talkingDataId = "YOUR_TALKINGDATA_APP_ID";    //talkingdata
    const string facebookId = "YOUR_FACEBOOK_APP_ID";        //facebook

    public void Initialize(AndroidJavaClass unityPlayer, IPluginLibMsgReceiver setMsgReceiver, bool debugMode)
    {
        // Off Android GetChannelId returns null, so the session then starts with a null channel.
        TalkingDataGA.OnStart(talkingDataId, ADTopOn.Instance.GetChannelId());
    }

    public void UnInitialize()
    {
        TalkingDataGA.OnEnd();
    }

    public void Update()
    {
    }

    /// <summary>
    /// 账号
    /// </summary>
    public void SetAccount(string accountId, int accountType, string name, int lv, Gender gender = default, int age = 0, string srvId = null)
    {
        var p = TDGAProfile.SetProfile(accountId);
        // The integer is cast straight to the SDK's profile type enum, so callers must pass a
        // value that matches one of its members.
        p.SetProfileType((TDGAProfile.ProfileType)accountType);
        p.SetProfileName(name);
        p.SetLevel(lv);
        p.SetGender(gender);
        p.SetAge(age);
        p.SetGameServer(srvId);
    }

    /// <summary>
    /// 物品-购出-商店
    /// </summary>
    /// <param name="item">商品名称</param>
    /// <param name="itemNumber">商品数量</param>
    /// <param name="priceInVirtualCurrency">商品单价（虚拟货币）</param>
    public void OnPurchase(string item, int itemNumber, int priceInVirtualCurrency)
    {
        TDGAItem.OnPurchase(item, itemNumber, priceInVirtualCurrency);
    }

    /// <summary>
    /// 物品-消出-商店
    /// </summary>
    /// <param name="item"></param>
    /// <param name="itemNumber"></param>
    public void OnUse(string item, int itemNumber)
    {
        TDGAItem.OnUse(item, itemNumber);
    }

    /// <summary>
    /// 充值-请求
    /// </summary>
    /// <param name="orderId">订单号，作为订单的唯一标识符</param>
    /// <param name="iapId">充值商品ID</param>
    /// <param name="currencyAmount">现金</param>
    /// <param name="currencyType">现金类型</param>
    /// <param name="virtualCurrencyAmount">游戏内钻石</param>
    /// <param name="paymentType">充值途径</param>
    public void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        try
        {
            TDGAVirtualCurrency.OnChargeRequest(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 充值-成功
    /// </summary>
    /// <param name="orderId">订单号，作为订单的唯一标识符</param>
    public void OnChargeSuccess(string orderId)
    {
        try
        {
            TDGAVirtualCurrency.OnChargeSuccess(orderId);
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 掉落奖励
    /// </summary>
    /// <param name="from">模块名称</param>
    /// <param name="mId"></param>
    /// <param name="count"></param>
    /// <param name="exchange"></param>
    public void OnDropReward(string from, int mId, int count, Dictionary<int, int> exchange)
    {
        try
        {
            // 数据价值
            if (mId == 2)
            {
                // Only module id 2 is reported, as a virtual-currency reward of count with the
                // reason "dp module " followed by from; any other id sends nothing.
                TDGAVirtualCurrency.OnReward(count, "dp module " + from);   //活动奖励
            }
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 客户端统计事件
    /// </summary>
    public void OnEvent(string actionId, params TDGAKV[] sparam)
    {
        // Each pair becomes a string-valued entry, e.g. new TDGAKV("gold", 50) gives "gold" ->
        // "50". A repeated key makes Dictionary.Add throw, and this method has no catch of its
        // own. With no pairs an empty dictionary is sent.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < sparam.Length; i++)
        {
            dic.Add(sparam[i].key, sparam[i].value.ToString());
        }
        TalkingDataGA.OnEvent(actionId, dic);
    }

    /// <summary>
    /// 任务-开始
    /// </summary>
    public void OnMissionBegin(string missionId)
    {
        try
        {
            TDGAMission.OnBegin(missionId);
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 任务-完成
    /// </summary>
    public void OnMissionCompleted(string missionId)
    {
        try
        {
            TDGAMission.OnCompleted(missionId);
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 任务-失败
    /// </summary>
    public void OnMissionFailed(string missionId, string reason)
    {
        try
        {
            TDGAMission.OnFailed(missionId, reason);
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance; OnButtonClick clears it before building each
    /// path.
    /// </summary>
    private static StringBuilder sb = new StringBuilder();

    public void OnButtonClick(MonoBehaviour button, MonoBehaviour frame)
    {
        try
        {
            sb.Clear();
            // The walk starts at the button's parent, so the button's own name is not part of the
            // path.
            var trans = button.transform.parent;
            var parent = frame.transform;
            // Each step prepends "/" plus the node's name until the frame or the hierarchy root is
            // reached. For a button under Panel under Content under the frame, this yields
            // "/Content/Panel". If the frame is not an ancestor, the walk runs to the root and
            // includes every ancestor.
            while (trans != parent && trans != null)
            {
                sb.Insert(0, trans.name);
                sb.Insert(0, '/');
                trans = trans.parent;
            }

            // Sent with no parameters, so the whole description travels in the event id.
            OnEvent(string.Format("[ui click] frame {0} : button {1}", frame.name, sb.ToString()));
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }

    /// <summary>
    /// 建筑点击
    /// </summary>
    /// <param name="name">建筑名称</param>
    public void OnBuildingClick(string name)
    {
        try
        {
            // The building name is carried in the event id itself, e.g. "[building] Farm".
            OnEvent(string.Format("[building] {0}", name));
        }
        catch (System.Exception e)
        {
            Logger.Instance.Error(e.Message);
        }
    }
}
