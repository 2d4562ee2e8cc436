/*
 * Owns the Android bridge and the list of plugins, and routes Java callbacks back to C#. The
 * constructor finds the current activity, creates helper objects and registers each plugin.
 * StartGame then adds a receiver component to a game object and initializes every plugin with it.
 * Plugins call CreateJo to build their Java objects: each callback key maps to a handler method
 * name, the handler goes into the shared static table, and Java later calls OnCallback with a JSON
 * key and value that selects the handler.
 */
using UnityEngine;
using DeJson;
using System;
using System.Collections.Generic;

public class PluginLib : Singleton<PluginLib>
{
    AndroidJavaClass unityPlayer;
    AndroidJavaObject curActivity;

    internal AndroidJavaObject toaster;
    internal AndroidJavaObject jhelper;

    const string unityPlayerClassName = "com.unity3d.player.UnityPlayer";
    const string toasterClassName = "com.syvenex.tts.ToasterImpl";
    const string helperClassName = "com.syvenex.tts.Helper";

    List<IPluginLib> m_plugins = new List<IPluginLib>();

    /// <summary>
    /// Keyed by handler method name, so names must be unique across all plugins; Dictionary.Add
    /// throws on the second use of a name.
    /// </summary>
    static Dictionary<string, Action<string>> m_callbacks = new Dictionary<string, Action<string>>();

    class _PluginLibReceiver : MonoBehaviour, IPluginLibMsgReceiver
    {
        Action m_mainThreadAction;

        private AndroidJavaObject m_curActivity;
        public AndroidJavaObject curActivity { get { return m_curActivity; } }

        public void Initialize(AndroidJavaObject curActivity)
        {
            m_curActivity = curActivity;
        }

        void OnCallback(string json)
        {
            // Expects JSON holding "key" and "value". A missing entry makes the indexer throw
            // KeyNotFoundException, and a key with no registered handler is ignored.
            var valPairs = Serializer.Read<Dictionary<string, string>>(json);
            Action<string> callback;
            if (m_callbacks.TryGetValue(valPairs["key"], out callback))
            {
                callback(valPairs["value"]);
            }
        }

        /// <summary>
        /// Runs the queued action on Unity's main thread. Only the last action set since the
        /// previous frame runs, because CallOnMainThread overwrites the field.
        /// </summary>
        private void Update() {
            if (m_mainThreadAction != null) {
                var action = m_mainThreadAction;
                m_mainThreadAction = null;
                action();
            }
        }

        public AndroidJavaObject CreateJo(string className, params KeyValuePair<string, Action<string>>[] pairs)
        {
            var controllerDict = "{}";

            if (pairs.Length > 0)
            {
                var dict = new Dictionary<string, string>();
                for (int i = 0; i < pairs.Length; i++)
                {
                    var key = pairs[i].Key;
                    // Java receives the handler's method name and sends it back as "key" in
                    // OnCallback.
                    var val = pairs[i].Value.Method.Name;

                    dict.Add(key, val);
                    m_callbacks.Add(val, pairs[i].Value);
                }

                controllerDict = Serializer.Write(dict);
            }
           

            // name is the receiver's GameObject name; together with "OnCallback" it tells the Java
            // side where to deliver results.
            return new AndroidJavaObject(className, m_curActivity, name, "OnCallback", controllerDict);
        }

        public void CallOnMainThread(Action function) {
            m_mainThreadAction = function;
        }
    }

	public PluginLib ()
	{
		if (Application.platform == RuntimePlatform.Android) {

			unityPlayer = new AndroidJavaClass(unityPlayerClassName);
			curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			jhelper = new AndroidJavaObject(helperClassName);
			toaster = new AndroidJavaObject(toasterClassName, curActivity);
		}

        // Initialize, UnInitialize and Update are called on the plugins in this order.
        m_plugins.Add(new PermissionWrapper());
        m_plugins.Add(new Crash());
		m_plugins.Add(new ThirdpartLogin());
        m_plugins.Add(new ADTopOn());
        m_plugins.Add(new AnalyticsData());
        m_plugins.Add(new Netstatus());
    }

    public void StartGame(GameObject msgReceiver)
    {
        var receiver = msgReceiver.AddComponent<_PluginLibReceiver>();
        receiver.Initialize(curActivity);

        for(int i = 0; i < m_plugins.Count; i++)
        {
            // Every plugin gets debugMode set to true.
            m_plugins[i].Initialize(unityPlayer, receiver, true);
        }
    }

    public void StopGame()
    {
        for (int i = 0; i < m_plugins.Count; i++)
        {
            m_plugins[i].UnInitialize();
        }
    }
    public void Update()
    {
        for (int i = 0; i < m_plugins.Count; i++)
        {
            m_plugins[i].Update();
        }
    }
}
