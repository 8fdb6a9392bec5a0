/*
 * Holds game balance rules: per-level player stats read from a serialized table, and wizard-point
 * rules that map a score to a tier and title key and work out the points won or lost after a
 * match.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
	public int exp;		
	public int health;
	public float armor;
}

[System.Serializable]
public class PlayerTemplate : MonoBehaviour 
{
	public PlayerInfo[] templates = new PlayerInfo [kMaxLevel];
	public static readonly int kMaxLevel = 70;

	public PlayerInfo GetPlayerInfo (int level)
	{
		// Levels are 1-based while the table is 0-based, and clamping keeps any input in range, so
		// level 0 reads entry 0 and level 80 reads entry 69.
		level--;
		level = Mathf.Clamp (level, 0, kMaxLevel - 1);
		return templates [level];
	}
}

public class WizardPoint
{
	public static readonly int kFirstPassSpotReward = 10;
	public static readonly int kRepassSpotReward = 5;
	public static readonly int kWinLowWPPlayerReward = 20;
	public static readonly int kLosePlayerReward = -5;

	public static readonly int[] kWizardTierByWP = new int[] { 100, 300, 500, 1000, 1500, 2000, 3000, 5000, 100000000 };
	public static readonly string[] kWizardTitleKey = new string[] { "LOC_FRESHMAN", "LOC_SCHOLAR", "LOC_JUNIOR_WIZARD", "LOC_WIZARD_TUTOR", "LOC_SENIOR_WIZARD", 
																	 "LOC_PROFESSOR", "LOC_MASTER_OF_MAGIC", "LOC_ASHDEVIL", "LOC_SOULBRINGER" };

	public static string GetTitle (int wizardPoint)
	{
		return kWizardTitleKey [GetTier (wizardPoint)];
	}

	public static int GetTier (int wizardPoint)
	{
		// Each threshold is an exclusive upper bound: 250 passes 100 but is below 300, giving tier
		// 1 and LOC_SCHOLAR.
		for (int i = 0; i < kWizardTierByWP.Length; ++i) {
			if (wizardPoint < kWizardTierByWP [i])
				return i;
		}
		return 0;
	}

	public static int GetRewardPoint (Player player, Player opponent, bool win)
	{
		if (!win) {
			return kLosePlayerReward;
		}
		if (player.wizardPoint >= opponent.wizardPoint) {
			return kWinLowWPPlayerReward;
		} else {
			// Beating a higher-rated opponent adds the rounded square root of the gap, so 100
			// against 500 gives 20 + 20 = 40.
			return kWinLowWPPlayerReward + (int)Mathf.Round (Mathf.Sqrt (opponent.wizardPoint - player.wizardPoint));
		}
	}
}
