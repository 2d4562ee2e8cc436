/*
 * Holds every sprite from the bundle paths in GamePath.asset.sprites, keyed by sprite name without
 * extension. WarmSync loads them synchronously, and Find returns a sprite or null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SpritesManager : Singleton<SpritesManager>
{
    public Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

    public void StartGame()
    {
    }

    public void StopGame()
    {

    }

    /// <summary>
    /// Returns null for names not loaded yet, so WarmSync must run first.
    /// </summary>
    public Sprite Find(string name)
    {
        Sprite item;
        if (m_sprites.TryGetValue(name, out item))
        {
            return item;
        }

        return null;
    }

    public void WarmSync()
    {
        for (int i = 0; i < GamePath.asset.sprites.Length; ++i)
        {
            string path = GamePath.asset.sprites[i];
            if (string.IsNullOrEmpty(path))
            {
                continue;
            }

            IList<Sprite> sprites = Singleton<BundleManager>.Instance.LoadSyncAll<Sprite>(path);
            if (null == sprites)
            {
                continue;
            }

            for (int j = 0; j < sprites.Count; ++j)
            {
                Sprite tsprite = sprites[j];
                // The key drops any directory part and the last extension, e.g. "sword.png"
                // becomes "sword".
                string name = Path.GetFileNameWithoutExtension(tsprite.name);
                // The first sprite with a given name wins; later ones are skipped and logged with
                // their bundle path.
                if (!m_sprites.ContainsKey(name))
                {
                    m_sprites.Add(name, tsprite);
                }
                else
                {
                    Debug.LogWarning(path + ":" + tsprite.name);
                }
            }
        }
    }
}
