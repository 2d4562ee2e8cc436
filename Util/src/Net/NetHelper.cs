/*
 * Routes encode and decode calls to one static IProtoFactory. That factory must be assigned before
 * any message is read or written, otherwise the calls dereference null.
 */
using Util;
namespace Net
{
    public class NetHelper
    {
        static IProtoFactory m_factory;
        public static IProtoFactory factory {
            get { return m_factory; }
            set { m_factory = value; }
        }

        public static object Decode(IStream ms)
        {
            return factory.Decode(ms);
        }

        public static void Encode(object proto, IStream ms)
        {
            factory.Encode(proto, ms);
        }
    }
}
