// Stand-in for the Unity engine (part): assets and renderers — Resources, TextAsset, Material, Shader, textures, audio, animation, TextMesh, Font, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		// a file Resources/<path>.json|.txt|.bytes is a TextAsset; anything else is art and loads as a blank placeholder
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = path + "|" + type.Name;
			if (s_Loaded.TryGetValue(key, out Object a) && a) return a;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".json", ".txt", ".bytes" })
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file)) return s_Loaded[key] = new TextAsset(File.ReadAllBytes(file)) { name = name };
				}
			// A path with no asset still yields a blank placeholder here, where Unity's
			// Resources.Load returns null.
			if (type == typeof(Object) || type == typeof(GameObject)) a = new GameObject(name, false) { m_Asset = true };
			else if (type == typeof(TextAsset)) return null;
			else if (typeof(Component).IsAssignableFrom(type)) a = new GameObject(name, false) { m_Asset = true }.AddComponent(type);
			else a = (Object)Activator.CreateInstance(type, true);
			a.name = name;
			return s_Loaded[key] = a;
		}
		/// <summary>
		/// Nothing is freed, and the returned operation reports done at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
	}

	public class ScriptableObject : Object
	{
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		static int s_NextId = 1;
		readonly int m_Id = s_NextId++;
		public int GetNativeTextureID() { return m_Id; }
	}

	public enum TextureFormat { Alpha8 }

	public class Texture2D : Texture
	{
		public Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		/// <summary>
		/// Format and mipmap are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material material
		{
			// Gives the shared material itself; Unity's getter hands back a per-renderer copy.
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool m_Playing;
		public bool isPlaying { get { return m_Playing; } }
		/// <summary>
		/// No sound plays, and isPlaying stays true until Pause or Stop, where Unity clears it when
		/// the clip ends.
		/// </summary>
		public void Play() { m_Playing = clip != null; }
		public void Pause() { m_Playing = false; }
		public void Stop() { m_Playing = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0; } }
	}

	// plays by name; one state a clip, enumerated like Unity's Animation
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		List<AnimationState> m_States = new List<AnimationState>();

		List<AnimationState> States()
		{
			if (clip != null && !m_States.Exists(s => s.clip == clip)) m_States.Insert(0, new AnimationState { name = clip.name, clip = clip });
			return m_States;
		}
		public AnimationState this[string name] { get { return States().Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in m_States) s.enabled = s == st;
			st.time = 0;
			return true;
		}
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { Console.WriteLine("[device] Handheld.StartActivityIndicator()"); }
		public static void StopActivityIndicator() { Console.WriteLine("[device] Handheld.StopActivityIndicator()"); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type t) { m_Type = t; }
	}
}
