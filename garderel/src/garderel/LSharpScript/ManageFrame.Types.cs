/*
 * Holds integer constants for manage-page tabs and decoration categories, plus DecoratePage, a
 * plain holder of an id, a type string and a list of item._level entries.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using config;
using UnityEngine.Playables;
using garderel;

namespace garderel.LSharpScript
{
    public class ManagePageType
    {
        public const int decorate = 2;
        public const int menu = 3;
        public const int girls = 4;
    }

    public class CenterType
    {
        /// <summary>
        /// Categories step by 1000 from 1000 to 11000, except the tables, which take 2001 to 2006
        /// inside the 2000 band.
        /// </summary>
        public const int Bar = 1000;      //酒吧
        public const int Table1 = 2001;   //一人台
        public const int Table2 = 2002;   //二人台
        public const int Table3 = 2003;   //三人台
        public const int Table4 = 2004;   //四人台
        public const int Table5 = 2005;   //五人台
        public const int Table6 = 2006;    //六人台
        public const int Mat = 3000;     //地毯
        public const int WallPaper = 4000;    //壁纸
        public const int Monitor = 5000;       //监控
        public const int Floor = 6000;     //地板
        public const int Statue = 7000;     //雕塑
        public const int Temperature = 8000;    //温度
        public const int Sound = 9000;    //声音
        public const int Model = 10000;     //模型
        public const int CPU = 11000;   //CPU
    }

    public class DecoratePage
    {
        public int mId;
        public string type;
        /// <summary>
        /// Starts as an empty list so callers can add entries without a null check.
        /// </summary>
        public List<item._level> items = new List<item._level>();
    }
}
