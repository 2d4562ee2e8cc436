/*
 * Runs coroutines built on iterators cooperatively from one global Manager, which advances them
 * each time Update is called. Each Coroutine wraps an IEnumerator together with an owner, a state
 * and a finish callback. Update advances every coroutine in the Norm state by one step and removes
 * those that are Done or Killed. A step can wait on a nested iterator, on a list of iterators run
 * side by side, on an IYieldInstruction until it reports done, or on the optional global custom
 * predicate. CoroutineHelper uses itself as the owner, so it can pause, stop or count only its own
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;

namespace Util
{
    public class Coroutine
    {
        public enum State
        {
            Norm = 1,   //执行状态
            Paused, //暂停
            Done,       //完成
            Killed      //killed, when kill it ,the onFinish callback as done
        }


        public static readonly Manager manager = new Manager();                 //全局唯一Manager 
        public class Manager 
        {
            /// <summary>
            /// When this queue is not empty, a Coroutine object is taken from it instead of
            /// allocating a new one.
            /// </summary>
            private Queue<Coroutine> m_caches = new Queue<Coroutine>();
            private LinkedList<Coroutine> m_runers = new LinkedList<Coroutine>();

            private int id = 0;

            private void Add(Coroutine coroutine, bool executeImmediate = false)
            {
                // Starting an object that is already in the run list is rejected with an
                // exception.
                if (!m_runers.Contains(coroutine))
                {
                    m_runers.AddLast(coroutine);
                    // An immediate step can finish the coroutine at once, so the finish callback
                    // may run before StartCoroutine returns.
                    if (executeImmediate)
                    {
                        coroutine.Iterate();
                    }
                }
                else
                {
                    throw new System.Exception("fuck error");
                }
            }

            internal void Rmv(Coroutine coroutine)
            {
                m_runers.Remove(coroutine);
            }

            internal void Clear()
            {
                m_runers.Clear();
            }

            //每帧更新
            public void Update()
            {
                // The next node is saved before the current one is handled, because removing the
                // current node would otherwise lose the position in the list. Paused coroutines
                // are neither stepped nor removed.
                var p = m_runers.First;
                while (p != null)
                {
                    var node = p;
                    p = p.Next;

                    // A coroutine that finishes or is killed stays in the list until the next
                    // Update, so Count still includes it until then.
                    if (node.Value.state == State.Killed || node.Value.state == State.Done)
                    {
                        m_runers.Remove(node);
                    }
                    else if (node.Value.state == State.Norm)    //自动执行
                    {
                        node.Value.Iterate();
                    }
                }
            }

            public void StopAllWithOwner(object ow)
            {
                // Kill only changes the state and calls the callback; the nodes leave the list on
                // the next Update. A null owner is ignored here, while Count and PauseAllWithOwner
                // do match coroutines whose owner is null.
                if (ow != null)
                {
                    LinkedListNode<Coroutine> p = m_runers.First;
                    while (p != null)
                    {
                        LinkedListNode<Coroutine> node = p;
                        p = p.Next;

                        if (node.Value.m_owner == ow)
                        {
                            node.Value.Kill();
                        }
                    }
                }
            }

            internal void PauseAllWithOwner(object ow, bool flag)
            {
                for (var p = m_runers.First; p != null; p = p.Next)
                {
                    // A flag of true moves Norm to Paused, and a flag of false moves Paused back
                    // to Norm. Done and Killed coroutines are never changed.
                    if (p.Value.m_owner == ow && p.Value.m_state == (flag ? State.Norm : State.Paused))
                        p.Value.m_state = flag ? State.Paused : State.Norm;
                }
            }

            /// <summary>
            /// start a routeen
            /// </summary>
            /// <param name="e"></param>
            /// <param name="executeImmediate">true 会立即执行一次 </param>
            /// <param name="onFinish"></param>
            /// <returns></returns>
            public Coroutine StartCoroutine(System.Collections.IEnumerator e, bool executeImmediate, System.Action onFinish)
            {
                return StartCoroutine(null, e, executeImmediate, onFinish);
            }

            public Coroutine StartCoroutine(object ow, System.Collections.IEnumerator e, bool executeImmediate, System.Action onFinish)
            {
                // All six fields are reassigned, so a recycled object carries nothing over from
                // its previous run.
                var ret = m_caches.Count > 0 ? m_caches.Dequeue() : new Coroutine();

                ret.m_cm = this;
                ret.m_id = ++id;
                ret.m_e = e;
                ret.m_owner = ow;
                ret.m_onFinish = onFinish;
                ret.m_state = State.Norm;
                Add(ret, executeImmediate);
                return ret;
            }

            public int Count(object ow)
            {
                int count = 0;
                for (var p = m_runers.First; p != null; p = p.Next)
                {
                    if (p.Value.m_owner == ow)
                        ++count;
                }
                return count;
            }
        }


        public delegate bool CustomDone(System.Collections.IEnumerator e);      //自定义检测标准,be true to go on next,otherwise return false
        /// <summary>
        /// Applies to every coroutine whose current value is not a list, an iterator or a yield
        /// instruction. A false result keeps the coroutine waiting on the same value.
        /// </summary>
        public static CustomDone custom;

        Manager m_cm;
        int m_id;                                               //coroutine id
        IEnumerator m_e;                                        //steped
        object m_owner;                                         //belong to who
        System.Action m_onFinish;                               //one done
        State m_state;
        //State
        public State state { get { return m_state; } }

        private Coroutine() { }

        /// <summary>
        /// Only a running or paused coroutine can be killed. The finish callback therefore fires at
        /// most once per run, whether the run ends through Kill or through completion.
        /// </summary>
        public void Kill()
        {
            if (m_state == State.Norm || m_state == State.Paused)
            {
                m_state = State.Killed;

                if (m_onFinish != null) m_onFinish();
            }
        }

        //内部迭代接口
        static bool Iterate(IEnumerator e)
        {
            // Returns true while the iterator still has work to do and false once it is exhausted.
            // A null iterator counts as finished.
            if (e == null)
            {
                return false;
            }

            // When the iterator yields a LinkedList of iterators, each one is stepped once per
            // call and removed from that list as it finishes, so the yielded list itself is
            // emptied. Example: if A finishes on the first call and B on the third, only B is left
            // after the first call. The list is empty on the third call, and the parent's MoveNext
            // runs in that same call.
            LinkedList<IEnumerator> parallel = e.Current as LinkedList<IEnumerator>;
            if (parallel != null)                                           //迭代列表
            {
                LinkedListNode<IEnumerator> current = parallel.First;
                while (current != null)
                {
                    LinkedListNode<IEnumerator> node = current;             //next
                    current = current.Next;
                    if (!Iterate(node.Value))                               // normal never done false
                    {
                        parallel.Remove(node);
                    }
                }
                return parallel.Count > 0 || e.MoveNext();
            }

            IEnumerator child = e.Current as IEnumerator;
            // The nested iterator is stepped first, and the parent advances in the same call as
            // soon as the child reports that it has finished.
            if (child != null)                                          //迭代子协程
            {
                return Iterate(child) || e.MoveNext();
            }

            IYieldInstruction instruction = e.Current as IYieldInstruction;
            if (instruction != null)                                    //迭代指令
            {
                // An unfinished instruction keeps the coroutine on the same value without
                // advancing it.
                if (!instruction.done)
                {
                    return true;
                }

                return e.MoveNext();
            }

            if (custom != null)
            {
                if (custom(e))
                {
                    return e.MoveNext();
                }
                //custom done
                return true;
            }
            else
            {
                return e.MoveNext();
            }
        }      

        void Iterate()
        {
            // The coroutine is marked Done before the callback runs, so a callback that calls Kill
            // has no effect.
            if (!Iterate(m_e))
            {
                m_state = State.Done;

                if (m_onFinish != null) m_onFinish();
            }
        }
    }


    /// <summary>
    /// Uses the helper instance itself as the owner, so each helper controls only the coroutines it
    /// started.
    /// </summary>
    public class CoroutineHelper
    {
        /// <summary>
        /// start a routeen
        /// </summary>
        /// <param name="e"></param>
        /// <param name="whenFinished"></param>
        /// <param name="executeImmediate">true 会立即执行一次 </param>
        /// <returns></returns>
        public Coroutine StartCoroutine(IEnumerator e, System.Action whenFinished = null, bool executeImmediate = true)
        {
            // Unlike the manager's overloads, executeImmediate defaults to true here, so the first
            // step runs inside this call.
            return Coroutine.manager.StartCoroutine(this, e, executeImmediate, whenFinished);
        }

        public void PauseAll()
        {
            PauseFlagAll(true);
        }

        public void UnpauseAll()
        {
            PauseFlagAll(false);
        }

        public void StopAll()
        {
            //遍历所有的正常运行中coroutine,停止属于自己的coroutine
            Coroutine.manager.StopAllWithOwner(this);
        }

        void PauseFlagAll(bool flag)
        {
            Coroutine.manager.PauseAllWithOwner(this, flag);
        }

        public bool HasRunning()
        {
            // Done and Killed coroutines are counted until the manager's next Update removes them,
            // so this can still return true right after StopAll.
            return Coroutine.manager.Count(this) > 0;
        }
    }
}
