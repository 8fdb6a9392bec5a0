using UnityEngine;

/// <summary>
/// The home scene's screen. Starts the home music, and gives the daily reward
/// (PlayerDefault.kHuntChanceDailyReward hunt chances) once a calendar day, on entering home and
/// on resuming there.
/// </summary>
public class Home : MonoBehaviour
{
	private const string kLastRewardDayKey = "DAILY_REWARD_DAY";

	private static Home ms_Instance = null;

	public static bool Exists()
	{
		return ms_Instance != null;
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
		{
			ms_Instance = null;
		}
	}

	void Start()
	{
		// the home music, as CreatePlayerUI starts the title music on its screen
		GameEventMgr.Fire(GameEventType.PLAY_BGM);
		CheckDailyRewards();
	}

	/// <summary>
	/// The day is kept as days since year 1 on the device clock, so changing day at midnight counts.
	/// </summary>
	public void CheckDailyRewards()
	{
		PlayerManager pm = GO.Get<PlayerManager>();
		int today = (int)(Utility.GetCurrentTime().Date.Ticks / System.TimeSpan.TicksPerDay);
		if (pm.localPlayer == null || PlayerPrefs.GetInt(kLastRewardDayKey, 0) == today)
		{
			return;
		}
		PlayerPrefs.SetInt(kLastRewardDayKey, today);
		pm.localPlayer.huntChance += PlayerDefault.kHuntChanceDailyReward;
		pm.SavePlayerData();
		GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
		GO.Get<GlobalUI>().ShowMsgBox("LOC_MSG_DAILY_REWARD");
	}
}
