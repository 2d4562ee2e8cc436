// Stand-in for the Cua script VM: scripts run here as plain C#, so a script type is its CLR type, a plain object passes through and methods are called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VM
{
    public interface IType
    {
        Type type { get; }
        bool IsArray { get; }
        bool IsValueType { get; }
        IType[] gargs { get; }
        Env env { get; }
        object InitObj();
        IField[] GetFields(BindingFlags flags);
    }

    public interface IArrayType : IType
    {
        IType GetElementType();
    }

    public interface IField
    {
        string name { get; }
        IType fieldType { get; }
        bool IsDefined(IType attrType, bool inherit);
        object GetValue(object obj);
        void SetValue(object obj, object value);
    }

    public interface IMethod { }

    public interface ICrosserBridge { }

    public class CuaInstance
    {
        public IType type;

        public static object RetriveSpecifyValue(object obj)
        {
            return obj;
        }
    }

    public class MethodTypes
    {
        public IType returnType;
        public IType[] args;
        public IType[] gargs;
    }

    public static class Helper
    {
        public static readonly IType[] NullTypes = new IType[0];

        public static IType[] MakeParameters(Env env, MethodInfo m)
        {
            return Array.ConvertAll(m.GetParameters(), p => env.GetType(p.ParameterType));
        }
    }

    public static class CuaEntry
    {
        public enum AssemblyType
        {
            Cua,
        }

        public static IMethod CuaMethod(IType type, string name, MethodTypes mt)
        {
            var m = type.type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                null, Array.ConvertAll(mt.args, t => t.type), null);
            return m != null ? new ClrMethod { info = m } : null;
        }
    }

    public class Env
    {
        readonly Dictionary<Type, ClrType> m_types = new Dictionary<Type, ClrType>();

        // A plain object passes through, so no interface needs a bridge.
        public static void RegCrosser(Type type, Type bridge)
        {
        }

        public object Call(IMethod m, object self, params object[] args)
        {
            return ((ClrMethod)m).info.Invoke(self, args);
        }

        public IType GetType(Type type)
        {
            ClrType t;
            if (!m_types.TryGetValue(type, out t))
            {
                m_types.Add(type, t = new ClrType { type = type, env = this });
            }
            return t;
        }
    }

    class ClrMethod : IMethod
    {
        public MethodInfo info;
    }

    class ClrType : IArrayType
    {
        public Type type { get; set; }
        public Env env { get; set; }
        public bool IsArray { get { return type.IsArray; } }
        public bool IsValueType { get { return type.IsValueType; } }
        public IType[] gargs { get { return Array.ConvertAll(type.GetGenericArguments(), env.GetType); } }
        public object InitObj() { return Activator.CreateInstance(type); }
        public IType GetElementType() { return env.GetType(type.GetElementType()); }

        public IField[] GetFields(BindingFlags flags)
        {
            return Array.ConvertAll(type.GetFields(flags), f => (IField)new ClrField { info = f, env = env });
        }
    }

    class ClrField : IField
    {
        public FieldInfo info;
        public Env env;
        public string name { get { return info.Name; } }
        public IType fieldType { get { return env.GetType(info.FieldType); } }
        public bool IsDefined(IType attrType, bool inherit) { return info.IsDefined(attrType.type, inherit); }
        public object GetValue(object obj) { return info.GetValue(obj); }
        public void SetValue(object obj, object value) { info.SetValue(obj, value); }
    }
}
