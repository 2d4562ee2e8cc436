// Stand-in for the Unity engine: Application, Debug, PlayerPrefs, SystemInfo, Screen, StackTraceUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum LogType { Error, Warning, Log, Exception }

	// The host sets platform and the paths; by default a Linux player whose data sits beside the program.
	public partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event Action quitting;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		static string data, streaming, persistent;
		public static string dataPath { get => data ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); set => data = value; }
		public static string streamingAssetsPath { get => streaming ?? dataPath + "/StreamingAssets"; set => streaming = value; }
		public static string persistentDataPath
		{
			get => persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d");
			set => persistent = value;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitting?.Invoke();
		}

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.Error.WriteLine(type + ": " + condition);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", StackTraceUtility.ExtractStackTrace(), LogType.Log);
		public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", StackTraceUtility.ExtractStackTrace(), LogType.Warning);
		public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", StackTraceUtility.ExtractStackTrace(), LogType.Error);
		public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, true).ToString();
	}

	// Kept as JSON in <persistentDataPath>/PlayerPrefs.json, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != File)
				{
					loadedFrom = File;
					prefs = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static string GetString(string key) => Prefs.TryGetValue(key, out var v) ? v : "";
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }
	public enum BatteryStatus { Unknown }

	public static class SystemInfo
	{
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static OperatingSystemFamily operatingSystemFamily =>
			OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Other;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorFrequency => 0;
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "PC";
		public static string graphicsDeviceVersion => "Null";
		public static int graphicsDeviceVendorID => 0;
		public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
		public static string graphicsDeviceVendor => "";
		public static string graphicsDeviceName => "Null Device";
		public static int graphicsMemorySize => 0;
		public static float batteryLevel => -1;
		public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { Null = 4 }
}
