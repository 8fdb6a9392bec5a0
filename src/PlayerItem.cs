using System.Collections.Generic;

// An item the player owns: the raw item, whether it is worn and the gems in its sockets.
public class PlayerItem
{
	public class Slot
	{
		public Gem gem;
	}

	public Item rawItem;
	public bool weared;
	public List<Slot> slots = new List<Slot>();

	// A new, unworn copy with the item's empty gem sockets.
	public static PlayerItem FromRawItem(Item item)
	{
		PlayerItem pi = new PlayerItem();
		pi.rawItem = item;
		pi.weared = false;
		for (int i = 0; i < item.gemSlots; i++)
		{
			pi.slots.Add(new Slot());
		}
		return pi;
	}

	// The server's item_list: the worn items as {item_id, gems}, an empty socket as -1.
	// The server keeps it and gives it back as equipped_item_list.
	public static List<object> GetJsonObject(List<PlayerItem> items)
	{
		List<object> list = new List<object>();
		foreach (PlayerItem item in items)
		{
			if (!item.weared)
			{
				continue;
			}

			List<object> gems = new List<object>();
			foreach (Slot slot in item.slots)
			{
				gems.Add(slot.gem != null ? slot.gem.id : -1);
			}

			Dictionary<string, object> obj = new Dictionary<string, object>();
			obj["item_id"] = item.rawItem.id;
			obj["gems"] = gems;
			list.Add(obj);
		}
		return list;
	}
}
