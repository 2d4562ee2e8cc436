/*
 * Editor settings for building asset bundles: root folder, compression, a recursion switch, an
 * ignore list and file or folder entries, plus helpers that filter paths and map lowercase file
 * names to bundle names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ABConfig
{
    /// <summary>
    /// Matched against Path.GetExtension, which keeps the leading dot, so entries need the dot and
    /// are compared case-sensitively.
    /// </summary>
    public static readonly string[] IgnoreAsset =
    {
        ".meta", ".manifest", ".dll", ".cs", ".exe", ".js", ".boo"
    };

    /// <summary>
    /// 打包目录
    /// </summary>
    public string root;
    /// <summary>
    /// 压缩选项
    /// </summary>
    public CompressOption opt;
    /// <summary>
    /// 是否停止遍历子目录
    /// </summary>
    public bool stopRecursive;
    public string[] ignoreFiles;
    public List<ABRes> ab;

    /// <summary>
    /// Set by the constructor, so IsIgnoreFile needs a config to be built first.
    /// </summary>
    public static ABConfig Instance;
    
    public ABConfig()
    {
        Instance = this;
    }

    public static bool IsIgnoreAsset(string assetPath)
    {
        return Array.IndexOf(IgnoreAsset, Path.GetExtension(assetPath)) >= 0;
    }

    public static bool IsIgnoreFile(string filePath)
    {
        return Array.Exists(Instance.ignoreFiles, (it) =>
        {//大小写不敏感匹配忽略文件
            return string.Compare(it, Path.GetFileName(filePath), true) == 0;
        });
    }

    /// <summary>
    /// The key is the lowercased file name without extension, and trim cuts that many leading
    /// characters from the bundle name; e.g. "Assets/Ui/Login.prefab", "ui/login", "ui/" maps
    /// "login" to "login". The first entry wins on duplicates.
    /// </summary>
    public static void AddResMappings(Dictionary<string, string>mapping,string source, string assetBundleName, string trim)
    {
        string fileName = Path.GetFileNameWithoutExtension(source).ToLower();
        if (!mapping.ContainsKey(fileName))
        {
            if (!string.IsNullOrEmpty(trim))
            {
                string abName = assetBundleName.Substring(trim.Length);
                mapping.Add(fileName, abName);
            }
            else
            {
                mapping.Add(fileName, assetBundleName);
            }
        }
        else
            Debug.LogError(fileName + " duplicate name in multi res ab");
    }

    public class ABRes 
    {
        public ABType type;
        public string value;
        public FileType ftype;
    }

    public enum ABType
    {
        file=1,
        folder
    }

    public enum CompressOption
    {
        LZMA,
        NONE,
        LZ4
    }

    public enum FileType
    {
        prefab=1,
        png=2,
        mp3=4,
        shader=8,
        mat=16,
        anim=32,
        unity=64
    }
}
