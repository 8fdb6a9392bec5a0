// One row of a wizard point rank list.
public class PlayerRankInfo
{
	public string magicCode;
	public string nickName;
	public int level;
	public int wizardPoint;
	public int order;
}
