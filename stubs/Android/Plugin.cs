// Stand-in for what the game's Java plug-ins (com.syvenex.tts.*) share: each is made with the activity, the receiver object, its method and a JSON map from callback to handler key, and answers through UnitySendMessage with JSON {key, value}.
using System.Collections.Generic;
using System.Text.Json;
using android.app;
using com.unity3d.player;

namespace com.syvenex.tts
{
    public abstract class Plugin
    {
        protected readonly Activity activity;
        readonly string receiver;
        readonly string method;
        readonly Dictionary<string, string> callbacks;

        protected Plugin(Activity activity, string receiver, string method, string callbacks)
        {
            this.activity = activity;
            this.receiver = receiver;
            this.method = method;
            this.callbacks = JsonSerializer.Deserialize<Dictionary<string, string>>(callbacks);
        }

        protected void Send(string callback, string value)
        {
            string key;
            if (callbacks.TryGetValue(callback, out key))
                UnityPlayer.UnitySendMessage(receiver, method, JsonSerializer.Serialize(new Dictionary<string, string> { { "key", key }, { "value", value } }));
        }
    }
}
