/*
 * Static wrappers that forward game events to the TalkingData virtual-currency, mission and
 * custom-event calls, each catching any exception and logging only its message through Util.Logger
 * so an analytics failure never reaches the caller. Custom event ids are built from bracketed tags
 * plus names, and extra values go in a string dictionary. Button clicks are named by walking the
 * transform hierarchy up to the owning frame. One static StringBuilder is shared by every
 * OnButtonClick call and cleared at the start of each.
 */
using System;
using System.Collections.Generic;
using System.Text;
using garderel;
using garderel.pps;

public class TDGAWrapper
{
    /// <summary>
    /// Reused buffer for building click paths; OnButtonClick clears it at the start of each call
    /// instead of allocating a new one.
    /// </summary>
    static StringBuilder sb = new StringBuilder();

    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        try
        {
            TDGAVirtualCurrency.OnChargeRequest(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    //计费成功事件
    public static void OnChargeSuccess(string orderId)
    {
        try
        {
            TDGAVirtualCurrency.OnChargeSuccess(orderId);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnDropReward(string from, List<ProtoDrop> dps)
    {
        try
        {
            // Only drop ids 1 and 2 are reported; any other id falls through the switch with no
            // event, and a null list throws and is logged by the catch.
            for (int i = 0; i < dps.Count; i++)
            {
                ProtoDrop drop = dps[i];
                switch (drop.id)
                {
                    case 1: // 优惠券
                        // Coupon counts are scaled by Global.cconf.exchange before reporting,
                        // while balance drops below are reported unchanged.
                        TDGAVirtualCurrency.OnReward(drop.count / Global.cconf.exchange, "dp module " + from);
                        break;
                    case 2: //余额
                        TDGAVirtualCurrency.OnReward(drop.count, "dp module " + from);
                        break;
                }
            }
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnButtonClick(UnityEngine.MonoBehaviour button, UnityEngine.MonoBehaviour frame)
    {
        try
        {
            sb.Clear();
            var parent = button.transform.parent;
            // Prepends "/name" for each ancestor, stopping before the frame's own transform or at
            // the root; for Frame > Panel > Row > Button the path is "/Panel/Row", and the
            // button's own name is never included.
            while (parent != frame.transform && parent != null)
            {
                sb.Insert(0, parent.name);
                sb.Insert(0, '/');
                parent = parent.parent;
            }

            TalkingDataGA.OnEvent(string.Format("[ui click] frame {0} : button {1}", frame.name, sb.ToString()), null);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnBuildingClick(string name)
    {
        try
        {
            TalkingDataGA.OnEvent(string.Format("[building] {0}", name), null);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    /**
     * 一些自定义事件，参数可选，
     * 推荐格式，
     *  module+sub，
     *  module+sub : 类别
     **/
    public static void OnEventOt(string module, string sub, string explain = null)
    {
        try
        {
            // An empty explain is treated like null, so the event id gets no " : " suffix.
            if (string.IsNullOrEmpty(explain))
            {
                TalkingDataGA.OnEvent(string.Format("[module] {0}+{1}", module, sub), null);
            }
            else
            {
                TalkingDataGA.OnEvent(string.Format("[module] {0}+{1} : {2}", module, sub, explain), null);
            }
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnUIShowHide(string frame, bool showhide)
    {
        try
        {
            // Show and hide share one event id, and the state is told apart only by the "state"
            // parameter.
            string eventId = string.Format("[ui showhide] {0} showhide state :", frame);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("state", showhide ? "show" : "hide");
            TalkingDataGA.OnEvent(eventId, param);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    /** 协议统计, 将协议转为单个的统计事件 */
    public static void OnEventProto(Type proto, string app, params TDGAKV[] sparam)
    {
        try
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // A duplicate key makes Dictionary.Add throw, so the whole event is dropped and only
            // the message is logged; a null value throws the same way on ToString.
            for (int i = 0; i < sparam.Length; i++)
            {
                param.Add(sparam[i].key, sparam[i].value.ToString());
            }

            // Only the type's short Name is used, so message types with the same name in different
            // namespaces share an event id.
            TalkingDataGA.OnEvent(string.Format("[net] {0}:{1}", proto.Name, app), param);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }


    //任务关卡req
    public static void OnMissionBegin(string missionId)
    {
        try
        {
            TDGAMission.OnBegin(missionId);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnMissionCompleted(string missionId)
    {
        try
        {
            TDGAMission.OnCompleted(missionId);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }

    public static void OnMissionFailed(string missionId, string reason)
    {
        try
        {
            TDGAMission.OnFailed(missionId, reason);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message);
        }
    }
}
