/*
 * Loads a prefab by resource path and spawns it on start; useLowRes is always true, so the lowRes
 * path is always loaded.
 */
using UnityEngine;

[AddComponentMenu("Wizard World/Adaptable2 Image")]
public class AdaptableAsset2 : MonoBehaviour
{
	public string lowRes = string.Empty;
	public string highRes = string.Empty;
	
	void Start ()
	{
		Instantiate(Resources.Load(useLowRes ? lowRes : highRes, typeof(GameObject)));
	}
	
	public static bool useLowRes
	{
		get
		{
			return true;
		}
	}
}
