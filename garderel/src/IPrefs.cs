/*
 * Base for prefs types, each stored as one serialized string in PlayerPrefs under its lowercase
 * type name, e.g. "settingprefs".
 */
using DeJson;
using System;
using UnityEngine;

public abstract class IPrefs<T> where T : new()
{
    private static readonly string KEY = typeof(T).Name.ToLower();
    public static T Load()
    {
        try
        {
            // A missing key or any read error falls back to a fresh default T.
            if (PlayerPrefs.HasKey(KEY))
            {
                T value = Serializer.Read<T>(PlayerPrefs.GetString(KEY));
                if (value != null) return value;
            }
        }
        catch
        {
        }
        return new T();
    }
    public virtual void Save()
    {
        PlayerPrefs.SetString(KEY, Serializer.Write(this));
    }

    public static void Delete()
    {
        if (PlayerPrefs.HasKey(KEY))
        {
            PlayerPrefs.DeleteKey(KEY);
        }
    }
}
