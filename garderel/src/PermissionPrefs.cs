/*
 * Cached server permissions kept as name-to-value pairs and stored through IPrefs.
 */
using System.Collections.Generic;

public class PermissionPrefs : IPrefs<PermissionPrefs>
{
    public Dictionary<string,int> permissions = new Dictionary<string, int>();

    /// <summary>
    /// Returns defaultValue for names never received.
    /// </summary>
    public int GetPermission(string key, int defaultValue)
    {
        int value;
        if (permissions.TryGetValue(key, out value))
        {
            return value;
        }
        return defaultValue;
    }

    /// <summary>
    /// 更新的服务端的缓存，保存到客户端更新变化时返回
    /// </summary>
    public bool Update(Dictionary<string,int>ups)
    {
        // Merges ups in: keys are added or overwritten, and keys absent from ups stay. E.g. stored
        // {a:1} with ups {a:1,b:2} adds b and returns true.
        bool changed = false;
        foreach(KeyValuePair<string,int> kp in ups)
        {
            int old;
            if(permissions.TryGetValue(kp.Key,out old))
            {
                if (old != kp.Value)
                {
                    permissions[kp.Key] = kp.Value;
                    changed = true;
                }
            }
            else
            {
                permissions[kp.Key] = kp.Value;
                changed = true;
            }
        }
        return changed;
    }
}
