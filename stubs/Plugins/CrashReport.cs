// Stands in for the Crasheye and Bugly crash-report SDKs: nothing is reported; each call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LogSeverity
{
    LogInfo,
    LogWarning,
    LogError
}

public static class Crasheye
{
    static void Send(string call)
    {
        Debug.Log("Crasheye " + call);
    }

    public static void InitWithAppId(string appId, string channelId) { Send("InitWithAppId " + appId + " " + channelId); }
    public static void SetFlushOnlyOverWiFi(bool enabled) { Send("SetFlushOnlyOverWiFi " + enabled); }
    public static void SetAppVersion(string version) { Send("SetAppVersion " + version); }
    public static void SetIsBetaVersion(bool beta) { Send("SetIsBetaVersion " + beta); }
    public static void SetUserIdentifier(string userId) { Send("SetUserIdentifier " + userId); }
    public static void EnableCSharpStackTrace() { Send("EnableCSharpStackTrace"); }
    public static void AddExtraData(string key, string value) { Send("AddExtraData " + key + " " + value); }
}

public static class BuglyAgent
{
    static void Send(string call)
    {
        Debug.Log("Bugly " + call);
    }

    public static void PrintLog(LogSeverity level, string message) { Send("PrintLog " + level + " " + message); }
    public static void ConfigDebugMode(bool enable) { Send("ConfigDebugMode " + enable); }
    public static void ConfigDefault(string channel, string version, string user, int delay) { Send(string.Join(" ", "ConfigDefault", channel, version, user, delay)); }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { Send("ConfigAutoReportLogLevel " + level); }
    public static void ConfigAutoQuitApplication(bool autoQuit) { Send("ConfigAutoQuitApplication " + autoQuit); }
    /// <summary>
    /// The handler is dropped and never called in this stub, whereas Bugly hands each Unity log
    /// message to the registered callback.
    /// </summary>
    public static void RegisterLogCallback(Action<string, string, LogType> handler) { Send("RegisterLogCallback"); }
    public static void InitWithAppId(string appId, string channelId) { Send("InitWithAppId " + appId + " " + channelId); }
    public static void EnableExceptionHandler() { Send("EnableExceptionHandler"); }
    public static void SetLogCallbackExtrasHandler(Func<Dictionary<string, string>> handler) { Send("SetLogCallbackExtrasHandler"); }
}
