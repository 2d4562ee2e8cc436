using System;
using Util;

namespace Net
{
    public interface IProtoFactory
    {
        object Alloc(int pId);
        void Free(object proto);
        object Decode(IStream ms);
        void Encode(object proto, IStream ms);
    }

    public interface IProtoCacheAlloc
    {
        object Alloc(int pId, Type type);
        void Free(int pId, object proto);
    }

    // The handler of one decoded message.
    public interface IProto
    {
        void Process(string remoteAddr, string localAddr);
    }
}
