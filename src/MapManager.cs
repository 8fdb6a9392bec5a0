using System.Collections.Generic;

/// <summary>
/// The map spot being played: its units, the spots its clear unlocks (null when it was
/// cleared before) and its rewards, with flags for how the visit ended.
/// </summary>
public static class MapManager
{
	public static int currentSpot;
	public static List<MapUnit> currentUnits = new List<MapUnit>();
	public static List<int> nextUnlockSpots;
	public static List<RewardItem> currentSpotRewards = new List<RewardItem>();
	// the spot cleared was the last of its area
	public static bool lastSpotClear;
	// the player lost or left the spot early
	public static bool spotBattleLose;
	// the spot was entered from the front map
	public static bool fromFrontMap;
}
