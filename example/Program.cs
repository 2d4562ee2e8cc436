// The host: plays the Unity player for the game in a console (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    class Settings
    {
        public string dataPath { get; set; }
        public string streamingAssetsPath { get; set; }
        public string persistentDataPath { get; set; }
        public string platform { get; set; }
    }

    const string Help = "commands: click <ui path> | tap <x> <y> | tap <scene object path> | wait <seconds> | quit";

    static bool s_quit;
    static string s_ui = "";

    public static void Main(string[] args)
    {
        string file = Path.GetFullPath(args.Length > 0 ? args[0] : "example.json");
        var settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(file));
        string dir = Path.GetDirectoryName(file);
        Application.dataPath = Path.GetFullPath(Path.Combine(dir, settings.dataPath));
        if (settings.streamingAssetsPath != null) Application.streamingAssetsPath = Path.GetFullPath(Path.Combine(dir, settings.streamingAssetsPath));
        Application.persistentDataPath = Path.GetFullPath(Path.Combine(dir, settings.persistentDataPath));
        Application.platform = Enum.Parse<RuntimePlatform>(settings.platform);
        Application.quitting += () => s_quit = true;
        Application.logMessageReceived += (c, stack, type) => { if (type == LogType.Exception) Console.Error.WriteLine(stack); };

        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Add(line);
            input.Add("quit");
        }) { IsBackground = true }.Start();

        Console.WriteLine(Help);
        new GameObject("GameManager").AddComponent<GameManager>();

        var clock = Stopwatch.StartNew();
        double last = 0, busyUntil = 0;
        bool print = false;
        while (!s_quit)
        {
            double now = clock.Elapsed.TotalSeconds;
            PlayerLoop.RunFrame((float)(now - last));
            last = now;

            if (print && now >= busyUntil || Ui() != s_ui)
            {
                print &= now < busyUntil;
                PrintScreen();
            }
            string cmd;
            if (now >= busyUntil && input.TryTake(out cmd))
            {
                busyUntil = now + Run(cmd.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                print = true;
            }
            Thread.Sleep(30);
        }
    }

    // Runs one command; returns how many seconds to let the game run before the next one.
    static double Run(string[] a)
    {
        if (a.Length == 0) return 0;
        switch (a[0])
        {
            case "click":
                if (a.Length == 2 && EventSystem.Click(a[1]) == null) Console.WriteLine("no active object " + a[1]);
                return 0.5;
            case "tap":
                if (a.Length == 3) EventSystem.Click(new Vector2(float.Parse(a[1]), float.Parse(a[2])));
                else if (a.Length == 2)
                {
                    var go = EventSystem.Find(a[1]);
                    if (go == null || !Camera3d()) Console.WriteLine("no active scene object " + a[1]);
                    else EventSystem.Click((Vector2)Camera3d().WorldToScreenPoint(go.transform.position));
                }
                return 0.5;
            case "wait":
                return a.Length == 2 ? double.Parse(a[1]) : 1;
            case "quit":
                s_quit = true;
                return 0;
        }
        Console.WriteLine(Help);
        return 0;
    }

    static Camera Camera3d()
    {
        return Singleton<CameraControl>.Inst().camera3d;
    }

    static List<Transform> Frames()
    {
        var frames = new List<Transform>();
        var root = EventSystem.Find("GuiManager");
        if (root != null)
            foreach (Transform t in root.transform)
                if (t.gameObject.activeInHierarchy) frames.Add(t);
        return frames;
    }

    // The open frames with their shown texts and buttons.
    static string Ui()
    {
        var sb = new StringBuilder();
        foreach (var frame in Frames())
        {
            sb.AppendLine("[" + frame.name + "]");
            UiNodes(sb, frame, frame.name);
        }
        return sb.ToString();
    }

    static void UiNodes(StringBuilder sb, Transform t, string path)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            string p = path + "/" + child.name;
            var text = child.GetComponent<Text>();
            bool button = child.GetComponent<Button>() || child.GetComponent<Toggle>();
            if (button || text && !string.IsNullOrEmpty(text.text))
                sb.AppendLine("  " + p + (button ? " (button)" : "") + (text ? " \"" + text.text.Replace("\n", "\\n") + "\"" : ""));
            UiNodes(sb, child, p);
        }
    }

    // The UI, then the scene objects that a tap can hit.
    static void PrintScreen()
    {
        s_ui = Ui();
        Console.WriteLine("---- screen at " + Time.time.ToString("0.0") + " s");
        Console.Write(s_ui);
        var cam = Camera3d();
        if (cam)
        {
            var map = cam.transform;
            while (map.parent != null) map = map.parent;
            Console.WriteLine("[scene " + map.name + "]");
            foreach (var c in map.GetComponentsInChildren<Collider2D>())
                Console.WriteLine("  " + PathOf(c.transform) + " at " + (Vector2)cam.WorldToScreenPoint(c.transform.position));
        }
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
