namespace Util
{
    using System;

    public interface ISerializable
    {
        void Write(IStream os);
        void Read(IStream os);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IgnoreAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PrimaryKeyAttribute : Attribute { }

    // A List<> field filled from consecutive rows: a row whose first cell is empty adds to the
    // record above it.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ExcelX2Attribute : Attribute { }

    // A class-typed field spread over several columns.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute { }

    public interface IAlloc<T>
    {
        T _Alloc();
        void _Free(T obj);
    }

    public interface IArrayAlloc<T>
    {
        T[] _Alloc(int size);
        void _Free(T[] buffer);
    }

    public interface IPoolable
    {
        void UnInitialize();
    }

    public interface ICache<K, V>
    {
        bool TryGetValue(K k, out V v);
        void Insert(K k, V v);
        V Remove(K k);
    }

    public interface IByteArrayBuffer
    {
        byte[] buffer { get; }
        int offset { get; }
        int count { get; }
    }

    public interface IYieldInstruction
    {
        bool done { get; }
    }

    public interface ILogger
    {
        void Debug(string msg, Exception e);
        void Info(string msg, Exception e);
        void Warn(string msg, Exception e);
        void Error(string msg, Exception e);
        void Fatal(string msg, Exception e);
    }

    [Flags]
    public enum LogLevel
    {
        Debug = 1,
        Info = 2,
        Warn = 4,
        Error = 8,
        Fatal = 16,
    }
}
