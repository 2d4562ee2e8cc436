/*
 * Reads a file from the app's persistent data folder. A missing file gives the shared empty array
 * rather than null.
 */
using System.IO;
using UnityEngine;
using Util;

namespace garderel
{
    /// <summary>
    /// 文件读取类
    /// </summary>
    public class FileReader
    {
        public static byte[] Load(string fileName)
        {
            string filePath = Application.persistentDataPath + "/" + fileName;
            if (File.Exists(filePath))
            {
                return File.ReadAllBytes(filePath);
            }
            return PoolByteArrayAlloc.Empty;
        }
    }
}
