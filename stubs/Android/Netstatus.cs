// Stand-in for the game's Java plug-in com.syvenex.tts.Netstatus (network type and signal): the type is WIFI (1) while the machine has a network, else none (0); the signal level (4 or 0) is pushed through SignalCallback when made.
using System.Net.NetworkInformation;
using android.app;

namespace com.syvenex.tts
{
    public class Netstatus : Plugin
    {
        public Netstatus(Activity activity, string receiver, string method, string callbacks) : base(activity, receiver, method, callbacks)
        {
            Send("SignalCallback", GetNetType() == 1 ? "4" : "0");
        }

        public int GetNetType()
        {
            return NetworkInterface.GetIsNetworkAvailable() ? 1 : 0;
        }
    }
}
