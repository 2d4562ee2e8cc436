// Stand-in for the Unity engine: the Android Java bridge; off Android it refuses, as the real one does.
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { Bridge.Check(); }
		public void Call(string methodName, params object[] args) => Bridge.Check();
		public T Call<T>(string methodName, params object[] args) { Bridge.Check(); return default; }
		public void CallStatic(string methodName, params object[] args) => Bridge.Check();
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) { Bridge.Check(); return default; }
	}

	static partial class Bridge
	{
		internal static void Check()
		{
			if (Application.platform != RuntimePlatform.Android) throw new Exception("JNI: Init'd AndroidJavaClass with null ptr! (no Java VM off Android)");
		}
	}
}
