using System;
using System.Collections;
using UnityEngine;
using Util;
using Object = UnityEngine.Object;

namespace garderel
{
    // One map at a time: EnterMap loads the map view by name, runs prepare over it, then fires onComplete.
    public class SceneManager : Singleton<SceneManager>
    {
        public readonly ParamActions onComplete = new ParamActions();
        readonly CoroutineHelper m_coroutine = new CoroutineHelper();
        GameObject m_map;

        public void EnterMap(string name, Func<GameObject, IEnumerator> prepare)
        {
            LeaveMap();
            m_map = Object.Instantiate(Singleton<BundleManager>.Inst().LoadSync<GameObject>(name));
            m_map.name = name;
            m_coroutine.StartCoroutine(prepare == null ? null : prepare(m_map), onComplete.Fire, false);
        }

        public void LeaveMap()
        {
            if (m_map)
            {
                Object.Destroy(m_map);
            }
            m_map = null;
        }
    }
}
