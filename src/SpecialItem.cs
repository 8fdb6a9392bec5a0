/// <summary>
/// Consumable items; a player's specialItemCounts is indexed by Type. The enhance items are
/// also kept as battle boosts, spent one charge a spot.
/// </summary>
public static class SpecialItem
{
	public enum Type
	{
		Health,
		MagicEnhance,
		ArmorEnhance,
		HealthEnhance,
		ExpEnhance,
	}

	public static readonly int totalCount = System.Enum.GetValues(typeof(Type)).Length;

	// what a new player holds of each type
	public static readonly int[] initialCounts = { 3, 0, 0, 0, 0 };
}
