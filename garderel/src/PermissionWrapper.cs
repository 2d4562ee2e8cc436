/*
 * Checks and requests Android runtime permissions through a Java object and adjusts each result
 * using the last saved state. CheckPermissions gets a JSON map from permission name to state,
 * turns Denied into ShouldAsk unless Denied was saved before, saves any change through
 * PrefsManager and returns the map. RequestPermissions runs that check first, then sends the
 * selected names to Java, whose reply OnRequestCallback saves. Initialize must run before any
 * static call on Android, because it creates m_ajc; other platforms return Granted for every name.
 */
using System.Collections.Generic;
using DeJson;
using UnityEngine;


public class PermissionWrapper : Singleton<PermissionWrapper>, IPluginLib
{
    public const int Denied = 0;
    public const int Granted = 1;
    public const int ShouldAsk = 2;

    private const string microphone = "android.permission.RECORD_AUDIO";
    private const string camera = "android.permission.CAMERA";
    private const string writeExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
    private const string readExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";

    private const string joClassName = "com.syvenex.tts.RuntimePermissions";

    /// <summary>
    /// Static so that the static helpers can reach the object the instance Initialize creates; null
    /// until Initialize runs.
    /// </summary>
    private static AndroidJavaObject m_ajc;
    private static IPluginLibMsgReceiver m_msgReceiver;

    public static Dictionary<string, int> CheckPermissions(params string[] permissions)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            var jsonResult = m_ajc.Call<string>("CheckPermissions", (object)permissions);
            var result = Serializer.Read<Dictionary<string, int>>(jsonResult);

            foreach (var it in new Dictionary<string, int>(result))
            {
                int permission = it.Value;
                // A name with no saved state counts as ShouldAsk.
                int lastSaved = PrefsManager.permission.GetPermission(it.Key, ShouldAsk);

                // Example: Java reports Denied (0) while the saved value is Granted (1) or
                // missing, so the result becomes ShouldAsk (2). Denied is kept only when Denied
                // was also saved.
                if (permission == Denied && lastSaved != Denied)
                {
                    permission = ShouldAsk;
                }

                result[it.Key] = permission;
            }

            // Save runs only when Update returns true, so unchanged results cause no write.
            if (PrefsManager.permission.Update(result))
            {
                PrefsManager.permission.Save();
            }

            return result;
        }
        else
        {
            return GetDummyResult(permissions, Granted);
        }
    }

    public static void RequestPermissions(params string[] permissions)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            var result = CheckPermissions(permissions);
            var notGrantedList = new List<string>();

            foreach (var it in result)
            {
                if (it.Value != Denied)
                {
                    notGrantedList.Add(it.Key);
                }
            }

            if (notGrantedList.Count > 0)
            {
                m_ajc.Call("RequestPermissions", (object)notGrantedList.ToArray());
            }
        }
    }

    public void OnRequestCallback(string resultJson)
    {
        var result = Serializer.Read<Dictionary<string, int>>(resultJson);
        if (PrefsManager.permission.Update(result))
        {
            PrefsManager.permission.Save();
        }
    }

    /// <summary>
    /// Maps every requested name to the same value; a repeated name makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    static Dictionary<string, int> GetDummyResult(string[] permissions, int defalutValue)
    {
        var result = new Dictionary<string, int>();
        for (int i = 0; i < permissions.Length; i++)
        {
            result.Add(permissions[i], defalutValue);
        }
        return result;
    }

    public void Initialize(UnityEngine.AndroidJavaClass unityPlayer, IPluginLibMsgReceiver msgReceiver, bool debugMode)
    {
        m_msgReceiver = msgReceiver;
        if (Application.platform == RuntimePlatform.Android)
        {
            m_ajc = msgReceiver.CreateJo(joClassName, 
                new KeyValuePair<string, System.Action<string>>("RequestCallback", OnRequestCallback)
            );
        }
    }

    public void UnInitialize()
    {
    }

    public void Update()
    {

    }

    /// <summary>
    /// Returns Granted, Denied or ShouldAsk for RECORD_AUDIO, and Denied when the result map lacks
    /// that key.
    /// </summary>
    public static int CheckMicrophonePermissions()
    {
        int result;
        if (CheckPermissions(microphone).TryGetValue(microphone, out result))
        {
            return result;
        }
        return Denied;
    }

    public static void RequestMicrophonePermissions()
    {
        RequestPermissions(microphone);
    }

	public static void OpenAppSettings()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
            m_ajc.Call("OpenSettings");
        }
    }
}
