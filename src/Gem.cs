using System;

[Serializable]
public class GemEffect
{
	public enum Type
	{
		Health,
		Critical,
		FireDamage,
		IceDamage,
		ThunderDamage,
		FireArmor,
		IceArmor,
		ThunderArmor
	}

	public Type type;
	public float value;
}

// A gem as the gem database holds it.
[Serializable]
public class Gem
{
	// sort order of gems within a level (Player.SortGems)
	public enum Color
	{
		Red,
		Blue,
		Yellow,
		Green,
		Purple
	}

	public int id;
	public int level;
	public Color color;
	public GemEffect effect = new GemEffect();
}

// A stack of one gem the player owns.
public class PlayerGem
{
	public Gem rawGem;
	public int count;
}
