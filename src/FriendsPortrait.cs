/*
 * Draws a friend's head with three materials on this object's renderer: face at index 0, hair at
 * 1, hat at 2. Build takes a Player's equipped items or an item list and loads each item's male or
 * female material into its slot. Rebuild then hands the array to the renderer. Rebuild does
 * nothing until Start has set m_Started, and Start calls it once, so Build calls made earlier take
 * effect at Start. Empty slots get GlobalUI's transparent material.
 */
using UnityEngine;
using System.Collections.Generic;
using WWData;

public class FriendsPortrait : MonoBehaviour {

	private bool m_Started = false;
	/// <summary>
	/// Slots are never cleared between Build calls, so a slot with no item in a later call keeps
	/// its earlier material.
	/// </summary>
	private Material[] m_Materials = new Material[3];

	// Use this for initialization
	void Start () {
		m_Started = true;
		Rebuild();
	}
	
    public void SetVisible(bool visible)
    {
        renderer.enabled = visible;
    }

	public void Build(Player player)
	{
        List<Item> items = new List<Item>();
        PlayerItem playerItem = player.GetEquippedItem(Item.Slot.Face);
        if (playerItem != null)
        {
            items.Add(playerItem.rawItem);   
        }
        playerItem = player.GetEquippedItem(Item.Slot.Hair);
        if (playerItem != null)
        {
            items.Add(playerItem.rawItem);
        }
        playerItem = player.GetEquippedItem(Item.Slot.Hat);
        if (playerItem != null)
        {
            items.Add(playerItem.rawItem);
        }
        // Only face, hair and hat are gathered; unequipped slots are simply left out of the list.
        Build(items, player.gender == PlayerGender.MALE, player.showHat);
	}
	
	public void Build(List<Item> items, bool male, bool showHat)
	{
		foreach (Item item in items)
		{
			if (item != null)
			{
				// Resources.Load returns null for a missing path, which leaves the slot null until
				// Rebuild makes it transparent.
				Material material = Resources.Load(male ? item.material : item.materialFemale, typeof(Material)) as Material;
				if (item.slot == Item.Slot.Face)
				{
					m_Materials[0] = material;
				}
				if (item.slot == Item.Slot.Hair)
				{
					m_Materials[1] = material;
				}
                if (item.slot == Item.Slot.Hat)
                {
                    if (showHat)
                    {
                        m_Materials[2] = material;
                    }
                    else
                    {
                        // A hidden hat gets the transparent material, which also replaces any hat
                        // material set earlier.
                        m_Materials[2] = GO.Get<GlobalUI>().transparentMat;
                    }
                }
			}
		}
		Rebuild();
	}
	
	private void Rebuild()
	{
		if (m_Started)
		{
			for (int i = 0; i < m_Materials.Length; ++i)
			{
                // Every null slot is filled so the renderer never receives a null material.
                if (m_Materials[i] == null)
                {
                    m_Materials[i] = GO.Get<GlobalUI>().transparentMat;
                }
			}
			renderer.materials = m_Materials;
		}
	}
}
