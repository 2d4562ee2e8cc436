/*
 * Handles social login, screenshot sharing and clipboard copy through one Java login object. On
 * Android, Initialize creates that object with a LoginResultCallback that parses the JSON into
 * LoginResultInfo and passes the account type and code to every IResult listener in onResult.
 * Login, WxShare and CopyToClipboard all call into that object and do nothing on other platforms.
 */
using UnityEngine;

using Util;

using System;
using System.Collections.Generic;
using System.Text;
using DeJson;

public class ThirdpartLogin : Singleton<ThirdpartLogin>, IPluginLib	{

	private class UserInfo
	{
		public string name;
		public int sex;
		public int year;
		public string icon;
		public string province;
		public string city;
	}

	private class LoginResultInfo
	{
		public string appId;
		public string code;
	}

	public interface IResult
	{
		void OnLogin(AccountType type, string openId);
	}

	public TListener<IResult> onResult = new TListener<IResult>();

	private const string wxLoginClassName = "com.syvenex.tts.WXLogin";
	private AndroidJavaObject wxJo;

	private CoroutineHelper m_cor = new CoroutineHelper();

	public void Initialize(UnityEngine.AndroidJavaClass unityPlayer, IPluginLibMsgReceiver msgReceiver, bool debugMode)
	{			
		if (Application.platform == RuntimePlatform.Android) {
			wxJo = CreateJo(msgReceiver, AccountType.Wechat, wxLoginClassName);
		}
	}

	AndroidJavaObject CreateJo(IPluginLibMsgReceiver msgReceiver, AccountType accountType, string className) {
		return msgReceiver.CreateJo(className, 
			new KeyValuePair<string, System.Action<string>>("LoginResultCallback",	
				(string info) => {
					var rst = Serializer.Read<LoginResultInfo>(info);
					// The code field is what each listener receives as the openId argument.
					onResult.Foreach(it => it.OnLogin(accountType, rst.code));
				}
			),
			new KeyValuePair<string, System.Action<string>>("ShareResultCallback",	
				(string info) => {
				}
			)
		);
	}

	/// <summary>
	/// Tries each encoding in turn and keeps the first one whose encode-then-decode round trip
	/// gives back the original text; those bytes are then read as UTF-8. An encoding the runtime
	/// does not support throws and is skipped.
	/// </summary>
	string Decode(string str)
	{
		string[] codes = { "GB2312", "ISO-8859-1", "UTF-8", "GBK", "Big5", "UTF-16LE", "Shift_JIS", "EUC-JP" };

		for (int i = 0; i < codes.Length; i++)
		{
			try
			{
				Encoding code = Encoding.GetEncoding(codes[i]);
				//Convert the string into byte array
				byte[] bytes = code.GetBytes(str);

				if (str == code.GetString(bytes))
				{
					return Encoding.UTF8.GetString(bytes);
				}

			}
			catch (Exception)
			{
			}
		}
		return "unknown code";
	}

	public void UnInitialize()
	{

	}

	public void Update()
	{

	}

	public void Login(AccountType type)
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (type == AccountType.Wechat) {
				wxJo.Call("login");
			}	
		}
	}

	public static void FbMissionComplete(string missionId)
	{
	}

	public void WxShare(string openId, int type)
	{
		if (Application.platform == RuntimePlatform.Android) {
			m_cor.StartCoroutine(CaptureScreen(openId, type));
		}	
	}

	System.Collections.IEnumerator CaptureScreen(string openId, int type){
		// Waits one frame, so the share call runs on the following frame.
		yield return null;
		// Passes the current screen width and height along with the open id and share type.
		wxJo.CallStatic("ShareImage", openId, "" , type, Screen.width, Screen.height, 0);
	}

	public void CopyToClipboard(string input){
		if (Application.platform == RuntimePlatform.Android) {
			wxJo.Call("CopyTextToClipboard", input);
		}	
	}
}
