/*
 * Static interstitial-ad wrappers: caching and showing forward to WZSDK, and HasInterstitial
 * always returns true.
 */
using UnityEngine;

public class Ads
{
    public static bool HasInterstitial()
    {
        return true;
    }
	
	public static void CacheInterstitial()
	{
        WZSDK.CacheInterstitial();
	}

	public static void ShowInterstitial()
	{
        WZSDK.ShowInterstitial();
	}
}
