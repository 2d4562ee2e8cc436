/*
 * Script-driven item list with typed value updates and a call broadcast to every item.
 */
using UnityEngine;
using System;

public class LSharpListSuper : GuiListSuper<LSharpItemPanel, LSharpItemPanel, object>
{
    public void UpdateValue<TValue>(Func<TValue, TValue, bool> comparer, TValue value)
    {
        // Wraps the bool comparer as an int one, returning 0 on a match and 1 otherwise, after
        // casting both values to TValue.
        logic.UpdateValue((x, y) =>comparer((TValue)x, (TValue)y) ? 0 : 1, value);
    }

    public void CarefullyInvoke(string methodName, params object[] objs)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].CarefullyInvoke(methodName, objs);
        }
    }
}
