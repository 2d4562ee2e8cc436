/*
 * Reports the network type and holds the latest signal strength pushed from a Java object. On
 * Android, Initialize creates that object through the message receiver and wires SignalCallback to
 * OnGetSignal; GetNetType calls it synchronously.
 */
using UnityEngine;

using System.Collections.Generic;

public class Netstatus : Singleton<Netstatus>, IPluginLib {
	public const int None = 0;
	public const int WIFI = 1;
	public const int Mobile = 2;

	private const string className = "com.syvenex.tts.Netstatus";

	private AndroidJavaObject jo;

	public int strength;

	public void Initialize(UnityEngine.AndroidJavaClass unityPlayer, IPluginLibMsgReceiver msgReceiver, bool debugMode)
	{
		if (Application.platform == RuntimePlatform.Android) {
			jo = msgReceiver.CreateJo(className, 
				new KeyValuePair<string, System.Action<string>>("SignalCallback", OnGetSignal)
			);
		}
	}

	public void UnInitialize()
	{
	}
	public void Update()
	{
	}

	void OnGetSignal(string result)
	{
		// When the text is not an integer, TryParse sets strength to 0.
		int.TryParse(result, out strength);
	}

	public int GetNetType() {
		if (Application.platform == RuntimePlatform.Android)
		{
			return jo.Call<int>("GetNetType");
		}
		// Platforms other than Android always report None.
		return None;
	}
}
