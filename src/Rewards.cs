using System.Collections.Generic;

// One reward: what and how much.
public class RewardItem
{
	// the server sends these as numbers
	public enum Type
	{
		Gold,
		Crystal,
		Exp,
	}

	public Type type;
	public int count;
}

public static class Rewards
{
	/// <summary>
	/// Gives the rewards to the local player and saves; exp goes through AddLocalPlayerExp,
	/// so it can level the player up.
	/// </summary>
	public static void RewardPlayer(List<RewardItem> rewards)
	{
		PlayerManager pm = GO.Get<PlayerManager>();
		foreach (RewardItem r in rewards)
		{
			switch (r.type)
			{
			case RewardItem.Type.Gold:
				pm.localPlayer.gold += r.count;
				break;
			case RewardItem.Type.Crystal:
				pm.localPlayer.crystal += r.count;
				break;
			case RewardItem.Type.Exp:
				pm.AddLocalPlayerExp(r.count);
				break;
			}
		}
		pm.SavePlayerData();
	}
}
