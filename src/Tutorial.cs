/*
 * Tutorial UI that persists across scene loads and shows or hides its whole hierarchy.
 */
using UnityEngine;

public class Tutorial : ModelUI
{
	public LocalLabel dialogText;

	public virtual void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void SetVisible(bool visible)
	{
		Utility.SetVisibleRecursively(gameObject, visible);
	}
}
