using System;
using System.Collections.Generic;

/// <summary>
/// The pets the player owns, by monster id, kept across runs. Owned pets add their damage
/// bonus to spells of their element.
/// </summary>
public static class PetMgr
{
	[Serializable]
	public class Archive
	{
		public List<int> pets;
	}

	private static List<int> ms_Pets = new List<int>();

	public static void Load()
	{
		Archive a = SaveGame.LoadObject(SaveGame.petArchivePath, typeof(Archive)) as Archive;
		ms_Pets = (a != null && a.pets != null) ? a.pets : new List<int>();
	}

	// A pet owned already is not added twice.
	public static void AddPet(int id)
	{
		if (!ms_Pets.Contains(id))
		{
			ms_Pets.Add(id);
			Archive a = new Archive();
			a.pets = ms_Pets;
			SaveGame.SaveObject(a, SaveGame.petArchivePath);
		}
	}

	// Pet ids for the server's pet_list, comma separated, e.g. "7,12".
	public static string BuildString()
	{
		return string.Join(",", ms_Pets);
	}

	// Sum of the owned pets' petBonus for spells of element.
	public static float GetPetBonus(Spell.Element element)
	{
		MonsterDatabase db = GO.Get<MonsterDatabase>();
		float bonus = 0f;
		foreach (int id in ms_Pets)
		{
			Monster m = db.GetById(id);
			if (m != null && m.element == element)
			{
				bonus += m.petBonus;
			}
		}
		return bonus;
	}
}
