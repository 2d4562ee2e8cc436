/*
 * Plays reward-video ads through an Android Java object. Initialize creates that object through
 * the message receiver and registers three named string callbacks. ShowRewardAd stores the
 * caller's done and cancel actions and asks the Java side to play a video; the callbacks later run
 * one of those actions and then clear both. On other platforms nothing is created and ShowRewardAd
 * completes at once. On Android, Initialize must run before ShowRewardAd or GetChannelId, since
 * both call into csjJo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Util;
using Logger = Util.Logger;

public sealed class ADTopOn : Singleton<ADTopOn>, IPluginLib
{
    public void Initialize(AndroidJavaClass unityPlayer, IPluginLibMsgReceiver msgReceiver, bool debugMode)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        csjJo = msgReceiver.CreateJo(csjClassName, new KeyValuePair<string, Action<string>>("ADInitInfoCallBack",
            (info) => { Logger.Instance.Debug(info); }),
            new KeyValuePair<string, Action<string>>("ADErrorCallBack", (info) =>
            {
                Logger.Instance.Error(info);
                // An ad error counts as a cancellation: the pending cancel action runs, then both
                // actions are cleared so a later callback cannot run them again.
                m_cancel?.Invoke();
                m_adDone = null;
                m_cancel = null;
            }),
            new KeyValuePair<string, Action<string>>("ADVideoCallback", (info) =>
            {
                Logger.Instance.Error(info);
                // Only "ok" and "cancel" run an action; any other string just clears both pending
                // actions.
                switch (info)
                {
                    case "ok":
                        m_adDone?.Invoke();
                        break;
                    case "cancel":
                        m_cancel?.Invoke();
                        break;
                }

                m_adDone = null;
                m_cancel = null;
            })
        );
    }

    public void UnInitialize()
    {
    }

    public void Update()
    {
    }

    private Action m_adDone;
    private Action m_cancel;

    public void ShowRewardAd(Action done, Action cancel)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            // Off Android the reward is granted at once without showing anything, and cancel is
            // never called.
            done();
            return;
        }
        // Only one request is held at a time, so a second call before a callback replaces the
        // earlier actions.
        m_adDone = done;
        m_cancel = cancel;
        csjJo.Call("PlayRewardVideo");
    }

    public string GetChannelId()
    {
        // Stays null off Android, and AnalyticsData passes that null on as the channel when it
        // starts.
        string cid = null;
        if (Application.platform == RuntimePlatform.Android)
        {
            cid = csjJo.Call<string>("GetChannelId");
        }
        return cid;
    }

    const string csjClassName = "com.syvenex.tts.AdDisplay";
    private AndroidJavaObject csjJo;
}
