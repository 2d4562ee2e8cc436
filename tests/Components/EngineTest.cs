using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Util;
using Util.ILSharp;
using Xunit;

namespace Tests.Components
{
    // Base of the component tests: objects made here are destroyed after each test, singletons made
    // fresh for a test are dropped after it and the ones before put back.
    public abstract class EngineTest : IDisposable
    {
        readonly List<GameObject> m_objects = new List<GameObject>();
        readonly List<Action> m_undo = new List<Action>();

        protected EngineTest()
        {
            var custom = Util.Coroutine.custom;
            m_undo.Add(() => Util.Coroutine.custom = custom);
            // As Framework sets it: a script coroutine waits on an engine AsyncOperation.
            Util.Coroutine.custom = e => !(e.Current is AsyncOperation op) || op.isDone;
            Fresh(() => new TimerManager());
        }

        protected T Fresh<T>(Func<T> make) where T : Singleton<T>
        {
            var before = Singleton<T>.Inst();
            before?.Destroy();
            var t = make();
            m_undo.Add(() => { t.Destroy(); typeof(Singleton<T>).GetProperty("Instance").SetValue(null, before); });
            return t;
        }

        protected void Undo(Action undo) => m_undo.Add(undo);

        // The script host as Framework sets it, with the views read from the folder given.
        protected void Scripts(string views)
        {
            var roots = Resources.viewRoots;
            var impl = ILSharpWrapper.impl;
            var regular = ILSharpWrapper.regular;
            Undo(() => { Resources.viewRoots = roots; ILSharpWrapper.impl = impl; ILSharpWrapper.regular = regular; });
            Resources.viewRoots = new[] { views };
            ILSharpWrapper.impl = () => new LSharpAPIImpl();
            ILSharpWrapper.regular = LSharpAPIImpl.RegularType;
        }

        protected GameObject Own(GameObject go)
        {
            m_objects.Add(go);
            return go;
        }

        protected GameObject Make(string name, params Type[] components) => Own(new GameObject(name, components));

        protected static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // Frames of the player loop, each with what GameManager.Update runs: the timers and the script coroutines.
        protected static void Run(float seconds, float dt = 0.05f)
        {
            for (int i = Mathf.RoundToInt(seconds / dt); i > 0; i--)
            {
                PlayerLoop.RunFrame(dt);
                TimerManager.Inst().Update();
                Util.Coroutine.manager.Update();
            }
        }

        protected static void Near(float expected, float actual, float tolerance = 0.01f)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        protected static string ViewsDir([CallerFilePath] string file = "") => Path.Combine(Path.GetDirectoryName(file), "views");

        public void Dispose()
        {
            foreach (var go in m_objects)
                if (go) UnityEngine.Object.DestroyImmediate(go);
            for (int i = m_undo.Count - 1; i >= 0; i--) m_undo[i]();
        }
    }
}
