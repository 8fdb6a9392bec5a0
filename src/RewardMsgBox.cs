using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the rewards, one a slot: an icon (a toggle state named after RewardItem.Type, e.g.
/// "Gold") and the count. Slots beyond the rewards are hidden; extra rewards are not shown.
/// </summary>
public class RewardMsgBox : CommonMsgBox
{
	public List<RewardItem> rewards;
	public UIStateToggleBtn[] rewardIcons;
	public SpriteText[] rewardCounts;

	// GlobalUI sets rewards right after Instantiate, before Start.
	void Start()
	{
		for (int i = 0; i < rewardIcons.Length; ++i)
		{
			bool used = (rewards != null && i < rewards.Count);
			rewardIcons[i].Hide(!used);
			rewardCounts[i].Hide(!used);
			if (used)
			{
				rewardIcons[i].SetToggleState(rewards[i].type.ToString());
				rewardCounts[i].Text = rewards[i].count.ToString();
			}
		}
	}
}
