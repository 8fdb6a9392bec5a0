// Stand-in for the Unity engine (part): GameObject — components, activity, lookup, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Asset, m_Keep;
		internal int m_Layer;
		readonly Transform m_Transform;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			if (register) Loop.s_Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		// in the scene (not an asset, not destroyed)
		internal bool live { get { return !m_Destroyed && !transform.root.gameObject.m_Asset; } }

		void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			if (was && live) Loop.Deactivate(this);
			m_ActiveSelf = value;
			if (!was && activeInHierarchy && live) Loop.Activate(this);
		}

		public void SetActiveRecursively(bool state)
		{
			bool was = activeInHierarchy;
			if (was && !state && live) Loop.Deactivate(this);
			SetTree(this, state);
			if (!was && activeInHierarchy && live) Loop.Activate(this);
		}
		static void SetTree(GameObject g, bool state)
		{
			g.m_ActiveSelf = state;
			foreach (Transform c in g.transform.m_Children) SetTree(c.gameObject, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (live && activeInHierarchy) Loop.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public T[] GetComponents<T>() where T : class { var l = new List<T>(); Collect(this, typeof(T), false, true, l); return l.ToArray(); }
		public T GetComponentInChildren<T>() where T : class
		{
			var l = new List<T>(); Collect(this, typeof(T), true, false, l); return l.Count > 0 ? l[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			var l = new List<T>(); Collect(this, typeof(T), true, includeInactive, l); return l.ToArray();
		}
		static void Collect<T>(GameObject g, Type type, bool deep, bool inactive, List<T> l) where T : class
		{
			if (!inactive && !g.activeInHierarchy) return;
			foreach (Component c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c as T);
			if (deep) foreach (Transform t in g.transform.m_Children.ToArray()) Collect(t.gameObject, type, true, inactive, l);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			// Every live component gets the message even when the object is inactive, unlike
			// Unity, which sends no messages to inactive objects.
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) got |= Loop.Call(c, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("No component of '" + name + "' takes the message " + methodName);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Loop.s_Objects.ToArray())
				if (g.live && g.activeInHierarchy && g.name == name) return g;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
