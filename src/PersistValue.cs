using UnityEngine;

// Small flags kept across runs in PlayerPrefs.
public static class PersistValue
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
