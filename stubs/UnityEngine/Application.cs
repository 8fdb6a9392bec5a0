// Stand-in for the Unity engine (part): Application, PlayerPrefs (a JSON file), SystemInfo, TouchScreenKeyboard, JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		// the level loads at the end of the frame
		public static void LoadLevel(string name) { Loop.s_LevelToLoad = name; }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.persistentDataPath); return Host.persistentDataPath; } }
		public static NetworkReachability internetReachability { get { return Host.internetReachability; } }
		/// <summary>
		/// Always Android here, whatever the host runs on; Unity reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate = -1;
		// the device opens the address in its browser or store app
		public static void OpenURL(string url) { Console.WriteLine("[device] Application.OpenURL(" + url + ")"); }
	}

	public static class PlayerPrefs
	{
		internal static string s_Path;
		static Dictionary<string, int> s_Ints = new Dictionary<string, int>();

		// kept in PlayerPrefs.json under persistentDataPath, reloaded when that path changes
		static Dictionary<string, int> Ints
		{
			get
			{
				string p = Path.Combine(Host.persistentDataPath, "PlayerPrefs.json");
				if (p != s_Path)
				{
					s_Path = p;
					s_Ints = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(p)) : new Dictionary<string, int>();
				}
				return s_Ints;
			}
		}
		public static int GetInt(string key, int defaultValue) { return Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		/// <summary>
		/// Each SetInt rewrites PlayerPrefs.json at once, while Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Ints[key] = value; Save(); }
		public static void Save()
		{
			Dictionary<string, int> d = Ints;
			Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
			File.WriteAllText(s_Path, JsonSerializer.Serialize(d));
		}
	}

	public static class SystemInfo
	{
		// stable for this machine and user
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public enum TouchScreenKeyboardType { Default }

	// the device keyboard: its text is what the host types (Host.TypeText)
	public class TouchScreenKeyboard
	{
		public bool active = true;
		public string text { get { return AndroidJavaObject.s_EditText; } set { AndroidJavaObject.s_EditText = value ?? ""; } }
		public bool done { get { return !active; } }
		/// <summary>
		/// Only logs the starting text and returns a keyboard that is already active; the keyboard
		/// type and the autocorrection, multiline, secure and alert flags are ignored, where Unity
		/// passes them to the device keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			Console.WriteLine("[device] TouchScreenKeyboard.Open(" + text + ")");
			return new TouchScreenKeyboard { text = text };
		}
	}

	public static class JsonUtility
	{
		// fills the object's serialized fields (as the inspector would) from JSON; missing keys keep their values
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using JsonDocument doc = JsonDocument.Parse(json);
			Fill(doc.RootElement, objectToOverwrite);
		}

		static void Fill(JsonElement e, object o)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Cloner.Serialized(o.GetType()))
				if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(o, Value(v, f.FieldType, f.GetValue(o)));
		}

		static object Value(JsonElement e, Type t, object old)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? old : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive)
			{
				string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t)
					: Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t);
			}
			// A string is taken as a Resources path and loaded; Unity's JsonUtility does not load
			// asset references from text this way.
			if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : null;
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement x in e.EnumerateArray()) l.Add(Value(x, et, null));
				if (!t.IsArray) return l;
				Array a = Array.CreateInstance(et, l.Count);
				l.CopyTo(a, 0);
				return a;
			}
			object n = old ?? Activator.CreateInstance(t, true);
			Fill(e, n);
			return n;
		}
	}
}
