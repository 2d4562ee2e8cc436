/*
 * Loads the settings, permission and account prefs once, in the static constructor on first use,
 * and exposes them as shared instances. It also saves, loads and deletes arbitrary values by key
 * through the CuaJson serializer.
 */
using UnityEngine;
using System;
using CuaJson;

public class PrefsManager
{
    static SettingPrefs m_setting;
    public static SettingPrefs setting { get { return m_setting; } }

    static PermissionPrefs m_permissons;
    public static PermissionPrefs permission { get { return m_permissons; } }

    static AccountPrefs m_account;
    public static AccountPrefs account { get { return m_account; } }

    static PrefsManager()
    {
        m_setting = IPrefs<SettingPrefs>.Load();
        m_permissons = IPrefs<PermissionPrefs>.Load();
        m_account = IPrefs<AccountPrefs>.Load();
    }

    // 获取一个本地保存的数据
    internal static T Load<T>() where T : new()
    {
        // Uses the lowercase type name, the same key IPrefs uses, and falls back to new T() when
        // nothing can be read.
        object value = Load(typeof(T).Name, typeof(T));
        if (value != null)
        {
            return (T)value;
        }
        return new T();
    }
    /// <summary>
    /// The key is lowercased before storing.
    /// </summary>
    public static void Save(string key, object value)
    {
        PlayerPrefs.SetString(key.ToLower(), CuaJson.Serializer.Write(value));
    }
    /// <summary>
    /// Returns null when the key is missing or reading throws.
    /// </summary>
    public static object Load(string key, object type)
    {
        try
        {
            key = key.ToLower();
            if (PlayerPrefs.HasKey(key))
            {
                return CuaJson.Serializer.Read(type, PlayerPrefs.GetString(key));
            }
        }
        catch
        {
        }

        return null;
    }

    // 删除一个本地保存的数据
    public static void Delete(string KEY)
    {
        KEY = KEY.ToLower();
        if (PlayerPrefs.HasKey(KEY))
        {
            PlayerPrefs.DeleteKey(KEY);
        }
    }
}
