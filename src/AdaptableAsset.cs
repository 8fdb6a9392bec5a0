/*
 * Spawns one of two assigned prefabs on start; useLowRes is always false, so highRes is always
 * used.
 */
using UnityEngine;

[AddComponentMenu("Wizard World/Adaptable Image")]
public class AdaptableAsset : MonoBehaviour
{
	public GameObject lowRes;
	public GameObject highRes;
	
	void Start ()
	{
		Instantiate(useLowRes ? lowRes : highRes);
	}
	
	public static bool useLowRes
	{
		get
		{
			return false;
		}
	}
}
