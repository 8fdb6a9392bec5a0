using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: clock and file times, random tests, transforms, visibility and tween events.
/// </summary>
public static class Utility
{
	public static System.DateTime GetCurrentTime()
	{
		return System.DateTime.Now;
	}

	// The saved form of a time; ToDateTime turns it back into local time.
	public static long GetCurrentFileTime()
	{
		return System.DateTime.Now.ToFileTime();
	}

	public static System.DateTime ToDateTime(long fileTime)
	{
		return System.DateTime.FromFileTime(fileTime);
	}

	/// <summary>
	/// "hh:mm:ss" with only the parts asked for; the largest part shown takes in the larger
	/// units left out, e.g. 3725 seconds without hours gives "62:05". Below 0 counts as 0.
	/// </summary>
	public static string TimeToString(int seconds, bool h, bool m, bool s)
	{
		int left = Mathf.Max(0, seconds);
		StringBuilder buf = new StringBuilder();
		if (h)
		{
			Append(buf, left / 3600);
			left %= 3600;
		}
		if (m)
		{
			Append(buf, left / 60);
			left %= 60;
		}
		if (s)
		{
			Append(buf, left);
		}
		return buf.ToString();
	}

	private static void Append(StringBuilder buf, int value)
	{
		if (buf.Length > 0)
		{
			buf.Append(':');
		}
		buf.Append(value.ToString("00"));
	}

	// True with probability p: never at 0 or below, always at 1 or above.
	public static bool ProbabilityTest(float p)
	{
		return p >= 1f || Random.Range(0f, 1f) < p;
	}

	/// <summary>
	/// Picks one item, each with a chance of its probability over the sum of all; null when
	/// the list is empty or all probabilities are 0.
	/// </summary>
	public static T RangeProbTest<T>(List<T> items) where T : ProbObject
	{
		float total = 0f;
		foreach (T item in items)
		{
			total += Mathf.Max(0f, item.probability);
		}
		if (total <= 0f)
		{
			return null;
		}

		float pick = Random.Range(0f, total);
		T last = null;
		foreach (T item in items)
		{
			if (item.probability <= 0f)
			{
				continue;
			}
			last = item;
			pick -= item.probability;
			if (pick < 0f)
			{
				return item;
			}
		}
		// pick was exactly the total
		return last;
	}

	public static void CopyTransform(Transform from, Transform to)
	{
		to.position = from.position;
		to.rotation = from.rotation;
		to.localScale = from.localScale;
	}

	public static void ResetLocalTransform(this Transform t)
	{
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void SetVisibleRecursively(GameObject go, bool visible)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
		{
			r.enabled = visible;
		}
	}

	// Shows or hides every live renderer, e.g. the old scene while the next one loads.
	public static void SetSceneVisible(bool visible)
	{
		foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
		{
			r.enabled = visible;
		}
	}

	// Activates or deactivates every live scroll list with its items.
	public static void SetScrollListActive(bool active)
	{
		foreach (UIScrollList list in Object.FindObjectsOfType<UIScrollList>())
		{
			list.gameObject.SetActiveRecursively(active);
		}
	}

	public static void FireTweenEvent(GameObject go, string name)
	{
		iTweenEvent evt = iTweenEvent.GetEvent(go, name);
		if (evt != null)
		{
			evt.Play();
		}
		else
		{
			Logger.Log("No tween event " + name + " on " + go.name, LogLevel.WARNNING);
		}
	}

	// Plays or stops every tween event on go.
	public static void FireAllTweenEvent(GameObject go, bool play)
	{
		foreach (iTweenEvent evt in go.GetComponents<iTweenEvent>())
		{
			if (play)
			{
				evt.Play();
			}
			else
			{
				evt.Stop();
			}
		}
	}
}
