/*
 * Holds a row of friend slots and fills them in order. Awake keeps only the slots that are not
 * add-friend buttons and clears them. Add stores each info and, when slots exist, writes it into
 * the next free slot. Start copies the stored infos into the slots again. IsFull and IsEmpty
 * depend only on m_SlotOccupyCount.
 */
using UnityEngine;
using System.Collections.Generic;
using WWData;

public class FriendsRowUI : MonoBehaviour
{
    public FriendsSlotUI[] slots;

    private List<FriendsSlotUI> m_Slots;
	private int m_SlotOccupyCount = 0;
    private List<FriendInfo> m_Infos = new List<FriendInfo>();
	
    void Awake()
    {
        m_Slots = new List<FriendsSlotUI>();
        foreach (FriendsSlotUI slot in slots)
        {
			if (!slot.isAddFriendButton)
			{
		        m_Slots.Add(slot);
				slot.info = null;
			}
        }
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_Infos.Count; ++i)
        {
            m_Slots[i].info = m_Infos[i];
        }
    }
	
    public bool IsFull()
    {
		// Before Awake m_Slots is null, so this returns false.
		if (m_Slots != null && m_SlotOccupyCount >= m_Slots.Count)
		{
			return true;	
		}
		else
		{
			return false;
		}
    }
	
	public bool IsEmpty()
	{
		return (m_SlotOccupyCount == 0);
	}

    public void Add(FriendInfo info)
    {
        if (!IsFull())
        {
			m_Infos.Add(info);
			if (m_Slots != null)
        	{
            	// m_SlotOccupyCount is the index of the next free slot; e.g. with 3 slots and 2
            	// filled, this writes slot 2 and IsFull then returns true.
            	m_Slots[m_SlotOccupyCount].info = info;
        	}
			++m_SlotOccupyCount;
        }
    }

    /// <summary>
    /// Relies on Awake having built m_Slots.
    /// </summary>
    public void Clear()
    {
        foreach (FriendsSlotUI slot in m_Slots)
        {
            slot.info = null;
        }
		m_SlotOccupyCount = 0;
		m_Infos.Clear();
    }
}
