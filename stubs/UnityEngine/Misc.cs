// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: Debug (console output), Application (scene loads, OpenURL), Time, the Android bridge
// classes (there is no Android here) and the UnityEngine.SceneManagement namespace.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object _message) { Console.Out.WriteLine(_message); }
		public static void LogWarning(object _message) { Console.Out.WriteLine(_message); }
		public static void LogError(object _message) { Console.Error.WriteLine(_message); }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		//! loads the scene after the current frame: every object but DontDestroyOnLoad ones goes first
		public static void LoadLevel(string _name) { EngineHost.QueueScene(_name, false); }
		public static void LoadLevelAdditive(string _name) { EngineHost.QueueScene(_name, true); }

		//! there is no browser: the URL is written to standard output and recorded
		public static void OpenURL(string _url)
		{
			Console.Out.WriteLine("OpenURL: " + _url);
			EngineHost.OpenedUrls.Add(_url);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string _className, params object[] _args) { }

		// values are default; a Java object asked for is another plain object, so call chains go on
		static T Nothing<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
		}

		public T Call<T>(string _methodName, params object[] _args) { return Nothing<T>(); }
		public void Call(string _methodName, params object[] _args) { }
		public T Get<T>(string _fieldName) { return Nothing<T>(); }
		public T GetStatic<T>(string _fieldName) { return Nothing<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	// scene loading goes through Application.LoadLevel; the scripts only import this namespace
	internal static class SceneManager
	{
	}
}
