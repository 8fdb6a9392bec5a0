using UnityEngine;

/// <summary>
/// The global object: it lives across level loads and carries the managers. Get<T> finds a
/// manager on it, else a live object of the current scene, else null.
/// </summary>
public class GO : MonoBehaviour
{
	private static GO ms_Global;

	void Awake()
	{
		// the newest global wins; a destroyed one compares equal to null and is forgotten
		ms_Global = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (ReferenceEquals(ms_Global, this))
		{
			ms_Global = null;
		}
	}

	public static T Get<T>() where T : Component
	{
		if (ms_Global != null)
		{
			T component = ms_Global.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return FindObjectOfType(typeof(T)) as T;
	}
}
