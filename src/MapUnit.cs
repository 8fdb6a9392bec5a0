/// <summary>
/// What stands on a map spot: monsters to fight and treasures to open. A used unit is
/// beaten or opened.
/// </summary>
public class MapUnit
{
	public bool used;
}

public class MapMonster : MapUnit
{
	public int id;
	public int level;
	public bool boss;
}

public class MapItem : MapUnit
{
	public enum Type
	{
		Gold,
		Crystal,
		Health,
		Damage,
		AttackBonus,
	}

	public Type type;
	// gold and crystal: a count; health, damage and attack bonus: a fraction (0.2 = 20%)
	public float amount;
}
