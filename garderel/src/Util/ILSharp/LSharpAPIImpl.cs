/*
 * Holds one script instance that OnInitialize creates by type name. The lifecycle calls and both
 * invoke paths forward to that instance, so OnInitialize must run first. GetMethod resolves a
 * MethodInfo once for later Invoke calls, while CarefullyInvoke searches by name and arguments on
 * every call.
 */
using System;
using System.Reflection;
using garderel.LSharpScript;

namespace Util.ILSharp
{
    // Script host: scripts are plain classes of this assembly, created and called by reflection.
    public class LSharpAPIImpl : ILSharpAPI
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        ILSharpScript m_script;

        public object hotfixScript
        {
            get { return m_script; }
        }

        // "@dailySign" -> "DailySign"
        public static string RegularType(string name)
        {
            name = name.TrimStart('@');
            return char.ToUpper(name[0]) + name.Substring(1);
        }

        public void OnInitialize(string name, BehaviorWrapper api)
        {
            // GetType with true throws when no type of ILSharpScript's assembly has this name,
            // which must be namespace-qualified.
            m_script = (ILSharpScript)Activator.CreateInstance(typeof(ILSharpScript).Assembly.GetType(name, true));
            m_script.OnInitialize(api);
        }

        public void OnUnInitialize()
        {
            m_script.OnUnInitialize();
        }

        public void OnShow()
        {
            m_script.OnShow();
        }

        public void OnHide()
        {
            m_script.OnHide();
        }

        // Calls the method when the script has one that takes these arguments, else does nothing.
        public object CarefullyInvoke(string methodName, params object[] objs)
        {
            foreach (var m in m_script.GetType().GetMethods(Flags))
            {
                // The first method, in GetMethods order, that has this name and fitting arguments
                // is the one called.
                if (m.Name == methodName && Fits(m.GetParameters(), objs))
                {
                    return m.Invoke(m_script, objs);
                }
            }
            return null;
        }

        public object GetMethod(string methodName, params Type[] types)
        {
            return m_script.GetType().GetMethod(methodName, Flags, null, types, null);
        }

        public object Invoke(object method, params object[] objs)
        {
            return ((MethodInfo)method).Invoke(m_script, objs);
        }

        static bool Fits(ParameterInfo[] ps, object[] objs)
        {
            if (ps.Length != objs.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                // A null argument fits only a reference-type parameter. Any other argument needs a
                // runtime type assignable to the parameter, so an int won't fit a long.
                if (objs[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(objs[i])) return false;
            }
            return true;
        }
    }
}
