// The arena's holders as the server reports them; both entries always exist.
public class ArenaContestInfo
{
	public class Holder
	{
		public string magicCode;
		public int continousWin;
		public RewardItem.Type rewardType;
		public int rewardAmount;
		public WWData.PlayerUnitedData playerData;
	}

	public Holder champion = new Holder();
	public Holder runnerup = new Holder();
}
