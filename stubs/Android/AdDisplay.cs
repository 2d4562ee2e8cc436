// Stand-in for the game's Java plug-in com.syvenex.tts.AdDisplay (reward video ads): no ad network; a video is played to its end and answered "ok" through ADVideoCallback.
using android.app;
using UnityEngine;

namespace com.syvenex.tts
{
    public class AdDisplay : Plugin
    {
        public AdDisplay(Activity activity, string receiver, string method, string callbacks) : base(activity, receiver, method, callbacks)
        {
        }

        public void PlayRewardVideo()
        {
            Debug.Log("Reward video played");
            Send("ADVideoCallback", "ok");
        }

        public string GetChannelId()
        {
            return "local";
        }
    }
}
