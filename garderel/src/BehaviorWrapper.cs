using UnityEngine;
using Util;

// Base of every component with a script-like lifecycle; UnityHelper.Call* run each hook once.
public class BehaviorWrapper : MonoBehaviour
{
    public readonly CoroutineHelper coroutineHelper = new CoroutineHelper();
    internal bool initialized, shown;

    public virtual void OnInitialize()
    {
    }

    public virtual void OnUnInitialize()
    {
        coroutineHelper.StopAll();
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }
}
