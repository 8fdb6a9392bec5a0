/*
 * Keeps a player's row of spell elements and a queue of upcoming ones, with the row size set by
 * how many spells the player owns. The player must be assigned first, because that fixes the row
 * size and splits the spells into the pools used for random draws. ReloadNextElements fills the
 * row on its first call, then tops it up from the queue and draws a new queue. ConsumeElement
 * removes one spell's elements and scores them. Icons are created and animated only for the local
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerElements : MonoBehaviour
{
	/// <summary>
	/// A drawn spell and its icon instance. The icon stays null for non-local players, so every
	/// icon access is guarded by the local-player flag.
	/// </summary>
	public class Element
	{
		public PlayerSpell spell;
		public GameObject icon;
	}

	public class ConsumeResult
	{
		public int combo;
		public int chain;
		public float bonus;
	}

	/// <summary>
	/// Rows of {minimum spell count, row size}. A row applies from its minimum up to the next row's
	/// minimum, so the last row only bounds the one before it.
	/// </summary>
	public static readonly int[,] kElementsCount = new int[,] {
		{ 3, 5 }, { 5, 6 }, { 6, 7 }, { 8, 8 }, { 10, 9 },
		{ 13, 10 }, { 17, 12 }, { 22, 14 }, {100,100},
	};

	/// <summary>
	/// Indexed by how many of a spell's elements are in the row; ConsumeElement clamps the index to
	/// the last entry.
	/// </summary>
	public static readonly float[] kBounsByComboCount = {
		0f, 0f, 0.1f, 0.2f, 0.5f, 0.9f, 1.5f,
	};

	/// <summary>
	/// Indexed by the longest adjacent run of one spell, clamped the same way.
	/// </summary>
	public static readonly float[] kBounsByChainCount = {
		0f, 0f, 0.2f, 0.5f, 1f, 2f, 3f,
	};

	public GameObject[] chainEffects;

	private Player m_Player;
	private List<Element> m_CurrentElements = new List<Element>();
	private List<Element> m_NextElements = new List<Element>();

	private bool m_ElementsInitialed;
	private int m_TotalElments;
	private bool m_IsLocalPlayer;
	private List<PlayerSpell> m_SpecailSpells;
	private List<PlayerSpell> m_NonSpecailSpells;

	/// <summary>
	/// Must be set before any reload, since the row size and both random pools are computed here
	/// from the player's spells at that moment.
	/// </summary>
	public Player player
	{
		get { return m_Player; }

		set
		{
			m_Player = value;
			m_IsLocalPlayer = m_Player.type == CreatureType.PLAYER;
			m_TotalElments = CalcTotalElementsCount(m_Player);

			m_SpecailSpells = m_Player.spells.FindAll(i => i.spell.element == Spell.Element.Special);
			m_NonSpecailSpells = m_Player.spells.FindAll(i => i.spell.element != Spell.Element.Special);
		}
	}

	public List<Element> currentElements
	{
		get { return m_CurrentElements; }
	}

	public List<Element> nextElements
	{
		get { return m_NextElements; }
	}

	public int totalElement
	{
		get { return m_TotalElments; }
	}

	public bool initialed
	{
		get { return m_ElementsInitialed; }
	}

	/// <summary>
	/// Counts active plus passive spells and finds the matching row. For example, 7 spells fall in
	/// 6..7 and give 7, and 25 fall in 22..99 and give 14. Counts below 3 or of 100 and up match no
	/// row and give 0.
	/// </summary>
	public static int CalcTotalElementsCount(Player p)
	{
		int spell_count = p.spells.Count + p.passiveSpells.Count;

		for (int i = 0; i < (kElementsCount.GetLength(0) - 1); i++)
		{
			if (spell_count >= kElementsCount[i, 0] &&
				spell_count < kElementsCount[i + 1, 0])
			{
				return kElementsCount[i, 1];
			}
		}

		return 0;
	}

	public void ReloadNextElements()
	{
		if (initialed)
		{
			// Free slots in the row. The queue supplies at most this many, and the rest is
			// dropped. With 7 slots, 6 filled and 3 queued, one element moves over and two are
			// dropped.
			int needed = totalElement - currentElements.Count;
			if (nextElements.Count <= needed)
			{
				currentElements.AddRange(nextElements);
				nextElements.Clear();
			}
			else
			{
				currentElements.AddRange(nextElements.GetRange(0, needed));
				nextElements.RemoveRange(0, needed);
			}

			if (m_IsLocalPlayer)
			{
				// Dropped queue entries shrink over 0.6 s and are destroyed just after that tween
				// ends.
				foreach (var i in nextElements)
				{
					iTween.ScaleTo(i.icon, Vector3.zero, 0.6f);
					Destroy(i.icon, 0.65f);
				}
			}
			nextElements.Clear();
		}
		else
		{
			if (GO.Get<Tutorial>() != null)
			{
				currentElements.Add(CreateOneElement(100, m_IsLocalPlayer));
				currentElements.Add(CreateOneElement(300, m_IsLocalPlayer));
				currentElements.Add(CreateOneElement(100, m_IsLocalPlayer));
			}
			else
			{
				// The first fill is about half the row: 7 slots give 7/2+1 = 4 elements.
				int count = totalElement / 2 + 1;
				while (count-- > 0)
					currentElements.Add(RandomOneElement(m_IsLocalPlayer));
			}
			m_ElementsInitialed = true;
		}

		if (GO.Get<Tutorial>() != null)
		{
			nextElements.Add(CreateOneElement(300, m_IsLocalPlayer));
			nextElements.Add(CreateOneElement(200, m_IsLocalPlayer));
			nextElements.Add(CreateOneElement(300, m_IsLocalPlayer));
		}
		else
		{
			int next_count = PlayerDefault.kNextElementsCount;
			while (next_count-- > 0)
				nextElements.Add(RandomOneElement(m_IsLocalPlayer));
		}

		if (m_IsLocalPlayer)
			AnimateChain();
	}

	/// <summary>
	/// For each distinct spell in the row, fires the icon tween events of its longest run when that
	/// run has two or more elements.
	/// </summary>
	void AnimateChain()
	{	
		List<Spell> spells = new List<Spell>();
		foreach (var i in m_CurrentElements)
		{
			if (!spells.Contains(i.spell.spell))
				spells.Add(i.spell.spell);
		}

		foreach (var spell in spells)
		{
			List<Element> chain = FindLongstChain(spell);
			if (chain.Count > 1)
			{
				foreach (var i in chain)
				{
					Utility.FireAllTweenEvent(i.icon, true);	
				}
			}
		}
	}

	/// <summary>
	/// Scans the row once for consecutive elements matching the spell id and keeps the longest run.
	/// On a tie the earlier run wins, because only a strictly longer run replaces it. For A A B A A
	/// A the result is the last three.
	/// </summary>
	List<Element> FindLongstChain(Spell spell)
	{
		List<Element> longest = new List<Element>();
		List<Element> current = new List<Element>();
		foreach (Element o in currentElements)
		{
			if (o.spell.spell.id == spell.id)
			{
				current.Add(o);
			}
			else
			{
				if (current.Count > longest.Count)
				{
					longest.Clear();
					longest.AddRange(current);
				}
				current.Clear();
			}
		}
		// A run that reaches the end of the row is never closed inside the loop, so it is compared
		// here.
		if (current.Count > longest.Count)
		{
			longest.Clear();
			longest.AddRange(current);
		}
		return longest;
	}

	public bool HasElement(Spell spell)
	{
		List<Element> spell_elements = currentElements.FindAll(i => i.spell.spell.id == spell.id);
		return spell_elements.Count > 0;
	}

	/// <summary>
	/// Removes every element of this spell from the row. The bonus is the chain bonus for the
	/// longest adjacent run plus the combo bonus for the total count, both capped at the last table
	/// entry. For example, 3 elements with 2 adjacent give 0.2 + 0.2 = 0.4.
	/// </summary>
	public ConsumeResult ConsumeElement(Spell spell)
	{
		ConsumeResult result = new ConsumeResult();

		List<Element> spell_elements = currentElements.FindAll(i => i.spell.spell.id == spell.id);
		List<Element> longest_chain = FindLongstChain(spell);
		result.chain = Mathf.Clamp(longest_chain.Count, 0, kBounsByChainCount.Length - 1);
		result.bonus += kBounsByChainCount[result.chain];
		result.combo = Mathf.Clamp(spell_elements.Count, 0, kBounsByComboCount.Length - 1);
		result.bonus += kBounsByComboCount[result.combo];

		if (longest_chain.Count > 1)
		{
			// The reported combo is zeroed when a run formed, but its bonus was already added
			// above.
			result.combo = 0;
			// create chain FX
			if (m_IsLocalPlayer)
			{
				foreach (Element o in longest_chain)
				{
					// The effect array is indexed by the spell's element value, so its order must
					// follow that enum.
					Instantiate(chainEffects[(int)spell.element], o.icon.transform.position, Quaternion.identity);
				}
			}
		}

		foreach (Element o in spell_elements)
		{
			if (m_IsLocalPlayer)
			{
				iTween.ScaleTo(o.icon, Vector3.zero, 0.6f);
				Destroy(o.icon, 0.65f);
			}
			currentElements.Remove(o);
		}

		return result;
	}

	/// <summary>
	/// Destroys icons at once and clears the flag, so the next reload does a fresh first fill.
	/// </summary>
	public void ResetElements()
	{
		if (m_IsLocalPlayer)
		{
			foreach (var i in m_CurrentElements)
			{
				Destroy(i.icon);
			}

			foreach (var i in m_NextElements)
			{
				Destroy(i.icon);
			}
		}
		currentElements.Clear();
		nextElements.Clear();
		m_ElementsInitialed = false;
	}

	/// <summary>
	/// Takes the first of the player's spells with this id, so the player must own it.
	/// </summary>
	Element CreateOneElement(int spellId, bool createIcon)
	{
		Element i = new Element();
		i.spell = player.spells.FindAll(s => s.spell.id == spellId)[0];
		if (createIcon)
		{
			i.icon = Instantiate(i.spell.spell.icon) as GameObject;
		}
		return i;
	}

	Element RandomOneElement(bool createIcon)
	{
		Element i = new Element();
		i.spell = RandomOneSpell();
		if (createIcon)
		{
			i.icon = Instantiate(i.spell.spell.icon) as GameObject;
		}
		return i;
	}

	/// <summary>
	/// One random value picks the band. Up to 0.015 gives a fixed spell from the database as a new
	/// PlayerSpell, up to 0.07 gives a special spell, and anything higher gives a non-special one.
	/// With no special spells, the middle band falls through to the non-special pool.
	/// </summary>
	PlayerSpell RandomOneSpell()
	{
		// 1.5%
		float c = Random.Range(0f, 1f);
		if (c <= 0.015f)
		{
			return new PlayerSpell() { spell = GO.Get<SpellDatabase>().GetById(404) };
		}

		// 5.5%
		if (m_SpecailSpells.Count > 0 && c <= 0.07f)
		{
			return m_SpecailSpells[Random.Range(0, m_SpecailSpells.Count)];
		}

		// others
		return m_NonSpecailSpells[Random.Range(0, m_NonSpecailSpells.Count)];
	}
}
