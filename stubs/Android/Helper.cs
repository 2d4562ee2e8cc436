// Stand-in for the game's Java helpers com.syvenex.tts.Helper and com.syvenex.tts.ToasterImpl: the C# code only makes them.
using android.app;

namespace com.syvenex.tts
{
    public class Helper
    {
    }

    public class ToasterImpl
    {
        public ToasterImpl(Activity activity)
        {
        }
    }
}
