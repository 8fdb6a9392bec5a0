// Stand-in for the Unity engine (part): Input (fed by Host), Touch, KeyCode, Screen, Camera (orthographic, one unit a pixel), Physics.Raycast, colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch[] s_NextTouches = new Touch[0];
		internal static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		internal static void BeginFrame()
		{
			s_Touches = s_NextTouches; s_NextTouches = new Touch[0];
			s_Keys.Clear(); s_Keys.UnionWith(s_NextKeys); s_NextKeys.Clear();
		}
		internal static void EndFrame() { s_Touches = new Touch[0]; s_Keys.Clear(); }
		internal static void Clear() { EndFrame(); s_NextTouches = new Touch[0]; s_NextKeys.Clear(); }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static bool GetKeyDown(KeyCode k) { return s_Keys.Contains(k); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed at 960 by 640 and can be written, unlike Unity, where they report the
		/// real screen.
		/// </summary>
		public static int width = 960, height = 640;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		internal virtual bool Hit(Ray r, out float d) { d = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		// slab test against the world-space box (no rotation)
		internal override bool Hit(Ray r, out float d)
		{
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
			Vector3 c = transform.position + Vector3.Scale(center, s), h = Vector3.Scale(size, s) / 2;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, dir = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { c.x - Math.Abs(h.x), c.y - Math.Abs(h.y), c.z - Math.Abs(h.z) }, hi = { c.x + Math.Abs(h.x), c.y + Math.Abs(h.y), c.z + Math.Abs(h.z) };
			d = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / dir[i], b = (hi[i] - o[i]) / dir[i];
				near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
			}
			if (near > far || far < 0) return false;
			// A ray that starts inside the box hits it at distance 0, unlike Unity, whose raycasts
			// miss colliders that contain their origin.
			d = Math.Max(near, 0);
			return true;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Object o in Loop.LiveObjects(typeof(Collider)))
			{
				var c = (Collider)o;
				if (c.m_Enabled && c.Hit(ray, out float d) && d <= best)
				{
					best = d;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Loop.LiveObjects(typeof(Camera)))
				{
					var c = (Camera)o;
					if (!c.m_Enabled) continue;
					// The camera is picked by name, falling back to the first enabled camera,
					// unlike Unity, which takes the first enabled camera tagged MainCamera and
					// gives null if there is none.
					if (c.name == "Main Camera" || c.name == "MainCamera") return c;
					first ??= c;
				}
				return first;
			}
		}

		// orthographic, one unit a pixel, the camera's position at the screen's centre
		Vector3 Origin { get { return transform.position - new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 o = Origin; return new Vector3(p.x - o.x, p.y - o.y, p.z - o.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return Origin + p; }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(Origin + new Vector3(p.x, p.y, 0), Vector3.forward); }
	}
}
