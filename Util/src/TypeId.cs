/// <summary>
/// Wraps a single int split in decimal into two parts: main is typeId / 1000 and subs is typeId %
/// 1000, so 12034 prints as "12:34". Equality and hashing use only the raw int. A TypeId converts
/// to int implicitly, and an int becomes a TypeId only through an explicit cast.
/// </summary>
public struct TypeId {
    public int typeId;

    public static readonly int D = 1000;

    public int main {
        get { return typeId / D; }
    }

    public int subs {
        get { return typeId % D; }
    }

    public override bool Equals(object obj) {
        if (obj is TypeId) {
            return typeId == ((TypeId)obj).typeId;
        }
        else return false;
    }

    public override int GetHashCode() {
        return typeId;
    }

    public override string ToString() {
        return main.ToString() + ":" + subs.ToString();
    }

    public static bool operator ==(TypeId a, TypeId b) {
        return a.typeId == b.typeId;
    }

    public static bool operator !=(TypeId a, TypeId b) {
        return !(a == b);
    }

    public static implicit operator int(TypeId v) {
        return v.typeId;
    }

    public static explicit operator TypeId(int v) {
        return new TypeId { typeId = v };
    }
}
