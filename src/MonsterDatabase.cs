using System.Collections.Generic;
using UnityEngine;

// Every monster and pet of the game, filled from Resources/Data/MonsterDatabase.json.
[AddComponentMenu("Wizard World/Monster Database")]
public class MonsterDatabase : MonoBehaviour
{
	public List<Monster> items = new List<Monster>();

	public Monster GetById(int id)
	{
		return items.Find(m => m.id == id);
	}
}
