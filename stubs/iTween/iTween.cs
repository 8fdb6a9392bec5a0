// Stands in for iTween: a tween is a component on the moved object, stepped each Update over its time
// (linear), removed when done; a new tween of the same kind on an object replaces the running one.
using UnityEngine;

public class iTween : MonoBehaviour
{
	internal enum Kind { Scale, Move }

	// serialized so a copy made by Instantiate goes on with the tween
	[SerializeField] Kind m_Kind;
	[SerializeField] Vector3 m_From, m_To;
	[SerializeField] float m_Time, m_Delay, m_Elapsed;
	[SerializeField] bool m_Begun;
	internal iTweenEvent owner;

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, scale, time, 0, null);
	}

	internal static iTween Launch(GameObject target, Kind kind, Vector3 to, float time, float delay, iTweenEvent owner)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.m_Kind == kind)
				DestroyImmediate(t);
		iTween tw = target.AddComponent<iTween>();
		tw.m_Kind = kind;
		tw.m_To = to;
		tw.m_Time = time;
		tw.m_Delay = delay;
		tw.owner = owner;
		return tw;
	}

	Vector3 Value
	{
		get { return m_Kind == Kind.Scale ? transform.localScale : transform.localPosition; }
		set
		{
			if (m_Kind == Kind.Scale)
				transform.localScale = value;
			else
				transform.localPosition = value;
		}
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay)
			return;
		if (!m_Begun)
		{
			m_Begun = true;
			m_From = Value;
		}
		float t = m_Time <= 0 ? 1 : (m_Elapsed - m_Delay) / m_Time;
		Value = Vector3.Lerp(m_From, m_To, t);
		if (t >= 1)
			Destroy(this);
	}
}
