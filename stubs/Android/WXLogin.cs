// Stand-in for the game's Java plug-in com.syvenex.tts.WXLogin (WeChat sign-in, share, clipboard): WeChat is not rebuilt; a login answers with a new one-time code, a share is logged, a copy goes to the activity's clipboard.
using System;
using System.Collections.Generic;
using System.Text.Json;
using android.app;
using UnityEngine;

namespace com.syvenex.tts
{
    public class WXLogin : Plugin
    {
        static WXLogin s_last;

        public WXLogin(Activity activity, string receiver, string method, string callbacks) : base(activity, receiver, method, callbacks)
        {
            s_last = this;
        }

        public void login()
        {
            string code = Guid.NewGuid().ToString("N");
            Debug.Log("WeChat login: code " + code);
            Send("LoginResultCallback", JsonSerializer.Serialize(new Dictionary<string, string> { { "appId", "" }, { "code", code } }));
        }

        public static void ShareImage(string openId, string text, int type, int width, int height, int flag)
        {
            Debug.Log("WeChat share: " + openId + " " + type + " " + width + "x" + height);
            s_last.Send("ShareResultCallback", "ok");
        }

        public void CopyTextToClipboard(string text)
        {
            Debug.Log("Clipboard: " + text);
            activity.clipboard = text;
        }
    }
}
