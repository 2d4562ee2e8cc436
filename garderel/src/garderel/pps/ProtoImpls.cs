/*
 * Registry that maps a proto object's exact runtime type to a factory, which builds its IProto
 * handler from the proto and an extra argument. It is shared through the static manager.
 */
using System;
using System.Collections.Generic;
using Net;

namespace garderel.pps
{
    public class ProtoImpls
    {
        private Dictionary<Type, Func<object, object, IProto>> m_factories = new Dictionary<Type, Func<object, object, IProto>>();
        static public readonly ProtoImpls manager = new ProtoImpls();

        public void Register(Type type, Func<object, object, IProto> impl)
        {
            m_factories.Add(type, impl);
        }

        public void Unregister()
        {
            m_factories.Clear();
        }

        /// <summary>
        /// A type that was never registered leaves factory null, so the call throws; registering
        /// the same type a second time also throws, through Dictionary.Add.
        /// </summary>
        public IProto GetImpl(object proto, object arg)
        {
            var protoType = proto.GetType();

            m_factories.TryGetValue(protoType, out var factory);

            return factory(proto, arg);
        }
    }
}
