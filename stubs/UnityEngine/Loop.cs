// Stand-in for the Unity engine (part): the player loop — messages, Start/Update, Invoke timers, coroutines, destroys, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Loop
	{
		internal class Timer { public Object target; public string method; public float time, repeat = -1; }

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Object> s_Destroys = new List<Object>();
		internal static readonly List<Timer> s_Timers = new List<Timer>();
		internal static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		internal static string s_LevelToLoad;
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type t, string name)
		{
			lock (s_Methods)
			{
				if (s_Methods.TryGetValue((t, name), out MethodInfo m)) return m;
				for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
					foreach (MethodInfo c in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (c.Name == name && c.GetParameters().Length <= 1 && !c.IsGenericMethod) { m = c; if (c.GetParameters().Length == 0) break; }
				return s_Methods[(t, name)] = m;
			}
		}

		// Calls a message by name; false when the component has no such method. Exceptions are logged and swallowed.
		internal static bool Call(Component c, string name, object arg)
		{
			if (Find(c.GetType(), name) == null) return false;
			Invoke(c, name, arg);
			return true;
		}

		internal static object Invoke(Component c, string name, object arg)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) { Debug.LogError("No method " + name + " on " + c.GetType().Name + " to call"); return null; }
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void Wake(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake", null);
			}
			if (c is MonoBehaviour mb && mb.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
		}

		static void Tree(GameObject g, List<GameObject> into) { into.Add(g); foreach (Transform t in g.transform.m_Children.ToArray()) Tree(t.gameObject, into); }

		// the tree became active: Awake (once) and OnEnable
		internal static void Activate(GameObject root)
		{
			var l = new List<GameObject>(); Tree(root, l);
			foreach (GameObject g in l)
				if (!g.m_Destroyed && g.activeInHierarchy)
					foreach (Component c in g.m_Components.ToArray()) if (!c.m_Destroyed) Wake(c);
		}

		internal static void Deactivate(GameObject root)
		{
			var l = new List<GameObject>(); Tree(root, l);
			foreach (GameObject g in l)
				if (!g.m_Destroyed && g.activeInHierarchy)
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.m_Enabled && mb.m_Awoken) Call(c, "OnDisable", null);
						s_Routines.ForEach(r => { if (r.owner == (object)c) r.done = true; });
					}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			if (o is GameObject g)
			{
				if (g.live && g.activeInHierarchy) Deactivate(g);
				var l = new List<GameObject>(); Tree(g, l);
				foreach (GameObject x in l)
				{
					foreach (Component c in x.m_Components.ToArray())
						if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed) Call(c, "OnDestroy", null);
					foreach (Component c in x.m_Components) Forget(c);
					x.m_Destroyed = true;
					s_Objects.Remove(x);
				}
				if (g.transform.m_Parent != null) g.transform.m_Parent.m_Children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroy on the Transform of '" + c.name + "': a transform goes only with its object"); return; }
				bool on = c.m_GameObject.live && c.m_GameObject.activeInHierarchy && c.m_Awoken;
				if (on && c is MonoBehaviour mb && mb.m_Enabled) Call(c, "OnDisable", null);
				if (on && c is MonoBehaviour) Call(c, "OnDestroy", null);
				Forget(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			s_Routines.ForEach(r => { if (r.owner == (object)c) r.done = true; });
			s_Timers.RemoveAll(t => t.target == (object)c && t.method != null);
		}

		internal static List<Object> LiveObjects(Type t)
		{
			var l = new List<Object>();
			foreach (GameObject g in s_Objects.ToArray())
				if (g.live && g.activeInHierarchy)
					if (t.IsInstanceOfType(g)) l.Add(g);
					else foreach (Component c in g.m_Components) if (t.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			return l;
		}

		// components of live active objects that get frame messages
		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject g in s_Objects.ToArray())
				if (g.live && g.activeInHierarchy)
					foreach (Component c in g.m_Components) if (c is MonoBehaviour mb && !mb.m_Destroyed) l.Add(mb);
			return l;
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (!mb.m_Destroyed) Call(mb, message, arg);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
		{
			var co = new Coroutine { owner = owner, method = method };
			if (e == null) { co.done = true; return co; }
			if (!owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("StartCoroutine on '" + owner.name + "': the object is inactive or destroyed, so the routine does not run");
				co.done = true;
				return co;
			}
			co.stack.Push(e);
			s_Routines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.waitFor = null;
			co.waitUntil = 0;
			while (!co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator n) { co.stack.Push(n); continue; }
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.m_Seconds;
				else if (y is Coroutine || y is WWW) co.waitFor = y;
				return;
			}
		}

		static bool Waiting(Coroutine co)
		{
			if (co.lastFrame == Time.frameCount) return true;
			if (co.waitFor is Coroutine c && !c.done) return true;
			if (co.waitFor is WWW w && !w.isDone) return true;
			return co.waitUntil > Time.time;
		}

		internal static void Frame()
		{
			// Each frame advances time by exactly Host.frameTime, whatever real time has passed.
			// So deltaTime is constant and realtimeSinceStartup equals Time.time, unlike Unity,
			// where both follow the real clock.
			Time.Advance(Host.frameTime);
			Input.BeginFrame();
			// Start before an object's first Update; a Start may create more objects
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.m_Started || !mb.m_Awoken || !mb.m_Enabled || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
					any = mb.m_Started = true;
					if (Find(mb.GetType(), "Start") == null) continue;
					if (Invoke(mb, "Start", null) is IEnumerator e) StartRoutine(mb, e, null);
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);
			// due Invoke / InvokeRepeating / delayed Destroy
			var due = s_Timers.FindAll(t => t.time <= Time.time);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (Timer t in due)
			{
				if (!s_Timers.Contains(t)) continue;
				if (t.repeat >= 0) t.time += Math.Max(t.repeat, 0.0001f); else s_Timers.Remove(t);
				if (!t.target) { s_Timers.Remove(t); continue; }
				if (t.method == null) Object.Destroy(t.target);
				else Invoke((Component)t.target, t.method, null);
			}
			// coroutines; a frame waits (real time, up to a frame) for HTTP in flight, as a real frame would take that long
			WWW.WaitPending(Host.frameTime);
			foreach (Coroutine co in s_Routines.ToArray())
				if (!co.done && !Waiting(co)) Step(co);
			s_Routines.RemoveAll(c => c.done);
			// end of frame: destroys, then a level load
			while (s_Destroys.Count > 0)
			{
				Object o = s_Destroys[0];
				s_Destroys.RemoveAt(0);
				DestroyNow(o);
			}
			if (s_LevelToLoad != null) LoadLevel();
			Input.EndFrame();
		}

		static void LoadLevel()
		{
			string level = s_LevelToLoad;
			s_LevelToLoad = null;
			// The current scene is torn down even when the level has no builder, unlike Unity,
			// which refuses to load a level missing from the build and keeps the current scene. A
			// name not in the scene order also reports index 0 to OnLevelWasLoaded.
			foreach (GameObject g in s_Objects.ToArray())
				if (g.live && g.transform.m_Parent == null && !g.m_Keep) DestroyNow(g);
			Application.s_LoadedLevelName = level;
			int index = Math.Max(Host.s_SceneOrder.IndexOf(level), 0);
			if (Host.s_Scenes.TryGetValue(level, out Action build)) build();
			else Debug.LogWarning("Level '" + level + "' has no scene builder");
			Broadcast("OnLevelWasLoaded", index);
		}
	}
}
