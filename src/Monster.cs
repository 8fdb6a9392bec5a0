using System;
using System.Collections.Generic;

// A monster (or pet) as the monster database holds it. Figures are for level 1 and grow per level.
[Serializable]
public class Monster
{
	public int id;
	public string name = String.Empty;
	public Spell.Race race;
	public Spell.Element element = Spell.Element.None;

	public float health;
	public float healthPerLevel;
	public float damage;
	public float damagePerLevel;
	public float armor;
	public float armorPerLevel;
	public float critical;
	// own resist; as a pet, the chance to block a spell aimed at its owner
	public float resist;
	// as a pet: added to the owner's exp bonus
	public float expBonus;
	// as an owned pet: damage bonus for spells of its element (PetMgr.GetPetBonus)
	public float petBonus;

	// spell id and level pairs, as Creature.AddSpells takes them
	public List<int> spells = new List<int>();
}
