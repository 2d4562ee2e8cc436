/*
 * Reuses instances of named prefabs: DestroyObj deactivates and unparents an object and pushes it
 * on a stack keyed by its name, and CreateObjSync pops from that stack before loading and
 * instantiating a new one.
 */
using System.Collections.Generic;
using UnityEngine;

// Instances of prefabs by name; destroyed ones are hidden and reused.
public class GameObjPool : Singleton<GameObjPool>
{
    readonly Dictionary<string, Stack<GameObject>> m_free = new Dictionary<string, Stack<GameObject>>();

    public GameObject CreateObjSync(string name)
    {
        Stack<GameObject> free;
        GameObject go = m_free.TryGetValue(name, out free) && free.Count > 0 ? free.Pop() : null;
        if (!go)
        {
            go = Object.Instantiate(Singleton<BundleManager>.Inst().LoadSync<GameObject>(name));
            // The name is the pool key, so an object renamed after this is filed under the other
            // name.
            go.name = name;
        }
        go.SetActive(true);
        return go;
    }

    public void DestroyObj(GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(null);
        Stack<GameObject> free;
        if (!m_free.TryGetValue(go.name, out free))
        {
            m_free.Add(go.name, free = new Stack<GameObject>());
        }
        free.Push(go);
    }
}
