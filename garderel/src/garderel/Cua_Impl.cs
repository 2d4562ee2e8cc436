/*
 * Bridges host-side interfaces to objects that live in the script VM, so host code can call an
 * interface member and have the script's implementation run. Each bridge class is given a
 * CuaInstance through Create. On the first instance of a given script type, Create resolves one
 * script method per interface member and stores it in that class's static _MethodCache. Every
 * member then finds its script method by its own reflected name, taken from
 * MethodBase.GetCurrentMethod, and forwards its arguments to inst.type.env.Call. Create must run
 * before any other member, since the cache lookup relies on the type already having an entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using VM;

namespace garderel
{
    /// <summary>
    /// Maps a script type to the script methods resolved for it, keyed by host method name alone
    /// rather than by full signature. Each bridge class owns its own static instance, so one IType
    /// can be cached separately in several bridges.
    /// </summary>
    internal class _MethodCache
    {
        /// <summary>
        /// True once Add has stored at least one method for the type; Create uses this to resolve a
        /// type's methods only on its first instance.
        /// </summary>
        public bool Cached(IType type)
        {
            return m_methods.ContainsKey(type);
        }

        /// <summary>
        /// Creates the per-type dictionary on first use, then files the script method under the
        /// reflected host method's name, for example "MoveNext" or "get_Current". A null cvmMethod
        /// is stored as is, and adding the same name twice for one type throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        public void Add(IType type, MethodInfo sysMethod, IMethod cvmMethod)
        {
            var dict = (Dictionary<string, IMethod>)null;
            if (!m_methods.TryGetValue(type, out dict))
            {
                // The assignment inside the call both stores the new dictionary and leaves it in
                // dict for the insert below.
                m_methods.Add(type, dict = new Dictionary<string, IMethod>());
            }

            dict.Add(sysMethod.Name, cvmMethod);
        }

        /// <summary>
        /// Looks up by sysMethod.Name, which for a property getter is the accessor name such as
        /// "get_Current", matching what Create stored. The outer indexer throws
        /// KeyNotFoundException if the type was never added, so callers depend on Create having
        /// run; an unknown name within a known type returns null instead.
        /// </summary>
        public IMethod Find(IType type, MethodBase sysMethod)
        {
            var cvmMethod = (IMethod)null;
            m_methods[type].TryGetValue(sysMethod.Name, out cvmMethod);
            return cvmMethod;
        }

        private Dictionary<IType, Dictionary<string, IMethod>> m_methods = new Dictionary<IType, Dictionary<string, IMethod>>();
    }

    /// <summary>
    /// Forwards IDisposable.Dispose to the script object's own Dispose.
    /// </summary>
    internal class _IDisposableImpl : System.IDisposable, ICrosserBridge
    {
        /// <summary>
        /// Shared by all instances of this bridge, so method resolution is paid once per script
        /// type, not once per object.
        /// </summary>
        private static _MethodCache cache = new _MethodCache();
        /// <summary>
        /// Script object this bridge stands for; set by Create and used by every forwarded call.
        /// </summary>
        private CuaInstance inst;
        /// <summary>
        /// Binds the bridge to inst, then, if this script type is new, reflects on the bridge's own
        /// Dispose and asks the VM for a matching script method. The plain name is tried first; if
        /// that yields null, the explicit-interface name is tried, covering script classes that
        /// implement the member explicitly. The result, possibly still null, is cached under the
        /// host method.
        /// </summary>
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            // Instance, Public and NonPublic flags find the bridge's own method; its parameter
            // list is what Helper.MakeParameters turns into VM types.
            var cls =this.GetType().GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // returnType is left null and generic arguments are set to Helper.NullTypes, so only
            // the argument list is taken from the reflected method.
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "Dispose", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "System.IDisposable.Dispose", mt);
            cache.Add(inst.type, cls, cvm); }
        public void Dispose()
        {
            // Inside Dispose, GetCurrentMethod returns this method, whose Name is the key Create
            // stored, so no member needs a hard-coded string.
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
    }

    /// <summary>
    /// Lets host code step through a script object via the non-generic IEnumerator. Create resolves
    /// MoveNext, get_Current and Reset in that order, each with the same plain-then-qualified name
    /// fallback.
    /// </summary>
    internal class _IEnumeratorImpl : System.Collections.IEnumerator, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("MoveNext", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "MoveNext", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "System.Collections.IEnumerator.MoveNext", mt);
            cache.Add(inst.type, cls, cvm);
            // The property is resolved through its compiler-generated getter name "get_Current",
            // because that is also the name GetCurrentMethod reports inside the getter body.
            var cls1 =this.GetType().GetMethod("get_Current", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt1 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls1), gargs = Helper.NullTypes };
            var cvm1 = CuaEntry.CuaMethod(inst.type, "get_Current", mt1);
            if (cvm1 == null) cvm1 = CuaEntry.CuaMethod(inst.type, "System.Collections.IEnumerator.get_Current", mt1);
            cache.Add(inst.type, cls1, cvm1);
            var cls2 =this.GetType().GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt2 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls2), gargs = Helper.NullTypes };
            var cvm2 = CuaEntry.CuaMethod(inst.type, "Reset", mt2);
            if (cvm2 == null) cvm2 = CuaEntry.CuaMethod(inst.type, "System.Collections.IEnumerator.Reset", mt2);
            cache.Add(inst.type, cls2, cvm2); }
        public object Current
        {
            get { 
                var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
var b0 = inst.type.env.Call(cvm, inst, null);
// The raw VM value is passed to CrossBridgeImpl.Conv together with the interface type and member
// name before it is returned to the host.
return CrossBridgeImpl.Conv(typeof(System.Collections.IEnumerator), "Current", b0);
             } set { 
                var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
 inst.type.env.Call(cvm, inst, new object[]{value}); 
             }
        }
        public bool MoveNext()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
// The script's result comes back as object, and Convert.ToBoolean turns it into the bool the
// interface needs; a boxed true stays true, while a numeric 0 or a null becomes false.
return Convert.ToBoolean(inst.type.env.Call(cvm, inst, null));
        }
        public void Reset()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
    }

    /// <summary>
    /// Exposes a script object as a non-generic IEnumerable so that host foreach loops can run over
    /// it.
    /// </summary>
    internal class _IEnumerableImpl : System.Collections.IEnumerable, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("GetEnumerator", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "GetEnumerator", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "System.Collections.IEnumerable.GetEnumerator", mt);
            cache.Add(inst.type, cls, cvm); }
        public System.Collections.IEnumerator GetEnumerator()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
var b0 = inst.type.env.Call(cvm, inst, null);
// The converted value is cast with "as", so a result that is not an IEnumerator comes back as null
// rather than throwing here.
return CrossBridgeImpl.Conv(typeof(System.Collections.IEnumerable), "GetEnumerator", b0) as System.Collections.IEnumerator;
        }
    }

    /// <summary>
    /// Routes five logging levels to the script object's methods of the same names, each taking a
    /// message and an exception.
    /// </summary>
    internal class _ILoggerImpl : Util.ILogger, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        /// <summary>
        /// Resolves Debug, Info, Warn, Error and Fatal in turn. All five share the (string,
        /// Exception) parameter list, so each MethodTypes differs only in the reflected method it
        /// was built from.
        /// </summary>
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("Debug", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "Debug", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "Util.ILogger.Debug", mt);
            cache.Add(inst.type, cls, cvm);
            var cls1 =this.GetType().GetMethod("Info", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt1 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls1), gargs = Helper.NullTypes };
            var cvm1 = CuaEntry.CuaMethod(inst.type, "Info", mt1);
            if (cvm1 == null) cvm1 = CuaEntry.CuaMethod(inst.type, "Util.ILogger.Info", mt1);
            cache.Add(inst.type, cls1, cvm1);
            var cls2 =this.GetType().GetMethod("Warn", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt2 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls2), gargs = Helper.NullTypes };
            var cvm2 = CuaEntry.CuaMethod(inst.type, "Warn", mt2);
            if (cvm2 == null) cvm2 = CuaEntry.CuaMethod(inst.type, "Util.ILogger.Warn", mt2);
            cache.Add(inst.type, cls2, cvm2);
            var cls3 =this.GetType().GetMethod("Error", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt3 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls3), gargs = Helper.NullTypes };
            var cvm3 = CuaEntry.CuaMethod(inst.type, "Error", mt3);
            if (cvm3 == null) cvm3 = CuaEntry.CuaMethod(inst.type, "Util.ILogger.Error", mt3);
            cache.Add(inst.type, cls3, cvm3);
            var cls4 =this.GetType().GetMethod("Fatal", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt4 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls4), gargs = Helper.NullTypes };
            var cvm4 = CuaEntry.CuaMethod(inst.type, "Fatal", mt4);
            if (cvm4 == null) cvm4 = CuaEntry.CuaMethod(inst.type, "Util.ILogger.Fatal", mt4);
            cache.Add(inst.type, cls4, cvm4); }
        /// <summary>
        /// Both arguments go to the VM in declaration order, msg then e; a null e is passed through
        /// as a null element of the array.
        /// </summary>
        public void Debug(string msg, System.Exception e)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{msg,e});
        }
        public void Info(string msg, System.Exception e)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{msg,e});
        }
        public void Warn(string msg, System.Exception e)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{msg,e});
        }
        public void Error(string msg, System.Exception e)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{msg,e});
        }
        public void Fatal(string msg, System.Exception e)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{msg,e});
        }
    }

    /// <summary>
    /// Forwards reads of "done" to the script object so the host can poll a script-defined yield
    /// instruction for completion.
    /// </summary>
    internal class _IYieldInstructionImpl : Util.IYieldInstruction, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("get_done", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "get_done", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "Util.IYieldInstruction.get_done", mt);
            cache.Add(inst.type, cls, cvm); }
        public bool done
        {
            get { 
                var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
var b0 = inst.type.env.Call(cvm, inst, null);
// A null result from the VM converts to false, so a script getter that returns nothing reads as
// not done.
return Convert.ToBoolean(b0);
             } set { 
                var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
 inst.type.env.Call(cvm, inst, new object[]{value}); 
             }
        }
    }

    /// <summary>
    /// Hands the host's Util.IStream straight to the script's Write and Read, letting script
    /// classes serialize themselves through the host stream.
    /// </summary>
    internal class _ISerializableImpl : Util.ISerializable, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("Write", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "Write", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "Util.ISerializable.Write", mt);
            cache.Add(inst.type, cls, cvm);
            var cls1 =this.GetType().GetMethod("Read", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt1 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls1), gargs = Helper.NullTypes };
            var cvm1 = CuaEntry.CuaMethod(inst.type, "Read", mt1);
            if (cvm1 == null) cvm1 = CuaEntry.CuaMethod(inst.type, "Util.ISerializable.Read", mt1);
            cache.Add(inst.type, cls1, cvm1); }
        /// <summary>
        /// The stream object is passed as the single argument, without conversion.
        /// </summary>
        public void Write(Util.IStream bs)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{bs});
        }
        public void Read(Util.IStream bs)
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, new object[]{bs});
        }
    }

    /// <summary>
    /// Derives from the Util.AutoRelease base class rather than an interface, overriding
    /// UnInitialize so the release work runs in the script object.
    /// </summary>
    internal class _AutoReleaseImpl : Util.AutoRelease, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("UnInitialize", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "UnInitialize", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "Util.AutoRelease.UnInitialize", mt);
            cache.Add(inst.type, cls, cvm); }
        /// <summary>
        /// Sends the call to the script only; the base implementation of UnInitialize is not
        /// invoked.
        /// </summary>
        public override void UnInitialize()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
    }
}

namespace garderel
{
    /// <summary>
    /// Bridges the module lifecycle callbacks OnLogin, OnLogout, OnMainEnter and OnMainExit to a
    /// script module. None of them take arguments or return a value.
    /// </summary>
    internal class _IModuleImpl : IModule, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        /// <summary>
        /// Fallback names carry the "garderel.IModule." prefix because the interface is declared in
        /// this namespace, matching the name an explicit implementation would have.
        /// </summary>
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("OnLogin", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "OnLogin", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "garderel.IModule.OnLogin", mt);
            cache.Add(inst.type, cls, cvm);
            var cls1 =this.GetType().GetMethod("OnLogout", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt1 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls1), gargs = Helper.NullTypes };
            var cvm1 = CuaEntry.CuaMethod(inst.type, "OnLogout", mt1);
            if (cvm1 == null) cvm1 = CuaEntry.CuaMethod(inst.type, "garderel.IModule.OnLogout", mt1);
            cache.Add(inst.type, cls1, cvm1);
            var cls2 =this.GetType().GetMethod("OnMainEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt2 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls2), gargs = Helper.NullTypes };
            var cvm2 = CuaEntry.CuaMethod(inst.type, "OnMainEnter", mt2);
            if (cvm2 == null) cvm2 = CuaEntry.CuaMethod(inst.type, "garderel.IModule.OnMainEnter", mt2);
            cache.Add(inst.type, cls2, cvm2);
            var cls3 =this.GetType().GetMethod("OnMainExit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt3 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls3), gargs = Helper.NullTypes };
            var cvm3 = CuaEntry.CuaMethod(inst.type, "OnMainExit", mt3);
            if (cvm3 == null) cvm3 = CuaEntry.CuaMethod(inst.type, "garderel.IModule.OnMainExit", mt3);
            cache.Add(inst.type, cls3, cvm3); }
        public void OnLogin()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
        public void OnLogout()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
        public void OnMainEnter()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
        public void OnMainExit()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
    }

    /// <summary>
    /// Forwards game start and stop notifications to a script object. Create resolves both methods
    /// once per script type, in the same pattern as the other bridges.
    /// </summary>
    internal class _IGameEventImpl : IGameEvent, ICrosserBridge
    {
        private static _MethodCache cache = new _MethodCache();
        private CuaInstance inst;
        public void Create(CuaInstance inst) { this.inst = inst;
            if (cache.Cached(inst.type)) return;
            var cls =this.GetType().GetMethod("OnStartGame", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls), gargs = Helper.NullTypes };
            var cvm = CuaEntry.CuaMethod(inst.type, "OnStartGame", mt);
            if (cvm == null) cvm = CuaEntry.CuaMethod(inst.type, "garderel.IGameEvent.OnStartGame", mt);
            cache.Add(inst.type, cls, cvm);
            var cls1 =this.GetType().GetMethod("OnStopGame", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var mt1 = new MethodTypes { returnType = null, args = Helper.MakeParameters(inst.type.env, cls1), gargs = Helper.NullTypes };
            var cvm1 = CuaEntry.CuaMethod(inst.type, "OnStopGame", mt1);
            if (cvm1 == null) cvm1 = CuaEntry.CuaMethod(inst.type, "garderel.IGameEvent.OnStopGame", mt1);
            cache.Add(inst.type, cls1, cvm1); }
        /// <summary>
        /// Called with a null argument array, since the interface method takes no parameters.
        /// </summary>
        public void OnStartGame()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
        public void OnStopGame()
        {
            var cvm = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(cvm, inst, null);
        }
    }
}
