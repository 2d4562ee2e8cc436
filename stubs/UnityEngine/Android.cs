// Stand-in for the Unity engine: the Android Java bridge. Off Android it refuses, as the real one does; on Android a Java
// class is the C# type of the same full name in the Java stand-ins (assembly Android, stubs/Android), reached by reflection.
using System;
using System.Collections;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Android")]

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal Type m_Class;
		internal object m_Object;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = Bridge.Find(className);
			m_Object = Activator.CreateInstance(m_Class, Bridge.Unwrap(args));
		}

		internal AndroidJavaObject(Type type, object obj) { m_Class = type; m_Object = obj; }

		public void Call(string methodName, params object[] args) => Bridge.Invoke(m_Class, m_Object, methodName, args);
		public T Call<T>(string methodName, params object[] args) => Bridge.Wrap<T>(Bridge.Invoke(m_Class, m_Object, methodName, args));
		public void CallStatic(string methodName, params object[] args) => Bridge.Invoke(m_Class, null, methodName, args);
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Bridge.Find(className), null) { }
		public T GetStatic<T>(string fieldName) => Bridge.Wrap<T>(m_Class.GetField(fieldName).GetValue(null));
	}

	static class Bridge
	{
		internal static Type Find(string className)
		{
			if (Application.platform != RuntimePlatform.Android) throw new Exception("JNI: Init'd AndroidJavaClass with null ptr! (no Java VM off Android)");
			return Type.GetType(className + ", Android") ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		internal static object[] Unwrap(object[] args) => Array.ConvertAll(args, a => a is AndroidJavaObject o ? o.m_Object : a);

		internal static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;

		// As JNI, each argument is one Java argument: a Java array (or varargs) parameter takes one array argument.
		internal static object Invoke(Type type, object obj, string name, object[] args)
		{
			var a = Unwrap(args);
			foreach (var m in type.GetMethods())
			{
				var ps = m.GetParameters();
				if (m.Name != name) continue;
				if (ps.Length == a.Length) return m.Invoke(obj, a);
			}
			throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
		}

		// UnitySendMessage: every script on the named scene object gets the message on the next frame.
		internal static void SendMessage(string objectName, string methodName, string message)
		{
			var go = GameObject.all.Find(g => g.name == objectName && !g.m_Destroyed);
			if (go == null)
			{
				Debug.LogWarning("SendMessage: object " + objectName + " not found!");
				return;
			}
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) mb.StartCoroutine(Deliver(mb, methodName, message));
		}

		static IEnumerator Deliver(MonoBehaviour mb, string methodName, string message)
		{
			yield return null;
			mb.Send(methodName, message);
		}
	}
}
