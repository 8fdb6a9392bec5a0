using System;
using System.Collections.Generic;

[Serializable]
public class ItemEffect
{
	public enum Type
	{
		Health,
		Damage,
		Armor,
		Critical,
		Exp
	}

	public Type type;
	public float amount;
}

// A wearable item as the item database holds it.
[Serializable]
public class Item
{
	public enum Slot
	{
		Face,
		Hair,
		Hat,
		Coat,
		Pants,
		Wand
	}

	public enum Currency
	{
		GOLD,
		CRYSTAL
	}

	public int id;
	public Slot slot;
	// Resources paths of the male and female materials
	public string material = String.Empty;
	public string materialFemale = String.Empty;
	public Currency currency = Currency.GOLD;
	// gem sockets a new copy of the item gets
	public int gemSlots;
	public List<ItemEffect> effects = new List<ItemEffect>();
}
