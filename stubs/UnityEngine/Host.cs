// Stand-in for the Unity engine (part): the host side (not Unity API) — runs frames, builds scenes, feeds input and device events; Time, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static readonly List<string> s_SceneOrder = new List<string>();
		static string s_DataPath;

		public static float frameTime = 1 / 30f;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// every Debug.LogError and every exception a message threw
		public static readonly List<string> errors = new List<string>();
		// the device's language (two letters); defaults to the machine's
		public static string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		// stand-ins in other folders clear their statics here
		public static event Action onReset;

		public static string persistentDataPath
		{
			get { return s_DataPath ??= Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string e && e != "" ? e : "PersistentData"); }
			set { s_DataPath = value == null ? null : Path.GetFullPath(value); }
		}

		public static void Reset()
		{
			// as when the player quits: every object is disabled and destroyed, so what it registered goes too
			foreach (GameObject g in Loop.s_Objects.ToArray()) if (g.transform.m_Parent == null) Loop.DestroyNow(g);
			foreach (GameObject g in Loop.s_Objects) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
			Loop.s_Objects.Clear();
			Loop.s_Destroys.Clear();
			Loop.s_Timers.Clear();
			Loop.s_Routines.Clear();
			Loop.s_LevelToLoad = null;
			s_Scenes.Clear();
			s_SceneOrder.Clear();
			Time.Advance(-1);
			Input.Clear();
			Application.s_LoadedLevelName = "";
			AudioListener.volume = 1;
			Resources.s_Loaded.Clear();
			PlayerPrefs.s_Path = null;
			AndroidJavaObject.s_EditText = "";
			errors.Clear();
			onReset?.Invoke();
		}

		public static void RegisterScene(string level, Action build)
		{
			if (!s_SceneOrder.Contains(level)) s_SceneOrder.Add(level);
			s_Scenes[level] = build;
		}

		public static void Frame() { Loop.Frame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Loop.Frame(); }
		public static void RunSeconds(float s) { RunFrames((int)Math.Ceiling(s / frameTime - 0.001f)); }

		// an asset: not in the scene, gets no messages; Instantiate makes a live copy
		public static GameObject Prefab(string name) { return new GameObject(name, false) { m_Asset = true }; }

		// touches for the next frame only
		public static void SetTouches(params Touch[] touches) { Input.s_NextTouches = touches; }
		// GetKeyDown(k) is true during the next frame
		public static void PressKey(KeyCode k) { Input.s_NextKeys.Add(k); }

		public static void Pause(bool paused) { Loop.Broadcast("OnApplicationPause", paused); }
		public static void Quit() { Loop.Broadcast("OnApplicationQuit", null); }
		public static void SendNative(string objectName, string method, string arg)
		{
			GameObject g = GameObject.Find(objectName);
			if (g == null) Debug.LogError("SendNative: no object '" + objectName + "'");
			else g.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
		}
		// what the user types into the device's edit text
		public static void TypeText(string text) { AndroidJavaObject.s_EditText = text ?? ""; }
	}

	public static class Time
	{
		static float s_Time, s_Delta;
		static int s_Frame;
		internal static void Advance(float dt)
		{
			if (dt < 0) { s_Time = s_Delta = 0; s_Frame = 0; return; }
			s_Delta = dt; s_Time += dt; s_Frame++;
		}
		public static float deltaTime { get { return s_Delta; } }
		public static float time { get { return s_Time; } }
		public static int frameCount { get { return s_Frame; } }
		public static float realtimeSinceStartup { get { return s_Time; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
			Host.errors.Add(message + "");
		}
		public static void LogException(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			Host.errors.Add(e.ToString());
		}
	}
}
