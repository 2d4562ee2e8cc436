/*
 * Implements the protocol factory as a two-way registry between integer ids and Types. It creates
 * instances either directly or through an optional cache allocator. Encode writes the type's id as
 * an Int32, followed by the object's own serialized body. Decode reads that id, allocates the
 * matching type and lets the new object read its body. The instance constructed most recently is
 * published through the static manager property.
 */
using System;
using System.Collections.Generic;
using Util;

namespace Net
{
    public class Protos : IProtoFactory
    {

        public static Protos manager { get { return m_manager; } }

        private IProtoCacheAlloc m_cacheAlloc = null;

        private static Protos m_manager;
        private Dictionary<int, object> m_Id2Proto = new Dictionary<int, object>();
        private Dictionary<object, int> m_Proto2Id = new Dictionary<object, int>();
        /// <summary>
        /// Each construction replaces the static manager, so when several factories exist, manager
        /// refers to the last one built.
        /// </summary>
        public Protos(IProtoCacheAlloc cacheAlloc = null)
        {
            m_manager = this;
            m_cacheAlloc = cacheAlloc;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated id or a repeated type, so each id and each type can
        /// be registered only once until Unregister is called.
        /// </summary>
        public void Register(int pId, Type type)
        {
            m_Id2Proto.Add(pId, type);
            m_Proto2Id.Add(type, pId);
        }

        public virtual void Unregister()
        {
            m_Id2Proto.Clear();
            m_Proto2Id.Clear();
        }

        public object Alloc(int pId)
        {
            switch (pId)
            {
                // HttpProto's id always resolves to HttpProto, even if it was never registered.
                // Any other unknown id yields a null type, which is passed on to the allocation
                // step as it is.
                case HttpProto.PID:
                    return Alloc(pId, typeof(HttpProto));
                default:
                    Type type = GetTypeUseID(pId);
                    return Alloc(pId, type);
            }
        }

        public T Alloc<T>() where T : class, new()
        {
            Type type = typeof(T);
            int pId;
            if (m_Proto2Id.TryGetValue(type, out pId))
            {
                return Alloc(pId, type) as T;
            }
            else
            {
                return null;
            }
        }

        private object Alloc(int pId, Type type)
        {
            if (m_cacheAlloc != null)
            {
                return m_cacheAlloc.Alloc(pId, type);
            }
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Objects whose type is not registered are dropped, and so is every object when no cache
        /// allocator is set.
        /// </summary>
        public void Free(object proto)
        {
            if (m_cacheAlloc != null)
            {
                int pId;
                if (m_Proto2Id.TryGetValue(proto.GetType(), out pId))
                {
                    m_cacheAlloc.Free(pId, proto);
                }
            }
        }

        public Type GetTypeUseID(int pId)
        {
            object type = null;
            m_Id2Proto.TryGetValue(pId, out type);
            return (Type)type;
        }

        public int GetIDUseType(Type type)
        {
            int pId;
            // Unregistered types map to -1, and Encode then writes -1 as the id.
            if (m_Proto2Id.TryGetValue(type, out pId))
                return pId;
            else
                return -1;
        }

        public object Decode(IStream ms)
        {
            try
            {
                ISerializable msg = Alloc(ms.ReadInt32()) as ISerializable;
                msg.Read(ms);
                return msg;
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message, e);
                throw;
            }
        }

        public void Encode(object proto, IStream ms)
        {
            int pid = GetIDUseType(proto.GetType());
            try
            {
                ms.WriteInt32(pid);
                ISerializable msg = proto as ISerializable;
                msg.Write(ms);
            }
            catch (Exception e)
            {
                // Truncating to zero discards everything in the stream, including data written
                // before this call. The exception is logged but not rethrown.
                ms.SetLength(0);
                Logger.Instance.Error(e.Message, e);
            }
        }
    }
}
