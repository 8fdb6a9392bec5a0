/*
 * Deals random spell cards to the player and to the AI for a battle and turns matched cards into a
 * spell bonus. ReloadCards tops each side up to a target size chosen by spell count. Only player
 * cards get an icon, placed at the first free entry of cardPositions. ConsumeCard removes every
 * card of a cast spell and returns a bonus indexed by how many were removed. Start must run before
 * player cards are dealt, because it builds the slot list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WWData;

public class PlayerCard : MonoBehaviour
{
    public class Card
    {
        public PlayerSpell spell;
        public GameObject icon;

        public Card(PlayerSpell spell)
        {
            this.spell = spell;
        }
    }

    /// <summary>
    /// Rows are {spell count limit, cards}, and the first row whose limit is at least the spell
    /// count wins: 5 spells give 4 cards, 10 give 5, and 31 give 0.
    /// </summary>
    public static readonly int[,] kCardsCount = new int[,]{
        { 6, 4 }, { 12, 5 }, { 30, 6 },
    };

    /// <summary>
    /// Indexed by the number of matching cards consumed: consuming 3 cards of one spell returns
    /// 0.5.
    /// </summary>
    public static readonly float[] kBounsByCardCount = new float[]{
        0f, 0f, 0.2f, 0.5f, 1f, 2f, 5f, 10f,     
    };

    public Transform[] cardPositions;

    List<Card> m_CardSlots;

    public List<Card> playerCards = new List<Card>();
    public List<Card> aiCards = new List<Card>();

    public void Start()
    {
        m_CardSlots = new List<Card>(cardPositions.Length);
        // One null entry per position, so slot indexes line up with cardPositions.
        for (int i = cardPositions.Length; i > 0; --i)
        {
            m_CardSlots.Add(null);
        }
    }

    public void ReloadCards(Creature player)
    {
        List<Card> cards = player.type == CreatureType.PLAYER ? playerCards : aiCards;

        int count = GetTotalCardsCount(player);
        if (count > 0 && cards.Count < count)
        {
            // Spells are drawn with replacement, so the same spell can fill several cards.
            for (int i = count - cards.Count; i > 0; --i)
            {
                PlayerSpell spell = RandomOneSpell(player);
                Card card = new Card(spell);
                cards.Add(card);

                if (player.type == CreatureType.PLAYER)
                {
                    card.icon = Instantiate(spell.spell.icon) as GameObject;
                    PushCardToSlot(card);
                }
            }
        }
    }

    public bool HaveSpellCard(CreatureType playerType, Spell spell)
    {
        List<Card> cards = playerType == CreatureType.PLAYER ? playerCards : aiCards;
        List<Card> sames = cards.FindAll(c => c.spell.spell == spell);
        return sames.Count > 0;
    }

    public void RemoveAllCards()
    {
        foreach(Card card in playerCards)
        {
            Destroy(card.icon);
            PopCardFromSlot(card);
        }

        playerCards.Clear();
        aiCards.Clear();
    }

    public float ConsumeCard(CreatureType playerType, Spell spell)
    {
        List<Card> cards = playerType == CreatureType.PLAYER ? playerCards : aiCards;
        List<Card> sames = cards.FindAll(c => c.spell.spell == spell);
        float spellBouns = kBounsByCardCount[sames.Count];
        // The loop iterates the separate FindAll result, so removing from cards inside it is
        // allowed.
        foreach (Card card in sames)
        {
            if (playerType == CreatureType.PLAYER)
            {
                Destroy(card.icon);
                PopCardFromSlot(card);
            }

            cards.Remove(card);
        }
        return spellBouns;
    }

    private void PushCardToSlot(Card card)
    {
        for (int i = 0; i < m_CardSlots.Count; ++i)
        {
            // The first empty slot wins; if none is empty, the card stays unplaced.
            if (m_CardSlots[i] == null)
            {
                m_CardSlots[i] = card;
                Utility.CopyTransform(cardPositions[i], card.icon.transform);
                break;
            }
        }
    }

    private void PopCardFromSlot(Card card)
    {
        for (int i = 0; i < m_CardSlots.Count; ++i)
        {
            if (m_CardSlots[i] == card)
            {
                Destroy(card.icon);
                m_CardSlots[i] = null;
                break;
            }
        }
    }

    private PlayerSpell RandomOneSpell(Creature player)
    {
        // The int overload of Random.Range excludes the upper bound, giving an index from 0 to
        // Count-1.
        int index = UnityEngine.Random.Range(0, player.spells.Count);
        return player.spells[index];
    }

    private int GetTotalCardsCount(Creature player)
    {
        int playerSpellCount = player.spells.Count;
        for (int i = 0; i < kCardsCount.GetLength(0); ++i)
        {
            if (playerSpellCount <= kCardsCount[i, 0])
            {
                return kCardsCount[i, 1];
            }
        }
        return 0;
    }
}
