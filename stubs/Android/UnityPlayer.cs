// Stand-in for the Unity player's Java side (com.unity3d.player.UnityPlayer) and its Android activity: UnitySendMessage reaches the scene object on the next frame; the activity keeps the clipboard.
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            UnityEngine.Bridge.SendMessage(gameObject, methodName, message);
        }
    }
}

namespace android.app
{
    public class Activity
    {
        public string clipboard;
    }
}
