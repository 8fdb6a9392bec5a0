// Stand-in for the Unity engine (part): Object — null semantics of destroyed objects, Instantiate (deep copy), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

		static bool Dead(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && m_Destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object o) { if (!Dead(o)) Loop.s_Destroys.Add(o); }
		public static void Destroy(Object o, float delay) { if (!Dead(o)) Loop.s_Timers.Add(new Loop.Timer { target = o, time = Time.time + delay }); }
		public static void DestroyImmediate(Object o) { Loop.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_Keep = true;
		}
		public static Object FindObjectOfType(Type t) { foreach (Object o in Loop.LiveObjects(t)) return o; return null; }
		public static Object[] FindObjectsOfType(Type t) { return Loop.LiveObjects(t).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Loop.LiveObjects(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
	}

	// Deep copy of a GameObject hierarchy, the way Unity serializes and instantiates it.
	static class Cloner
	{
		static readonly MethodInfo s_Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("Instantiate was given no object");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// a plain asset (Material, ...): shallow member-wise copy
				Object c = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(c, f.GetValue(original));
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(src, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			Transform t = root.transform;
			t.m_LocalPosition = pos ?? src.transform.position;
			t.m_LocalRotation = rot ?? src.transform.rotation;
			if (root.live) Loop.Activate(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Layer = src.m_Layer;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.m_Components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in st.m_Children) CopyTree(ch.gameObject, t, map, pairs);
			return go;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			if (s is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
			bool builtIn = s.GetType().Namespace == "UnityEngine";
			foreach (FieldInfo f in builtIn ? AllFields(s.GetType()) : Serialized(s.GetType()))
				f.SetValue(d, Copy(f.GetValue(s), f.FieldType, map, builtIn));
		}

		// every instance field below Component (built-in stand-in components copy their whole state)
		static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		internal static FieldInfo[] Serialized(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out FieldInfo[] r)) return r;
				var l = new List<FieldInfo>();
				foreach (FieldInfo f in AllFields(type))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
						l.Add(f);
				return s_Fields[type] = l.ToArray();
			}
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		// deep copy a value the way Unity's serializer would; references into the copied hierarchy are remapped
		static object Copy(object v, Type t, Dictionary<Object, Object> map, bool shallow)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is string || t.IsPrimitive || t.IsEnum || v is ValueType) return v;
			if (v is Array a)
			{
				Type et = a.GetType().GetElementType();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), et, map, shallow), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = v.GetType().GetGenericArguments()[0];
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(Copy(e, et, map, shallow));
				return n;
			}
			if (shallow) return v.GetType().Namespace == "UnityEngine" ? s_Clone.Invoke(v, null) : v;
			if (!Serializable(v.GetType())) return null;
			// This builds the value's runtime type and keeps a null as null. Unity's serializer,
			// for a custom class field without SerializeReference, rebuilds the value as the
			// field's declared type and fills a null field with a new instance.
			object c = Activator.CreateInstance(v.GetType(), true);
			foreach (FieldInfo f in Serialized(v.GetType())) f.SetValue(c, Copy(f.GetValue(v), f.FieldType, map, false));
			return c;
		}
	}
}
