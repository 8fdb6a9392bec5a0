// Stand-in for the Unity engine (part): Component, Behaviour, MonoBehaviour (Invoke, coroutines), Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string m, SendMessageOptions o) { m_GameObject.SendMessage(m, o); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || !m_GameObject.live || !m_GameObject.activeInHierarchy || !m_Awoken) return;
				Loop.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Loop.s_Timers.Add(new Loop.Timer { target = this, method = methodName, time = Time.time + time }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Loop.s_Timers.Add(new Loop.Timer { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Loop.s_Timers.RemoveAll(t => t.target == (object)this && t.method != null); }
		public void CancelInvoke(string methodName) { Loop.s_Timers.RemoveAll(t => t.target == (object)this && t.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Loop.StartRoutine(this, (IEnumerator)Loop.Invoke(this, methodName, value), methodName);
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in Loop.s_Routines) if (c.owner == this && c.method == methodName) c.done = true; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float waitUntil;
		internal int lastFrame;
		internal object waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
		internal Quaternion m_LocalRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// Only world position survives a reparent here. Local rotation and scale stay as
				// they were, unlike Unity, whose parent setter also keeps world rotation and
				// scale.
				Vector3 p = position;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = p;
			}
		}
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 position
		{
			// This sums the local positions up the chain and ignores parent rotation and scale,
			// unlike Unity. A child at local (1, 0, 0) under a parent at (5, 0, 0) scaled by 2 is
			// at (6, 0, 0) here but at (7, 0, 0) in Unity.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		// "a/b/c" below this transform
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}
}
