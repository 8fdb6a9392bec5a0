// Stands in for iTween's iTweenEvent: a named tween set up on a GameObject (fields as the inspector
// sets them), started by Play and stopped by Stop.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { ScaleTo, MoveTo }

	public string tweenName = "";
	public TweenType type = TweenType.ScaleTo;
	public Vector3 target;			// the scale or local position to reach
	public float time = 1f;
	public float delay;

	// the event named tweenName on go; null when it has none
	public static iTweenEvent GetEvent(GameObject go, string name)
	{
		foreach (iTweenEvent e in go.GetComponents<iTweenEvent>())
			if (e.tweenName == name)
				return e;
		return null;
	}

	public void Play()
	{
		iTween.Launch(gameObject, type == TweenType.ScaleTo ? iTween.Kind.Scale : iTween.Kind.Move, target, time, delay, this);
	}

	public void Stop()
	{
		foreach (iTween t in GetComponents<iTween>())
			if (t.owner == this)
				Destroy(t);
	}
}
