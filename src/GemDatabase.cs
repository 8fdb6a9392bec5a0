using System.Collections.Generic;
using UnityEngine;

// Every gem of the game, filled from Resources/Data/GemDatabase.json.
[AddComponentMenu("Wizard World/Gem Database")]
public class GemDatabase : MonoBehaviour
{
	public List<Gem> items = new List<Gem>();

	public Gem GetById(int id)
	{
		return items.Find(g => g.id == id);
	}
}
