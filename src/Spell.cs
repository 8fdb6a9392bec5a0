/*
 * Spell is the serializable spell definition, with an id, an element, a gesture string in move and
 * per-level data. PlayerSpell pairs a Spell with the level a player owns and a damage multiplier
 * that defaults to 1.
 */
using System;
using System.Collections.Generic;
using Welmeren.Lab.Gesture;
using UnityEngine;

public class PlayerSpell {
	public Spell spell;
	public int level;
	public float damageFactor = 1.0f;
}

[System.Serializable]
public class Spell 
{
	public enum Element
	{
		Fire,
		Ice,
		Thunder,
		Special,
		None
	}

	// monster kinds; AliensXOX monsters use the human-like monster prefab
	public enum Race
	{
		Beast,
		Elemental,
		Undead,
		Dragon,
		AliensXOX
	}

	public int id;
	public string name = String.Empty;
	public string nameKey = String.Empty;
	public Element element = Element.None;
	public string move = String.Empty;
	public bool passive;
	public bool resistable = true;

	public List<SpellLevel> levels;
	public GameObject icon;
}
