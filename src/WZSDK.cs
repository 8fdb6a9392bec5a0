/*
 * Bridges through JNI to Android Java statistics and interstitial-ad libraries. Init runs once. It
 * creates a persistent GameObject with this component to receive pause and quit callbacks, gets
 * the current activity and application context, creates the statistics class and the ad manager,
 * initializes statistics and starts caching an ad. Every other method needs Init first, because
 * each one uses those static objects.
 */
using UnityEngine;

public class WZSDK : MonoBehaviour
{
    static AndroidJavaObject mActivity;
    static AndroidJavaClass mWZStat;
    static AndroidJavaObject mContext = null;
    static AndroidJavaObject mWZAdInst;

    static bool mInited;

    public static void Init()
    {
        if (!mInited)
        {
            GameObject go = new GameObject ("_WZSDK");
            GameObject.DontDestroyOnLoad (go);
            go.AddComponent<WZSDK> ();
			
            mInited = true;
            
            AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            mActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity");

            mContext = mActivity.Call<AndroidJavaObject> ("getApplicationContext");
			
			mWZStat = new AndroidJavaClass ("com.wz.sdk.statlib.WZStat");
			mWZAdInst = new AndroidJavaObject ("com.wz.ad.adlib.AdInstlManager", mActivity, "YOUR_AD_APP_ID");

			mWZStat.CallStatic("initSDK", mContext);
            mWZStat.CallStatic("setDebugModel", true);

			mWZAdInst.CallStatic("setDebugModel", true);
			
			CacheInterstitial();
        }
    }

	public static void CacheInterstitial()
	{
		mWZAdInst.Call("requestAd");
	}

	public static void ShowInterstitial()
	{
		mWZAdInst.Call("show");
	}

    /// <summary>
    /// source goes last in the Java call, after item, amount and price.
    /// </summary>
    public static void Pay (double cash, int source, string item, int amount, double price)
	{
        mWZStat.CallStatic("setPay", cash, item, amount, price, source);
	}

	public static void Buy(string item, int amount, double price)
	{
        mWZStat.CallStatic("setVirtualPay", item, amount, price);
	}
	
	public static void Use(string item, int amount, double price)
	{
        mWZStat.CallStatic("setUse", item, amount, price);
	}
	
	public static void Event(string name)
	{
        mWZStat.CallStatic("setEvent", mContext, name, null);
	}

	/// <summary>
	/// Level state codes are 1 for start, 2 for finish and 3 for fail, as passed by StartLevel,
	/// FinishLevel and FailLevel.
	/// </summary>
	public static void StartLevel (string level)
	{
        mWZStat.CallStatic("setLevel", level, 1);
	}
	
	public static void FinishLevel(string level)
	{
        mWZStat.CallStatic("setLevel", level, 2);
	}

	public static void FailLevel(string level)
	{
        mWZStat.CallStatic("setLevel", level, 3);
	}
	
	void OnApplicationPause(bool isPause)
	{
       // Only the move to background is reported; resuming sends nothing.
       if (isPause)
           mWZStat.CallStatic("onBackground", mContext);
	}
	
	void OnApplicationQuit()
	{
	    mWZStat.CallStatic("onExit", mContext);
	}
}
