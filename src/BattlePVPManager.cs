// State of the PVP duel under way.
public static class BattlePVPManager
{
	// magic code of the player being fought
	public static string battlingPlayerMc;
}
