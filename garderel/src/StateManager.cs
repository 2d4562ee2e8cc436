/*
 * Keeps a stack of numbered game states built by a factory. Change, Push and Replace only record a
 * request, and the frame update registered by StartGame carries it out once the scene loader is
 * not switching. A request made in the same frame as another overwrites it, so the last one wins.
 * Scene loads started with Load call back into AllDone, which notifies the top state and the
 * one-shot callback given with the last request.
 */
using UnityEngine;
using System.Collections;

using Util;

using System;
using System.Collections.Generic;

public class StateManager : Singleton<StateManager>
{
    public void StartGame(ISceneLoad load,
        Func<int, IActionState> factory)
    {
        m_load = load;
        m_factory = factory;

        Singleton<TimerManager>.Inst().onFrameUpdate.Add(Update);
    }

    public void StopGame()
    {
        Singleton<TimerManager>.Inst().onFrameUpdate.Rmv(Update);
    }

    private enum Action
    {
        None = 0,
        Change,
        Push,
        PopWithFailed,
        Replace,
    }

    /// <summary>
    /// Stack entry: type is the number passed to the factory, and the created action handles Enter,
    /// Leave and Done.
    /// </summary>
    private class State
    {
        public int type;
        IActionState act;
        IList<GuiManager.IMeta> save;

        internal State(int type)
        {
            this.type = type;
            act = Singleton<StateManager>.Inst().m_factory(type);
        }

        internal State(State other)
        {
            type = other.type;
            act = other.act;
        }

        /// <summary>
        /// All GUI is hidden before the state's own Enter runs.
        /// </summary>
        public void Enter()
        {
            Singleton<GuiManager>.Inst().HideAll();
            act.Enter();
        }

        public void Leave()
        {
            act.Leave();
        }

        public void AllDone()
        {
            act.Done();
        }
    }

    Stack<State> m_stack = new Stack<State>();

    Action m_nextAction = Action.None;
    int m_nextType = 0;
    bool m_switching = false;

    ISceneLoad m_load = null;
    Func<int, IActionState> m_factory = null;
    System.Action m_allDone = null;

    public void Change(int type, System.Action allDone = null)
    {
        UpdateNextFrame(Action.Change, type, allDone);
    }

    public void Push(int type, System.Action allDone = null)
    {
        UpdateNextFrame(Action.Push, type, allDone);
    }

    public void Replace(int type, System.Action allDone = null)
    {
        UpdateNextFrame(Action.Replace, type, allDone);
    }

    /// <summary>
    /// m_switching makes IsSwitching report true from the request until Update applies it.
    /// </summary>
    private void UpdateNextFrame(Action act, int type, System.Action allDone)
    {
        m_nextAction = act;
        m_nextType = type;
        m_switching = true;
        m_allDone = allDone;
    }

    /// <summary>
    /// Pops down to one state, then _Push with false leaves that one too, so the stack ends with
    /// just the new state; e.g. [A, B, C] becomes [D].
    /// </summary>
    private void _Change(int type)
    {
        while (m_stack.Count > 1) m_stack.Pop().Leave();
        _Push(type, false);
    }

    private void _Push(int type, bool pushOrReplace)
    {
        // With pushOrReplace true the current top stays on the stack without Leave being called
        // and is covered by the new state; with false it is left and removed first.
        if (!pushOrReplace && m_stack.Count > 0)
        {
            m_stack.Pop().Leave();
        }

        State state = new State(type);
        m_stack.Push(state);
        state.Enter();
    }

    private void _Pop()
    {
        // The bottom state is never popped, and the state uncovered by a pop gets Enter again.
        if (m_stack.Count > 1)
        {
            m_stack.Pop().Leave();
            m_stack.Peek().Enter();
        }
    }

    void Update()
    {
        // While a scene switch is running, the pending request waits and is retried next frame.
        if (!m_load.IsSwitching())
        {
            switch (m_nextAction)
            {
                case Action.Change:
                    _Change(m_nextType);
                    break;
                case Action.Push:
                    _Push(m_nextType, true);
                    break;
                case Action.Replace:
                    _Push(m_nextType, false);
                    break;
                case Action.None:
                default:
                    break;
            }
            m_nextAction = Action.None;
            m_switching = false;
        }
    }

    /// <summary>
    /// Type of the top state, or 0 when the stack is empty.
    /// </summary>
    public int state
    {
        get
        {
            if (m_stack.Count > 0)
                return m_stack.Peek().type;

            return 0;
        }
    }

    public void Load(string scene, Func<GameObject, IEnumerator> prepare, bool autoSet = true)
    {
        m_load.Begin(scene, prepare, autoSet, AllDone);
    }

    public bool IsSwitching()
    {
        return m_switching || m_load.IsSwitching();
    }

    public void CompleteSwitch()
    {
        m_load.CompleteSwitch();
    }

    /// <summary>
    /// m_allDone is cleared after one call, so each request's callback fires at most once.
    /// </summary>
    void AllDone()
    {
        if (m_stack.Count > 0)
            m_stack.Peek().AllDone();

        if (null != m_allDone)
        {
            m_allDone.Invoke();
            m_allDone = null;
        }
    }
}
