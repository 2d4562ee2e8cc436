/*
 * The base constructor stores the first constructed T in a static property, which is separate for
 * each T, and throws on any second construction until Destroy clears it.
 */
using System;

public abstract class Singleton<T> where T : Singleton<T> {
    public static T Instance { get; private set; }

    public Singleton() {
        if (Instance == null) {
            Instance = (T)this;
        }
        else {
            throw new Exception("Can't be create twice!");
        }
    }

    public void Destroy() {
        Instance = null;
    }

    public static T Inst() {
        return Instance;
    }
}
