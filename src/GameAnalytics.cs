/*
 * Forwards gameplay and payment analytics to both Umeng and WZSDK. Init must run first, and a
 * static flag makes it run only once. It creates a persistent GameObject with this component so
 * that scene loads reach OnLevelWasLoaded, then starts both backends. That handler turns scene
 * names into one-time events, remembered through PlayerPrefs, and starts a level on each battle
 * scene load.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class GameAnalytics : MonoBehaviour 
{
	public static readonly string kAppKey = "YOUR_UMENG_APP_KEY";
	public static readonly string kChannel = "Mi Gu";

	public enum EventType
	{
		EnterGame,
		EnterHomeScene,
		EnterMirrorScene,
		EnterSpellScene,
		EnterPetScene,
		EnterEquipmentScene,
		EnterGemScene,
		EnterPayScene,
		EnterItemScene,
		EnterLeaderboardScene,
		EnterFriendsScene,

		LearnedSpell,
		BuyEquipment,

		FirstLevelEarlyQuit,
		FirstLevelCastSpellFailed
	}

	static bool mInited = false;

	public static void Init()
	{
		if (!mInited)
		{
			mInited = true;
			GameObject go = new GameObject("_GameAnalytics");
			DontDestroyOnLoad(go);
			go.AddComponent<GameAnalytics>();

			Umeng.Analytics.StartWithAppKeyAndChannelId(kAppKey, kChannel);
			WZSDK.Init();
		}
	}

	public static void Pay(double cash, string productId, int crystal)
	{
		// Umeng gets the source fixed as AppStore, while WZSDK gets source 1, the productId,
		// crystal as the amount and a price of 0.
		Umeng.GA.Pay(cash, Umeng.GA.PaySource.AppStore, crystal);
		WZSDK.Pay(cash, 1, productId, crystal, 0);
	}
	public static void Buy(string item, int amount, double price)
	{
		Umeng.GA.Buy(item, amount, price);
		WZSDK.Buy(item, amount, price);
	}
	public static void Use(string item, int amount, double price)
	{
		Umeng.GA.Use(item, amount, price);
		WZSDK.Use(item, amount, price);
	}
	public static void StartLevel(string level)
	{
		Umeng.GA.StartLevel(level);
		WZSDK.StartLevel(level);
	}
	public static void FinishLevel(string level)
	{
		Umeng.GA.FinishLevel(level);
		WZSDK.FinishLevel(level);
	}
	public static void FailLevel(string level)
	{
		Umeng.GA.FailLevel(level);
		WZSDK.FailLevel(level);
	}
	public static void Event(EventType t)
	{
		Umeng.Analytics.Event(t.ToString());
		WZSDK.Event(t.ToString());
	}
	public static void EventOnce(EventType t)
	{
		// The key is "EV-" plus the enum name, e.g. "EV-EnterPetScene". Once that key holds 1, the
		// event is not sent again on this device unless PlayerPrefs is cleared.
		string flag = "EV-" + t.ToString();
		if (PlayerPrefs.GetInt(flag, 0) == 0)
		{
			GameAnalytics.Event(t);
			PlayerPrefs.SetInt(flag, 1);
		}
	}

	static Dictionary<string, int> ih;
	void OnLevelWasLoaded(int level)
	{
		string name = Application.loadedLevelName;
		// EnterGame is sent on the first Home load even during the tutorial, because it sits
		// outside the Tutorial check below.
		if (name == "Home")
			EventOnce(EventType.EnterGame);

		// Scene-entry events and level starts are only recorded when GO.Get<Tutorial>() returns
		// null.
		if (GO.Get<Tutorial>() == null)
		{
			switch(name)
			{		
			case "MirrorWorld":
				EventOnce(EventType.EnterMirrorScene);
				break;
			case "UI_MagicBook":
				EventOnce(EventType.EnterSpellScene);
				break;
			case "UI_Pet":
				EventOnce(EventType.EnterPetScene);
				break;
			case "UI_Equipment":
				EventOnce(EventType.EnterEquipmentScene);
				break;
			case "UI_Gem":
				EventOnce(EventType.EnterGemScene);
				break;
			case "UI_DollarPurchase":
				EventOnce(EventType.EnterPayScene);
				break;
			case "UI_Item":
				EventOnce(EventType.EnterItemScene);
				break;
			case "UI_LeaderBoards":
				EventOnce(EventType.EnterLeaderboardScene);
				break;
			case "UI_Friends":
				EventOnce(EventType.EnterFriendsScene);
				break;
			case "BattleScene":
				// The level name comes from the current map spot, e.g. spot 3 gives "Level-3".
				// Unlike the cases above, it is sent on every battle load.
				StartLevel("Level-" + MapManager.currentSpot.ToString());
				break;
			}
		}
	}
}
