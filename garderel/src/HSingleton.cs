/*
 * The first subclass instance constructed registers itself as Instance, and any further
 * construction throws until Destroy clears it; Inst() returns that same reference, or null before
 * construction or after Destroy.
 */
using System;
using UnityEngine;

abstract class HSingleton<T> where T : HSingleton<T>
{
    public HSingleton()
    {
        if (Instance == null)
        {
            Instance = (T) (object) this;
        }
        else
        {
            throw new Exception("Can't be create twice!");
        }
    }

    public static T Instance { get; private set; }

    public void Destroy()
    {
        Instance = null;
    }

    public static T Inst()
    {
        return Instance;
    }
}
