// Stands in for the TalkingData game analytics SDK: nothing is sent; each call is kept in TalkingDataGA.sent and logged.
using System.Collections.Generic;
using UnityEngine;

public enum Gender
{
}

public static class TalkingDataGA
{
    public static readonly List<string> sent = new List<string>();

    internal static void Send(string call)
    {
        sent.Add(call);
        Debug.Log("TalkingData " + call);
    }

    public static void OnStart(string appId, string channelId) { Send("OnStart " + appId + " " + channelId); }
    public static void OnEnd() { Send("OnEnd"); }

    public static void OnEvent(string actionId, Dictionary<string, string> parameters)
    {
        Send("OnEvent " + actionId + (parameters == null ? "" : " " + string.Join(" ", parameters)));
    }
}

public class TDGAProfile
{
    public enum ProfileType
    {
    }

    string accountId;

    public static TDGAProfile SetProfile(string accountId)
    {
        TalkingDataGA.Send("SetProfile " + accountId);
        return new TDGAProfile { accountId = accountId };
    }

    public void SetProfileType(ProfileType type) { TalkingDataGA.Send("Profile " + accountId + " type " + (int)type); }
    public void SetProfileName(string name) { TalkingDataGA.Send("Profile " + accountId + " name " + name); }
    public void SetLevel(int level) { TalkingDataGA.Send("Profile " + accountId + " level " + level); }
    public void SetGender(Gender gender) { TalkingDataGA.Send("Profile " + accountId + " gender " + (int)gender); }
    public void SetAge(int age) { TalkingDataGA.Send("Profile " + accountId + " age " + age); }
    public void SetGameServer(string server) { TalkingDataGA.Send("Profile " + accountId + " server " + server); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, int priceInVirtualCurrency)
    {
        TalkingDataGA.Send("OnPurchase " + item + " " + itemNumber + " " + priceInVirtualCurrency);
    }

    public static void OnUse(string item, int itemNumber) { TalkingDataGA.Send("OnUse " + item + " " + itemNumber); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Send(string.Join(" ", "OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType));
    }

    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Send("OnChargeSuccess " + orderId); }
    public static void OnReward(int amount, string reason) { TalkingDataGA.Send("OnReward " + amount + " " + reason); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Send("OnBegin " + missionId); }
    public static void OnCompleted(string missionId) { TalkingDataGA.Send("OnCompleted " + missionId); }
    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Send("OnFailed " + missionId + " " + cause); }
}
