/*
 * Provides listener lists for delegates that take zero to three arguments, plus a plain listener
 * list for any reference type. The delegate lists defer removal: Rmv only flags an entry, and the
 * next Fire drops flagged entries while calling the rest in the order they were added. This lets
 * listeners add or remove others from inside a callback. TListener instead removes items at once,
 * and its Foreach takes the next node before each callback.
 */
namespace Util
{
    /// <summary>
    /// The DelegateConstraint attribute marks T as a delegate type. Entries are compared as
    /// System.Delegate, so two delegates with the same target and method count as one listener.
    /// </summary>
    public class TParamActions<[ExtraConstraints.DelegateConstraint]T> where T : class
    {
        protected class Param
        {
            public T act;
            /// <summary>
            /// Set by Rmv. The entry stays in the list until the next Fire removes it.
            /// </summary>
            public bool deprecated;
        }

        protected readonly System.Collections.Generic.LinkedList<Param> m_delegators = new System.Collections.Generic.LinkedList<Param>();

        public void Add(T act)
        {
            var currentDelegate = act as System.Delegate;
            for (var p = m_delegators.First; p != null; p = p.Next)
            {
                // Adding a listener that is still present, even one flagged for removal, clears
                // the flag instead of adding a duplicate. Calling Rmv and then Add before a Fire
                // therefore keeps the listener's original position.
                if (currentDelegate == p.Value.act as System.Delegate)
                {
                    p.Value.deprecated = false;
                    return;
                }
            }
            m_delegators.AddLast(new Param { act = act, deprecated = false });
        }
        public void Rmv(T act)
        {
            var currentDelegate = act as System.Delegate;
            for (var p = m_delegators.First; p != null; p = p.Next)
            {
                if (currentDelegate == p.Value.act as System.Delegate)
                {
                    p.Value.deprecated = true;
                    return;
                }
            }
        }

        public void Clear()
        {
            m_delegators.Clear();
        }

        /// <summary>
        /// Flagged entries still count until a Fire removes them, so this can be false even after
        /// every listener has been removed.
        /// </summary>
        public bool empty
        {
            get { return m_delegators.Count <= 0; }
        }
    }

    // synchronous listeners
    // this is for simple events like OnClick
    // Callback without extra parameters
    // simple define, but save many typings used by the most case

    public class ParamActions : TParamActions<System.Action>
    {
        public void Fire()
        {
            // The next node is read before each call. A listener added during Fire is reached in
            // the same pass, unless the listener being called at that moment is the last node.
            var p = m_delegators.First;
            while (p != null)
            {
                var node = p;
                p = p.Next;

                if (node.Value.deprecated)
                {
                    m_delegators.Remove(node);
                    continue;
                }

                node.Value.act();
            }
        }
    }

    public class Param1Actions<TSender> : TParamActions<System.Action<TSender>>
    {
        public void Fire(TSender sender)
        {
            var p = m_delegators.First;
            while (p != null)
            {
                var node = p;
                p = p.Next;

                if (node.Value.deprecated)
                {
                    m_delegators.Remove(node);
                    continue;
                }
                node.Value.act(sender);
            }
        }
    }

    public class Param2Actions<TSender, TArg> : TParamActions<System.Action<TSender, TArg>>
    {
        public void Fire(TSender sender, TArg args)
        {
            var p = m_delegators.First;
            while (p != null)
            {
                var node = p;
                p = p.Next;

                if (node.Value.deprecated)
                {
                    m_delegators.Remove(node);
                    continue;
                }
                node.Value.act(sender, args);
            }
        }
    }

    public class Param3Actions<TSender, TArg0, TArg1> : TParamActions<System.Action<TSender, TArg0, TArg1>>
    {
        public void Fire(TSender sender, TArg0 arg0, TArg1 arg1)
        {
            var p = m_delegators.First;
            while (p != null)
            {
                var node = p;
                p = p.Next;

                if (node.Value.deprecated)
                {
                    m_delegators.Remove(node);
                    continue;
                }

                node.Value.act(sender, arg0, arg1);
            }
        }
    }


    /// <summary>
    /// Holds each item once, using default equality, and removes items immediately rather than by
    /// flag.
    /// </summary>
    public class TListener<T> where T : class
    {
        public readonly System.Collections.Generic.LinkedList<T> list = new System.Collections.Generic.LinkedList<T>();
        public void Add(T act)
        {
            // Find is a linear search, so Add costs time in proportion to the list length.
            System.Collections.Generic.LinkedListNode<T> p = list.Find(act);
            if (p == null)
                list.AddLast(act);
        }

        public void Rmv(T act)
        {
            // Removes the first matching item; an item that is not in the list is ignored.
            list.Remove(act);
        }

        public void Foreach(System.Action<T> fa)
        {
            var p = list.First;
            while (p != null)
            {
                var node = p;
                // The next node is taken before fa is called, so fa can remove the current item
                // without breaking the walk.
                p = p.Next;

                fa(node.Value);
            }
        }
    }
}
