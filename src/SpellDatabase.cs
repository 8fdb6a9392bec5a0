/*
 * Component holding the list of spell definitions, looked up and removed by id with linear scans.
 * Static helpers serialize spell id and level pairs into a compact string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[AddComponentMenu("Wizard World/Spell Database")]
public class SpellDatabase : MonoBehaviour
{
	public List<Spell> items = new List<Spell>();

	public void AddSpell(Spell item)
	{
		if (item == null)
			return;
		items.Add(item);
	}

	public Spell GetById(int id)
	{
		foreach (Spell item in items)
		{
			// Returns the first match, so any later spell with the same id is never found here.
			if (item.id == id)
			{
				return item;
			}
		}
		return null;
	}

	public void RemoveById(int id)
	{
		Spell spellToRemove = null;
		foreach (Spell item in items)
		{
			if (item.id == id)
			{
				spellToRemove = item;
				break;
			}
		}
		if (spellToRemove != null)
		{
			items.Remove(spellToRemove);
		}
	}

	/// <summary>
	/// Reads the list as id, level pairs, e.g. [3, 2, 7, 1] gives "3:2,7:1". An odd count logs an
	/// error, and odd or null input returns an empty string.
	/// </summary>
	public static string BuildString(List<int> spellList)
	{
		if (spellList != null)
		{
			if (spellList.Count % 2 == 0)
			{
				StringBuilder buf = new StringBuilder();
				for(int i=0; i<spellList.Count / 2; ++i)
				{
					buf.Append(spellList[2*i]);
					buf.Append(":");
					buf.Append(spellList[2*i+1]);
					buf.Append(",");
				}
				if (buf.Length > 0)
					buf.Remove(buf.Length-1, 1);
				return buf.ToString();
			}
			else
			{
				Logger.Log("Spells list didn't stored as pairs", LogLevel.ERROR);
			}
		}

		return String.Empty;
	}

	public static string BuildString(List<PlayerSpell> spellList)
	{
		List<int> pairList = new List<int> ();
		foreach (PlayerSpell ps in spellList) {
			pairList.Add (ps.spell.id);
			pairList.Add (ps.level);
		}
		return BuildString (pairList);
	}
}
