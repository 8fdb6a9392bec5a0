using System.Collections.Generic;
using UnityEngine;

// Every item of the game, filled from Resources/Data/ItemDatabase.json.
[AddComponentMenu("Wizard World/Item Database")]
public class ItemDatabase : MonoBehaviour
{
	public List<Item> items = new List<Item>();

	public Item GetById(int id)
	{
		return items.Find(i => i.id == id);
	}
}
