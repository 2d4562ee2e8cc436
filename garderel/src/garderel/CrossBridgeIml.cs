/*
 * Bridges host-side interfaces to methods defined on a VM.CuaInstance, so that host code can call
 * such an object through an ordinary C# interface. Each _...Impl class implements one interface.
 * When Create binds an instance, the class resolves the matching method for each interface member
 * once per inst.type and stores the pair in its static _MethodCache. Each interface method then
 * finds its own entry by MethodBase.GetCurrentMethod() and forwards its arguments through
 * inst.type.env.Call. CrossBridgeImpl.Reg() registers each interface-to-bridge pairing with
 * VM.Env.RegCrosser, and CrossBridgeImpl.Conv applies optional converters to values returned
 * across the bridge.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using BindingFlags = System.Reflection.BindingFlags;
using UnityEngine;
using Object = System.Object;
using garderel;
using garderel.pps;

namespace garderel
{
    class _IProtoImpl : Net.IProto, VM.ICrosserBridge
    {
        /// <summary>
        /// Instance bound by Create; every forwarded call targets it, so Create must run before any
        /// interface method or inst is still null.
        /// </summary>
        VM.CuaInstance inst;
        /// <summary>
        /// Shared by all _IProtoImpl objects: it maps each inst.type plus C# MethodInfo to the
        /// resolved method, so resolution happens once per type rather than once per instance.
        /// </summary>
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            // A later instance of a type already seen only stores inst and reuses the lookups made
            // by the first Create for that type.
            if (cache.Cached(inst.type))
                return;

            // The MethodInfo fetched here is the cache key, and it must be the same method that
            // MethodBase.GetCurrentMethod() returns inside Process, so the name string has to
            // match the C# method exactly.
            MethodInfo m0 = this.GetType().GetMethod("Process", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Parameter types come from the C# signature via MakeParameters; returnType is left
            // null and gargs is NullTypes in every lookup in this file.
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            // The plain member name is tried first; a null result means no match, so the second
            // lookup tries the interface-qualified name.
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "Process", t0);
            if (m0_m == null)
            {
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "Net.IProto.Process", t0);
            }
            // cache.Add runs even when both lookups returned null.
            cache.Add(inst.type, m0, m0_m);
        }

        public void Process(string remoteAddr, string localAddr)
        {
            // Finds the method resolved in Create for this instance's type, keyed by the currently
            // executing MethodInfo.
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            // Both addresses are forwarded in their original order; Process is void, so any result
            // of the call is discarded.
            inst.type.env.Call(invoker, inst, remoteAddr, localAddr);
        }
    }
    /// <summary>
    /// Same pattern as _IProtoImpl, resolving four members: Alloc, Free, Decode and Encode.
    /// </summary>
    class _IProtoFactoryImpl : Net.IProtoFactory, VM.ICrosserBridge
    {
        VM.CuaInstance inst;
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            if (cache.Cached(inst.type))
                return;

            MethodInfo m0 = this.GetType().GetMethod("Alloc", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "Alloc", t0);
            if (m0_m == null)
            {
                // The fallback uses the namespace-relative name Net.IProtoFactory.Alloc.
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "Net.IProtoFactory.Alloc", t0);
            }
            cache.Add(inst.type, m0, m0_m);
            {
            // Each following block repeats the lookup for one more member (Free, Decode, Encode)
            // and adds it under the same inst.type.
            MethodInfo m1 = this.GetType().GetMethod("Free", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t1 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m1),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m1_m = VM.CuaEntry.CuaMethod(inst.type, "Free", t1);
            if (m1_m == null)
            {
                m1_m = VM.CuaEntry.CuaMethod(inst.type, "Net.IProtoFactory.Free", t1);
            }
            cache.Add(inst.type, m1, m1_m);
            {
            MethodInfo m2 = this.GetType().GetMethod("Decode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t2 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m2),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m2_m = VM.CuaEntry.CuaMethod(inst.type, "Decode", t2);
            if (m2_m == null)
            {
                m2_m = VM.CuaEntry.CuaMethod(inst.type, "Net.IProtoFactory.Decode", t2);
            }
            cache.Add(inst.type, m2, m2_m);
            {
            MethodInfo m3 = this.GetType().GetMethod("Encode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t3 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m3),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m3_m = VM.CuaEntry.CuaMethod(inst.type, "Encode", t3);
            if (m3_m == null)
            {
                m3_m = VM.CuaEntry.CuaMethod(inst.type, "Net.IProtoFactory.Encode", t3);
            }
            cache.Add(inst.type, m3, m3_m);
        }
        }
        }
        }

        /// <summary>
        /// The result passes through CrossBridgeImpl.Conv keyed on (Net.IProtoFactory, "Alloc");
        /// with no registered converter it comes back unchanged.
        /// </summary>
        public object Alloc(int pId)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            Object ret = inst.type.env.Call(invoker, inst, pId);
            return CrossBridgeImpl.Conv(typeof(Net.IProtoFactory), "Alloc", ret);
        }

        public void Free(object proto)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            // proto is forwarded as is and nothing is returned.
            inst.type.env.Call(invoker, inst, proto);
        }

        public object Decode(Util.IStream ms)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            Object ret = inst.type.env.Call(invoker, inst, ms);
            // Decode's result also goes through Conv, this time keyed on "Decode".
            return CrossBridgeImpl.Conv(typeof(Net.IProtoFactory), "Decode", ret);
        }

        public void Encode(object proto, Util.IStream ms)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            // Arguments keep their order: proto first, then the stream.
            inst.type.env.Call(invoker, inst, proto, ms);
        }
    }
    /// <summary>
    /// Bridges IActionState's three parameterless members: Enter, Leave and Done.
    /// </summary>
    class _IActionStateImpl : IActionState, VM.ICrosserBridge
    {
        VM.CuaInstance inst;
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            if (cache.Cached(inst.type))
                return;

            MethodInfo m0 = this.GetType().GetMethod("Enter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "Enter", t0);
            if (m0_m == null)
            {
                // Here the qualified fallback is IActionState.Enter, without a namespace prefix.
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "IActionState.Enter", t0);
            }
            cache.Add(inst.type, m0, m0_m);
            {
            MethodInfo m1 = this.GetType().GetMethod("Leave", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t1 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m1),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m1_m = VM.CuaEntry.CuaMethod(inst.type, "Leave", t1);
            if (m1_m == null)
            {
                m1_m = VM.CuaEntry.CuaMethod(inst.type, "IActionState.Leave", t1);
            }
            cache.Add(inst.type, m1, m1_m);
            {
            MethodInfo m2 = this.GetType().GetMethod("Done", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t2 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m2),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m2_m = VM.CuaEntry.CuaMethod(inst.type, "Done", t2);
            if (m2_m == null)
            {
                m2_m = VM.CuaEntry.CuaMethod(inst.type, "IActionState.Done", t2);
            }
            cache.Add(inst.type, m2, m2_m);
        }
        }
        }

        public void Enter()
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            // Enter takes no arguments, so null is passed in the argument position of env.Call;
            // Leave and Done do the same.
            inst.type.env.Call(invoker, inst, null);
        }

        public void Leave()
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, null);
        }

        public void Done()
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, null);
        }
    }
    /// <summary>
    /// Bridges ILoadingFrame's single member, HideAtTime.
    /// </summary>
    class _ILoadingFrameImpl : ILoadingFrame, VM.ICrosserBridge
    {
        VM.CuaInstance inst;
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            if (cache.Cached(inst.type))
                return;

            MethodInfo m0 = this.GetType().GetMethod("HideAtTime", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "HideAtTime", t0);
            if (m0_m == null)
            {
                // Unlike the other bridges in this file, this fallback name includes the garderel
                // namespace prefix.
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "garderel.ILoadingFrame.HideAtTime", t0);
            }
            cache.Add(inst.type, m0, m0_m);
        }

        public void HideAtTime(float time)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, time);
        }
    }
    /// <summary>
    /// Bridges ITouchMessage's eight pointer and drag handlers; each one forwards its
    /// PointerEventData unchanged.
    /// </summary>
    class _ITouchMessageImpl : ITouchMessage, VM.ICrosserBridge
    {
        VM.CuaInstance inst;
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            if (cache.Cached(inst.type))
                return;

            MethodInfo m0 = this.GetType().GetMethod("OnPointerClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "OnPointerClick", t0);
            if (m0_m == null)
            {
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnPointerClick", t0);
            }
            cache.Add(inst.type, m0, m0_m);
            {
            // The blocks from here resolve the remaining seven handlers, so all eight entries are
            // cached once the first Create for a type returns.
            MethodInfo m1 = this.GetType().GetMethod("OnPointerDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t1 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m1),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m1_m = VM.CuaEntry.CuaMethod(inst.type, "OnPointerDown", t1);
            if (m1_m == null)
            {
                m1_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnPointerDown", t1);
            }
            cache.Add(inst.type, m1, m1_m);
            {
            MethodInfo m2 = this.GetType().GetMethod("OnPointerUp", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t2 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m2),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m2_m = VM.CuaEntry.CuaMethod(inst.type, "OnPointerUp", t2);
            if (m2_m == null)
            {
                m2_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnPointerUp", t2);
            }
            cache.Add(inst.type, m2, m2_m);
            {
            MethodInfo m3 = this.GetType().GetMethod("OnPointerExit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t3 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m3),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m3_m = VM.CuaEntry.CuaMethod(inst.type, "OnPointerExit", t3);
            if (m3_m == null)
            {
                m3_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnPointerExit", t3);
            }
            cache.Add(inst.type, m3, m3_m);
            {
            MethodInfo m4 = this.GetType().GetMethod("OnBeginDrag", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t4 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m4),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m4_m = VM.CuaEntry.CuaMethod(inst.type, "OnBeginDrag", t4);
            if (m4_m == null)
            {
                m4_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnBeginDrag", t4);
            }
            cache.Add(inst.type, m4, m4_m);
            {
            MethodInfo m5 = this.GetType().GetMethod("OnDrag", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t5 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m5),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m5_m = VM.CuaEntry.CuaMethod(inst.type, "OnDrag", t5);
            if (m5_m == null)
            {
                m5_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnDrag", t5);
            }
            cache.Add(inst.type, m5, m5_m);
            {
            MethodInfo m6 = this.GetType().GetMethod("OnEndDrag", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t6 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m6),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m6_m = VM.CuaEntry.CuaMethod(inst.type, "OnEndDrag", t6);
            if (m6_m == null)
            {
                m6_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnEndDrag", t6);
            }
            cache.Add(inst.type, m6, m6_m);
            {
            MethodInfo m7 = this.GetType().GetMethod("OnStationary", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t7 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m7),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m7_m = VM.CuaEntry.CuaMethod(inst.type, "OnStationary", t7);
            if (m7_m == null)
            {
                m7_m = VM.CuaEntry.CuaMethod(inst.type, "ITouchMessage.OnStationary", t7);
            }
            cache.Add(inst.type, m7, m7_m);
        }
        }
        }
        }
        }
        }
        }
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, eventData);
        }

        /// <summary>
        /// The parameter is named ev here but is forwarded exactly like eventData in the other
        /// handlers.
        /// </summary>
        public void OnStationary(UnityEngine.EventSystems.PointerEventData ev)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            inst.type.env.Call(invoker, inst, ev);
        }
    }
    /// <summary>
    /// Bridges IListRectable, whose single member Size returns a value type.
    /// </summary>
    class _IListRectableImpl : IListRectable, VM.ICrosserBridge
    {
        VM.CuaInstance inst;
        static _MethodCache cache = new _MethodCache();
        public void Create(VM.CuaInstance inst)
        {
            this.inst = inst;

            if (cache.Cached(inst.type))
                return;

            MethodInfo m0 = this.GetType().GetMethod("Size", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            VM.MethodTypes t0 = new VM.MethodTypes
            {
                returnType = null,
                args = VM.Helper.MakeParameters(inst.type.env, m0),
                gargs = VM.Helper.NullTypes,
            };
            VM.IMethod m0_m = VM.CuaEntry.CuaMethod(inst.type, "Size", t0);
            if (m0_m == null)
            {
                m0_m = VM.CuaEntry.CuaMethod(inst.type, "IListRectable.Size", t0);
            }
            cache.Add(inst.type, m0, m0_m);
        }

        public UnityEngine.Vector2 Size(int index)
        {
            VM.IMethod invoker = cache.Find(inst.type, MethodBase.GetCurrentMethod());
            Object ret = inst.type.env.Call(invoker, inst, index);
            // The result is unboxed to Vector2 after Conv. If the called method returns null or
            // anything other than a boxed Vector2, and no converter maps it, this cast throws.
            return (UnityEngine.Vector2)CrossBridgeImpl.Conv(typeof(IListRectable), "Size", ret);
        }
    }
    /// <summary>
    /// Registers the bridge classes and keeps optional converters for values returned through them.
    /// </summary>
    public class CrossBridgeImpl
    {
        /// <summary>
        /// Searched linearly by Conv; this class only ever adds entries to the list.
        /// </summary>
        static List<Convert> m_converts = new List<Convert>();
        /// <summary>
        /// One converter, keyed by interface Type and method name.
        /// </summary>
        class Convert
        {
            public Type type;
            public string method;
            public Func<object, object> conv;
        }

        /// <summary>
        /// Pairs each host interface type with its bridge class through VM.Env.RegCrosser; fifteen
        /// pairs are registered.
        /// </summary>
        public static void Reg()
        {
            VM.Env.RegCrosser(typeof(IDisposable), typeof(_IDisposableImpl));
            VM.Env.RegCrosser(typeof(System.Collections.IEnumerator), typeof(_IEnumeratorImpl));
            VM.Env.RegCrosser(typeof(System.Collections.IEnumerable), typeof(_IEnumerableImpl));
            VM.Env.RegCrosser(typeof(Util.ILogger), typeof(_ILoggerImpl));
            VM.Env.RegCrosser(typeof(Util.IYieldInstruction), typeof(_IYieldInstructionImpl));
            VM.Env.RegCrosser(typeof(Util.ISerializable), typeof(_ISerializableImpl));
            VM.Env.RegCrosser(typeof(Util.AutoRelease), typeof(_AutoReleaseImpl));
            VM.Env.RegCrosser(typeof(IModule), typeof(_IModuleImpl));
            VM.Env.RegCrosser(typeof(IGameEvent), typeof(_IGameEventImpl));
            VM.Env.RegCrosser(typeof(Net.IProto), typeof(_IProtoImpl));
            VM.Env.RegCrosser(typeof(Net.IProtoFactory), typeof(_IProtoFactoryImpl));
            VM.Env.RegCrosser(typeof(IActionState), typeof(_IActionStateImpl));
            VM.Env.RegCrosser(typeof(ILoadingFrame), typeof(_ILoadingFrameImpl));
            VM.Env.RegCrosser(typeof(ITouchMessage), typeof(_ITouchMessageImpl));
            VM.Env.RegCrosser(typeof(IListRectable), typeof(_IListRectableImpl));
        }

        public static void Reg(Type type, string method, Func<object, object> conv)
        {
            // Duplicates are accepted, but Conv uses only the first entry that matches both type
            // and method, so a later registration for the same pair has no effect.
            m_converts.Add(new Convert { type = type, method = method, conv = conv});
        }

        /// <summary>
        /// Example: Conv(typeof(Net.IProtoFactory), "Alloc", x) returns conv(x) if a converter was
        /// registered for that exact pair, otherwise x itself. Types are compared by exact
        /// equality, so a converter registered on a base or derived type does not match.
        /// </summary>
        public static object Conv(Type type, string method, object src)
        {
            var fd = m_converts.Find(it => it.type == type && it.method == method);
            if (fd == null)
                return src;

            return fd.conv(src);
        }
    }
}
