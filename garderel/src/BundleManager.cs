using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Asset loading by name: from a loaded bundle when the mapping names one, else from Resources.
public class BundleManager : Singleton<BundleManager>
{
    Dictionary<string, string> m_mapping = new Dictionary<string, string>();
    readonly Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

    // A downloaded bundle (persistentDataPath) wins over the shipped one (streamingAssetsPath).
    public IEnumerator Initialize(string[] bundles, Dictionary<string, string> mapping)
    {
        m_mapping = mapping;
        foreach (var name in bundles)
        {
            var path = Path.Combine(Application.persistentDataPath, name);
            if (!File.Exists(path)) path = Path.Combine(Application.streamingAssetsPath, name);
            if (!m_bundles.ContainsKey(name)) m_bundles.Add(name, AssetBundle.LoadFromFile(path));
            yield return null;
        }
    }

    // null when the bundle is not loaded.
    public IList<T> LoadSyncAll<T>(string bundle) where T : Object
    {
        AssetBundle ab;
        return m_bundles.TryGetValue(bundle, out ab) ? ab.LoadAllAssets<T>() : null;
    }

    public T LoadSync<T>(string name) where T : Object
    {
        string bundle;
        AssetBundle ab;
        return m_mapping.TryGetValue(name, out bundle) && m_bundles.TryGetValue(bundle, out ab) ? ab.LoadAsset<T>(name) : Resources.Load<T>(name);
    }
}
