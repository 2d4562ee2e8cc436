/*
 * A value key made of entity type and unique id, with field-wise equality and a matching hash, so
 * it can be used in dictionaries. It converts to false when its type is None.
 */
using UnityEngine;

namespace garderel
{
    public struct EntityId
    {
        public Obj3DType type;
        public long uniqueId;

        public static EntityId Empty
        {
            get { return new EntityId(); }
        }

        public EntityId(Obj3DType type, long uId)
        {
            this.type = type;
            this.uniqueId = uId;
        }

        public override string ToString()
        {
            return type + ":" + uniqueId;
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(EntityId)) return false;
            return this == (EntityId)obj;
        }

        public override int GetHashCode()
        {
            int m = (int)(uniqueId >> 32);
            int n = (int)(uniqueId & uint.MaxValue);
            // Mixes the high and low 32-bit halves of uniqueId, then ORs the type into the top
            // bits. For example, type 1 with uniqueId 5 gives 1<<28 | 5. Equal ids always give
            // equal hashes.
            return (int)type << 28 | m * 100000 + n;
        }

        public static bool operator==(EntityId x, EntityId y)
        {
            return x.type == y.type && x.uniqueId == y.uniqueId;
        }

        public static bool operator!=(EntityId x, EntityId y)
        {
            return x.type != y.type || x.uniqueId != y.uniqueId;
        }

        public static implicit operator bool(EntityId id)
        {
            return id.type != Obj3DType.None;
        }
    }
}
