/*
 * Sets up crash reporting for two crash SDKs and keeps one shared snapshot of device data that
 * every report carries. Crash implements IPluginLib: Initialize stores the debug flag and starts
 * Crasheye, attaching screen, device and graphics fields from DeviceInfo.info as extra data.
 * CrashCaught hooks Unity's log stream and the AppDomain's unhandled-exception event, turns each
 * error into a name, reason and formatted stack trace, and puts device and battery lines in front
 * of it. DeviceInfo is a single static instance filled once at type load, and its static Update
 * must run every frame to refresh fps and, every ten seconds, the battery fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// PluginLib registers this plugin, calls Initialize once the message receiver exists and calls
/// Update every frame; UnInitialize has nothing to release.
/// </summary>
public class Crash : Singleton<Crash>, IPluginLib
{
    private const string BuglyAppIDForAndroid = "YOUR_BUGLY_APP_ID_ANDROID";
    private const string BuglyAppIDForiOS = "YOUR_BUGLY_APP_ID_IOS";

    private static string CatchEyeAppIDForAndroid = "YOUR_CRASHEYE_APP_ID_ANDROID";
    private static string CatchEyeAppIDForIOS = "YourAppKeyForIOS";

    private static string YourChannelIdForAndroid = "YourChannelIdForAndroid";

    private static string YourChannelIdForIOS = "YourChannelIdForIOS";

    /// <summary>
    /// Passed to Bugly's ConfigDebugMode, so it must be set before the Bugly setup runs.
    /// </summary>
    private bool m_debugMode;

    /// <summary>
    /// Time of the last battery refresh, in real seconds since startup; Update measures its
    /// ten-second window from here.
    /// </summary>
    private float m_lastTime;

    public void Initialize(UnityEngine.AndroidJavaClass unityPlayer, IPluginLibMsgReceiver setMsgReceiver, bool debugMode)
    {
        m_debugMode = debugMode;
        InitCatchEyeSDK(string.Empty);
    }

    public void UnInitialize()
    {
    }

    /// <summary>
    /// Configures Bugly fully before InitWithAppId, then enables the exception handler and attaches
    /// an extras callback that is called for each report.
    /// </summary>
    private void InitBuglySDK(string channelId)
    {
        BuglyAgent.PrintLog(LogSeverity.LogInfo, "Init the bugly sdk");

        // Set the debug mode of bugly.
        BuglyAgent.ConfigDebugMode(m_debugMode);

        // Config the default bugly SDK's setting.
        BuglyAgent.ConfigDefault("p", "1.0", null, 0);

        // Configure the log level who will be reported to the bugly.
        BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);

        // Configure that AutoQuitApplication enable or disable.
        BuglyAgent.ConfigAutoQuitApplication(false);

        // Register the log callback if needed. Unity will be deprecated the
        // log callback from Unity5.
        BuglyAgent.RegisterLogCallback((condition, stackTrace, type) => {
        });

        // Init the bugly sdk with app id(the appid on Bugly platform given) and
        // channel id(who will be reported to Bugly.
        BuglyAgent.InitWithAppId(
            Application.platform == RuntimePlatform.Android
                ? BuglyAppIDForAndroid
                : BuglyAppIDForiOS, channelId);

        BuglyAgent.EnableExceptionHandler();

        BuglyAgent.SetLogCallbackExtrasHandler(() => {
            // A new dictionary is built on every callback, so repeated calls never hit
            // duplicate-key errors from Add, and the values always come from the current
            // DeviceInfo.info.
            Dictionary<string, string> extras = new Dictionary<string, string>();

            // Screen size is written as width x height, e.g. 1080 and 2340 give "1080x2340".
            extras.Add("screen",
                       string.Format(
                           "{0}x{1}", DeviceInfo.info.screenWidth,
                           DeviceInfo.info.screenHeight));
            extras.Add("deviceModel", DeviceInfo.info.deviceModel);
            extras.Add("deviceName", DeviceInfo.info.deviceName);
            extras.Add("deviceUId", DeviceInfo.info.deviceUniqueIdentifier);
            extras.Add("gDName", DeviceInfo.info.graphicsDeviceName);
            extras.Add("gDVdr", DeviceInfo.info.graphicsDeviceVendor);
            extras.Add("gDVer", DeviceInfo.info.graphicsDeviceVersion);
            // Both sizes are ints read from Unity's SystemInfo, which reports them in megabytes.
            extras.Add("graphicsMemorySize",
                       DeviceInfo.info.graphicsMemorySize.ToString());
            extras.Add("systemMemorySize",
                       DeviceInfo.info.systemMemorySize.ToString());

            return extras;
        });
        BuglyAgent.PrintLog(LogSeverity.LogWarning, "Init bugly sdk done");
    }

    private void InitCatchEyeSDK(string channelId)
    {        
        // Picks the app id by runtime platform: Android gets the Android id, and every other
        // platform gets the iOS one.
        Crasheye.InitWithAppId(
            Application.platform == RuntimePlatform.Android
                ? CatchEyeAppIDForAndroid
                : CatchEyeAppIDForIOS, channelId);

        // Passing false lets Crasheye send reports over mobile data as well as over WiFi.
        Crasheye.SetFlushOnlyOverWiFi(false);

        Crasheye.SetAppVersion(
            string.Empty);
        Crasheye.SetIsBetaVersion(false);
        // The user identifier comes from DeviceInfo.info, the same object that supplies the extra
        // data below.
        Crasheye.SetUserIdentifier(DeviceInfo.info.deviceUniqueIdentifier);

        Crasheye.EnableCSharpStackTrace();

        // The keys match those in the Bugly extras callback, so reports from both SDKs carry the
        // same field names.
        Crasheye.AddExtraData(
            "screen",
            string.Format(
                "{0}x{1}", DeviceInfo.info.screenWidth,
                DeviceInfo.info.screenHeight));
        Crasheye.AddExtraData("deviceModel", DeviceInfo.info.deviceModel);
        Crasheye.AddExtraData("deviceName", DeviceInfo.info.deviceName);
        Crasheye.AddExtraData("deviceUId",
                              DeviceInfo.info.deviceUniqueIdentifier);
        Crasheye.AddExtraData("gDName", DeviceInfo.info.graphicsDeviceName);
        Crasheye.AddExtraData("gDVdr", DeviceInfo.info.graphicsDeviceVendor);
        Crasheye.AddExtraData("gDVer", DeviceInfo.info.graphicsDeviceVersion);
        Crasheye.AddExtraData("graphicsMemorySize",
                              DeviceInfo.info.graphicsMemorySize.ToString());
        Crasheye.AddExtraData("systemMemorySize",
                              DeviceInfo.info.systemMemorySize.ToString());
    }

    /// <summary>
    /// Refreshes battery level and status at most once every ten seconds; Time.realtimeSinceStartup
    /// keeps counting even when timeScale is zero.
    /// </summary>
    public void Update()
    {
        // Example: with m_lastTime at 5.0, the refresh runs on the first frame after 15.0 s and
        // moves the window to start from that frame.
        if (Time.realtimeSinceStartup - m_lastTime > 10.0f)
        {
            m_lastTime = Time.realtimeSinceStartup;
            // power讀取比較重，因此每10秒更新一次即可
            try {
                // Any exception from SystemInfo is swallowed, so a failed read keeps the previous
                // battery values.
                DeviceInfo.info.battery.level = SystemInfo.batteryLevel;
                DeviceInfo.info.battery.status = SystemInfo.batteryStatus;
            } catch {}
        }
    }
}

/// <summary>
/// Static hooks that route Unity error logs and unhandled managed exceptions into _reportException.
/// Register must run before any error can be captured.
/// </summary>
public sealed class CrashCaught
{
    private static GameManager m_manager;

    public static void Register(GameManager gm)
    {
        m_manager = gm;
        try
        {
            // Both handlers are static, so calling Register twice subscribes each one twice and
            // every error is handled twice.
            Application.logMessageReceived += _OnLogCallbackHandler;
            AppDomain.CurrentDomain.UnhandledException += _OnUncaughtExceptionHandler;
        }
        catch { }
    }

    private static void Unregister()
    {
        try
        {
            Application.logMessageReceived -= _OnLogCallbackHandler;
            AppDomain.CurrentDomain.UnhandledException -= _OnUncaughtExceptionHandler;
        }
        catch { }
    }
    /// <summary>
    /// Debug.LogException emits an Exception-type log, so once Register has run, this report comes
    /// back through _OnLogCallbackHandler.
    /// </summary>
    public static void ReportException(Exception e)
    {
        Debug.LogException(e);
    }

    /// <summary>
    /// Writes a "name : " line and a "message : " line, each ended by a newline and carriage-return
    /// pair, then the stack trace. It logs the result as an error, which the log hook then picks
    /// up.
    /// </summary>
    public static void ReportException(string name, string message, string stackTrace)
    {
        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder("");
        sBuilder.Append("name : ").Append(name).Append("\n\r");
        sBuilder.Append("message : ").Append(message).Append("\n\r");
        sBuilder.Append(stackTrace);
        Debug.LogError(sBuilder.ToString());
    }

    static void _OnLogCallbackHandler(string condition, string stackTrace, LogType type)
    {
        // Only Exception and Error logs are reported; warnings, asserts and plain logs pass
        // through. The name passed is null, so the uncaught line is left out of the report.
        if (type == LogType.Exception || type == LogType.Error)
        {
            _reportException(false, null, condition, stackTrace);
        }
    }

    private static void _OnUncaughtExceptionHandler(object sender, UnhandledExceptionEventArgs args)
    {
        if (null == args)
        {
            return;
        }
        // ExceptionObject can be any object; when it is not an Exception, the as cast yields null
        // and _HandleException returns without reporting.
        _HandleException(args.ExceptionObject as Exception, null, true);

    }

    /// <summary>
    /// Rebuilds a Unity-style stack trace with one line per frame, in the form Type.Method
    /// (ParamType name, ...), followed by (at path:line) when the frame has a file name.
    /// </summary>
    private static void _HandleException(Exception e, string message, bool uncaught)
    {
        if (null == e)
        {
            return;
        }
        string exceptionName = e.GetType().Name;
        string exceptionReason = e.Message;
        if (!string.IsNullOrEmpty(message))
        {
            // A non-empty message goes after the exception's own message, a newline and "***",
            // e.g. "Bad index" plus "ctx" gives "Bad index", a newline, then "***ctx".
            exceptionReason = string.Format("{0}{1}***{2}", exceptionReason, Environment.NewLine, message);
        }

        System.Text.StringBuilder stacktrace = new System.Text.StringBuilder();
        // The true argument asks for file and line information, which is present only when debug
        // symbols are available.
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(e, true);
        int index = 0;
        int totalCount = st.FrameCount;
        while (index < totalCount)
        {
            System.Diagnostics.StackFrame frame = st.GetFrame(index++);
            stacktrace.AppendFormat("{0}.{1}", frame.GetMethod().DeclaringType.Name,
                frame.GetMethod().Name);
            System.Reflection.ParameterInfo[] pis = frame.GetMethod().GetParameters();
            if (null == pis || pis.Length == 0)
            {
                stacktrace.Append(" () ");
            }
            else
            {
                stacktrace.Append(" (");
                int count = pis.Length;
                System.Reflection.ParameterInfo pi = null;
                for (int i = 0; i < count; i++)
                {
                    pi = pis[i];
                    stacktrace.AppendFormat("{0} {1}", pi.ParameterType.Name, pi.Name);
                    // Puts a comma between parameters but none after the last one, e.g. (Int32 a,
                    // String b).
                    if (i != count - 1)
                    {
                        stacktrace.Append(", ");
                    }
                }
                pi = null;
                stacktrace.Append(") ");
            }
            string fileName = frame.GetFileName();
            // Frames with no usable file name get no location suffix, only the method part.
            if (!string.IsNullOrEmpty(fileName) && !fileName.ToLower().Equals("unknown"))
            {
                // Backslashes are turned into slashes first so Windows paths match the "/assets/"
                // search; searching the lowercased text matches Assets in any letter case.
                fileName = fileName.Replace("\\", "/");
                int subIndex = fileName.ToLower().IndexOf("/assets/");
                if (subIndex < 0)
                {
                    subIndex = fileName.ToLower().IndexOf("assets/");
                }
                if (subIndex > 0)
                {
                    fileName = fileName.Substring(subIndex);
                }
                stacktrace.AppendFormat("(at {0}:{1})", fileName,
                    frame.GetFileLineNumber());
            }
            stacktrace.AppendLine();
        }
        _reportException(uncaught, exceptionName, exceptionReason, stacktrace.ToString());
    }


    /// <summary>
    /// Builds the report text: device, OS, processor, memory and battery lines, then the uncaught
    /// flag and exception name when a name is given, then the reason and the stack trace, and logs it
    /// as an error through Util.Logger.
    /// </summary>
    private static void _reportException(bool uncaught, string name, string reason, string stackTrace)
    {
        if (string.IsNullOrEmpty(stackTrace))
        {
            // ExtractStackTrace captures the stack at this call, that is inside the log handler,
            // not where the error arose.
            stackTrace = UnityEngine.StackTraceUtility.ExtractStackTrace();
        }
        System.IO.StringWriter writer = new System.IO.StringWriter();
        writer.Write(string.Format("deviceName :{0} \r\n", DeviceInfo.info.deviceName));
        writer.Write(string.Format("operatingSystem :{0} \r\n", DeviceInfo.info.operatingSystem));
        writer.Write(string.Format("processorType :{0} \r\n", DeviceInfo.info.processorType));
        writer.Write(string.Format("processorFrequency :{0} \r\n", DeviceInfo.info.processorFrequency));
        writer.Write(string.Format("processorCount :{0} \r\n", DeviceInfo.info.processorCount));
        writer.Write(string.Format("systemMemorySize :{0} \r\n", DeviceInfo.info.systemMemorySize));
        writer.Write(string.Format("batteryLevel :{0} \r\n", DeviceInfo.info.battery.level));
        writer.Write(string.Format("batteryStatus :{0} \r\n", DeviceInfo.info.battery.status));

        if (!string.IsNullOrEmpty(name))
        {
            writer.Write(string.Format("uncaught [{0}] exception : {1}\r\n", uncaught.ToString(), name));
        }

        writer.Write(string.Format("--exception reason: {0}\r\n", reason));
        writer.Write(stackTrace);
        Util.Logger.Instance.Error(writer.ToString());
    }
}

/// <summary>
/// SystemInfo and Screen values are captured once, when the static info field is first initialised.
/// Afterwards only fps and the battery fields change, through the static Update or Crash.Update.
/// </summary>
public class DeviceInfo
{
	/// <summary>
	/// Battery is a struct field of info, so assigning info.battery.level changes the shared
	/// instance directly.
	/// </summary>
	public struct Battery
	{
		public float level;
		public BatteryStatus status;
	}

    public Battery battery;
    public string operatingSystem;
    public OperatingSystemFamily operatingSystemFamily;
    public string processorType;
    public int processorFrequency;
    public int processorCount;
    public int systemMemorySize;
    public string deviceUniqueIdentifier;
    public string deviceName;
    public string deviceModel;

    public string graphicsDeviceVersion;
    public int graphicsDeviceVendorID;
    public UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType;
    public string graphicsDeviceVendor;
    public string graphicsDeviceName;
    public int graphicsMemorySize;
    public int screenWidth;
    public int screenHeight;
	public int fps;

    private DeviceInfo()
    {
        // A SystemInfo exception stops the remaining assignments, so every later field keeps its
        // default of null or zero.
        try {
            operatingSystem = UnityEngine.SystemInfo.operatingSystem;
            operatingSystemFamily = SystemInfo.operatingSystemFamily;
            processorType = SystemInfo.processorType;
            processorFrequency = SystemInfo.processorFrequency;
            processorCount = SystemInfo.processorCount;
            systemMemorySize = SystemInfo.systemMemorySize;
            deviceUniqueIdentifier = "n/a";
            deviceName = SystemInfo.deviceName;
            deviceModel = SystemInfo.deviceModel;
            graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion;
            graphicsDeviceVendorID = SystemInfo.graphicsDeviceVendorID;
            graphicsDeviceType = SystemInfo.graphicsDeviceType;
            graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
            graphicsDeviceName = SystemInfo.graphicsDeviceName;
            graphicsMemorySize = SystemInfo.graphicsMemorySize;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        } catch {}
    }

    /// <summary>
    /// Created by DeviceInfo's static initialisation, the first time any static member is used.
    /// </summary>
    public static DeviceInfo info = new DeviceInfo();

    /// <summary>
    /// Counts frames since m_lastFpsMs and is reset each time fps is recomputed.
    /// </summary>
    static int m_fpsCount;
    static int m_lastFpsMs;
    static int m_lastPowerMs;

    /// <summary>
    /// Must be called once per frame, because each call counts one frame. All times here are
    /// integer milliseconds of real time.
    /// </summary>
    public static void Update()
    {
        m_fpsCount++;

        int ms = (int)(Time.realtimeSinceStartup * 1000);
        // Zero means timing has not started yet, so the first call only sets the baseline.
        if (m_lastFpsMs <= 0) m_lastFpsMs = ms;
        if (m_lastPowerMs <= 0) m_lastPowerMs = ms;
        if (ms - m_lastFpsMs >= 1000)
        {
            // Frames per second over the elapsed window, using integer division: 59 frames over
            // 1016 ms gives 59*1000/1016 = 58.
            info.fps = m_fpsCount * 1000 / (ms - m_lastFpsMs);
            m_lastFpsMs = ms;
            m_fpsCount = 0;
        }
        // The battery is read every ten seconds because the read is costly.
        if (ms - m_lastPowerMs >= 10 * 1000)
        {
            try {
                info.battery.level = SystemInfo.batteryLevel;
                info.battery.status = SystemInfo.batteryStatus;
            } catch {}
            m_lastPowerMs = ms;
        }
    }
}
