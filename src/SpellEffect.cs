/*
 * Describes one effect of a spell level: a type, a unit and up to four numbers. Effects sort by a
 * fixed priority per type through kCompareTable.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SpellEffect : IComparable<SpellEffect>
{
	public enum Type
	{
		RealDamage,
		Damage,
		Armor,
		ArmorOpponent,
		Critical,
		Frost,
		Stun,
		Health,
		None
	}

	public enum Unit
	{
		Value,
		Second,
		Turn,
		Percent
	}

	public SpellEffect.Unit unit;
	public SpellEffect.Type type = Type.None;

	public float value1;
	public float value2;
	public float value3;
	public float value4;

	/// <summary>
	/// Indexed by Type's numeric value, so it must keep one entry per member in declaration order.
	/// Lower values sort first, e.g. Critical (0) before Armor (1).
	/// </summary>
	public static readonly int[] kCompareTable = new int[] {
		3,  // RealDamage,
		4,  // Damage,
		1,  // Armor,
		2,  // ArmorOpponent,
		0,  // Critical,
		5,  // Frost,
		6,  // Stun,
		100,// Health
		100,// None
	};

	public int CompareTo (SpellEffect other)
	{
		if (kCompareTable [(int)type] < kCompareTable [(int)other.type]) {
			return -1;
		} else if (kCompareTable [(int)type] > kCompareTable [(int)other.type]) {
			return 1;
		}
		return 0;
	}
}
