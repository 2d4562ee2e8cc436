// Stands in for the Unity engine (UnityEngine.Events): plain delegate lists.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unlike Unity's, this has no RemoveListener or RemoveAllListeners.
    /// </summary>
    public class UnityEvent
    {
        UnityAction m_calls;
        public void AddListener(UnityAction call) { m_calls += call; }
        public void Invoke() { if (m_calls != null) m_calls(); }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> m_calls;
        public void AddListener(UnityAction<T0> call) { m_calls += call; }
        public void Invoke(T0 arg0) { if (m_calls != null) m_calls(arg0); }
    }
}
