// Stand-in for the game's Java plug-in com.syvenex.tts.RuntimePermissions (Android runtime permissions): none is granted at first (0); a request is granted (1) and answered through RequestCallback.
using System.Collections.Generic;
using System.Text.Json;
using android.app;

namespace com.syvenex.tts
{
    public class RuntimePermissions : Plugin
    {
        readonly HashSet<string> granted = new HashSet<string>();

        public RuntimePermissions(Activity activity, string receiver, string method, string callbacks) : base(activity, receiver, method, callbacks)
        {
        }

        public string CheckPermissions(params string[] permissions)
        {
            var states = new Dictionary<string, int>();
            foreach (var p in permissions) states[p] = granted.Contains(p) ? 1 : 0;
            return JsonSerializer.Serialize(states);
        }

        public void RequestPermissions(params string[] permissions)
        {
            granted.UnionWith(permissions);
            Send("RequestCallback", CheckPermissions(permissions));
        }

        public void OpenSettings()
        {
        }
    }
}
