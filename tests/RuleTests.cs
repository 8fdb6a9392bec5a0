// The rules under the battle screens: spells on creatures, element rows, cards, the player's
// economy and attributes, wizard points, energy and stamina regen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WWData;
using Xunit;

public class RuleTests : GameTest
{
	static int ms_SpellId = 900;

	// a spell of fixed figures, as the spell database holds them
	static PlayerSpell Spell(Spell.Element element, params SpellEffect[] effects)
	{
		SpellLevel level = new SpellLevel { effects = new List<SpellEffect>(effects) };
		return new PlayerSpell { spell = new Spell { id = ms_SpellId++, element = element, levels = new List<SpellLevel> { level } } };
	}

	static SpellEffect Fx(SpellEffect.Type type, float value1, SpellEffect.Unit unit = SpellEffect.Unit.Value, float turns = 0)
	{
		return new SpellEffect { type = type, unit = unit, value1 = value1, value2 = value1, value3 = turns };
	}

	static PlayerSpell FromDatabase(int id)
	{
		return new PlayerSpell { spell = GO.Get<SpellDatabase>().GetById(id) };
	}

	// a level-1 monster of 1000 health and no armor, started so it can take spells
	MonsterBehaviour Target()
	{
		MonsterBehaviour m = playerMgr.CreateMonster(1, 1);
		Host.Frame();
		m.healthTotal = 1000;
		m.FreshHealth();
		m.armor = 0;
		return m;
	}

	static int Hit(Creature target, Creature caster, PlayerSpell ps, float bonus = 0)
	{
		float before = target.health;
		Assert.Equal(TakeSpellResult.APPLYED, target.TakeSpell(caster, target, ps, bonus));
		return (int)(before - target.health);
	}

	[Fact]
	public void SpellDamageLevelGemsArmorRealCriticalAndHeal()
	{
		Player p = BootWithPlayer();
		p.damage = 10;
		p.fireDamage = 5;
		p.critical = 0;
		MonsterBehaviour m = Target();
		m.armor = 4;
		m.fireArmor = 2;
		PlayerSpell fire = Spell(global::Spell.Element.Fire, Fx(SpellEffect.Type.Damage, 20));
		// (10 + 20 + 5 gem - 6 armor) / 1.3
		Assert.Equal(23, Hit(m, p, fire));
		Assert.Equal(34, Hit(m, p, fire, 0.5f));
		// no element: neither gem damage nor gem armor
		Assert.Equal(21, Hit(m, p, Spell(global::Spell.Element.Special, Fx(SpellEffect.Type.Damage, 21))));
		// real damage halves the armor
		Assert.Equal(25, Hit(m, p, Spell(global::Spell.Element.Fire, Fx(SpellEffect.Type.RealDamage, 20))));
		// 3 levels above the caster: 18% less; 10 levels: capped at 7 (98% less), armor leaves 5%, at least 1
		m.level = 4;
		Assert.Equal(19, Hit(m, p, fire));
		m.level = 11;
		Assert.Equal(1, Hit(m, p, fire));
		m.level = 1;
		// the critical effect comes first whatever its place, and doubles the hit
		Assert.Equal(46, Hit(m, p, Spell(global::Spell.Element.Fire, Fx(SpellEffect.Type.Damage, 20), Fx(SpellEffect.Type.Critical, 1))));

		// Regenerate heals 10% of the total, not past it
		m.health = 500;
		Hit(m, m, FromDatabase(410));
		Assert.Equal(600, m.health);
		m.health = 950;
		Hit(m, m, FromDatabase(410));
		Assert.Equal(1000, m.health);
	}

	[Fact]
	public void SpellResistedByPetOrPlayer()
	{
		Player p = BootWithPlayer();
		Player enemy = playerMgr.CreatePlayer(new PlayerUnitedData { level = 1, currentPet = 1 });
		Host.Frame();
		PlayerSpell fire = FromDatabase(100);
		float health = enemy.health;
		enemy.pet.monster.resist = 1;
		Assert.Equal(TakeSpellResult.RESIST_BY_PET, enemy.TakeSpell(p, enemy, fire, 0));
		enemy.pet.monster.resist = 0;
		enemy.resist = 1;
		Assert.Equal(TakeSpellResult.RESIST_BY_PLAYER, enemy.TakeSpell(p, enemy, fire, 0));
		Assert.Equal(health, enemy.health);
		// Meteor cannot be resisted
		Assert.True(Hit(enemy, p, FromDatabase(404)) > 0);
	}

	[Fact]
	public void ArmorOverTurnsRefreshedNotStackedThenExpires()
	{
		Player p = BootWithPlayer();
		MonsterBehaviour m = Target();
		// Stone Shield on itself (+8, 2 turns), Corrode from the player (-4, 2 turns), each cast twice
		for (int i = 0; i < 2; i++)
		{
			m.TakeSpell(m, m, FromDatabase(420), 0);
			m.TakeSpell(p, m, FromDatabase(320), 0);
		}
		Assert.Equal(4, m.armorBonus);
		m.TurnEnd();
		m.TurnStart();
		Assert.Equal(4, m.armorBonus);
		m.TurnEnd();
		m.TurnStart();
		Assert.Equal(0, m.armorBonus);

		// a spell with a burn and an armor over turns keeps both: the burn ticks, the armor expires
		m.TakeSpell(p, m, Spell(global::Spell.Element.Special, Fx(SpellEffect.Type.Damage, 10, SpellEffect.Unit.Turn, 1), Fx(SpellEffect.Type.Armor, 3, SpellEffect.Unit.Turn, 1)), 0);
		float health = m.health;
		m.TurnStart();
		Assert.True(m.health < health);
		m.TurnEnd();
		m.TurnStart();
		Assert.Equal(0, m.armorBonus);
	}

	[Fact]
	public void TurnEffectsFrostStunAndDamageTickThenEnd()
	{
		Player p = BootWithPlayer();
		p.damage = 10;
		p.critical = 0;
		MonsterBehaviour m = Target();
		List<GameEventType> events = new List<GameEventType>();
		GameEventHandler hud = delegate(GameEvent e) { events.Add(e.type); return true; };
		GameEventMgr.RegisterHandler(hud);

		Hit(m, p, Spell(global::Spell.Element.Ice, Fx(SpellEffect.Type.Frost, 1)));
		Hit(m, p, Spell(global::Spell.Element.Thunder, Fx(SpellEffect.Type.Stun, 1)));
		Assert.True(m.frostState && m.stunState);
		Assert.Equal(2, m.passTurns);
		// a burn of (10 + 10) / 1.3 a turn start, for 2 turns and the one it ends on
		Hit(m, p, Spell(global::Spell.Element.Special, Fx(SpellEffect.Type.Damage, 10, SpellEffect.Unit.Turn, 2)));
		Assert.Equal(1000, m.health);
		m.TurnStart();
		Assert.Equal(1, m.passTurns);
		Assert.Equal(1000 - 16, m.health);
		m.TurnEnd();
		m.TurnStart();
		Assert.Equal(0, m.passTurns);
		Assert.False(m.frostState || m.stunState);
		m.TurnEnd();
		m.TurnStart();
		m.TurnEnd();
		m.TurnStart();
		Assert.Equal(1000 - 3 * 16, m.health);
		GameEventMgr.RemoveHandler(hud);
		Assert.Equal(new[] { GameEventType.EFFECT_FROST_START, GameEventType.EFFECT_STUN_START, GameEventType.EFFECT_FROST_END, GameEventType.EFFECT_STUN_END },
			events.Where(e => e != GameEventType.HUD_DAMAGE));
	}

	static PlayerElements.ConsumeResult Consume(PlayerElements row, Player p, int spell, params int[] ids)
	{
		row.currentElements.Clear();
		foreach (int id in ids)
		{
			row.currentElements.Add(new PlayerElements.Element { spell = p.GetPlayerSpell(id), icon = new GameObject("Icon") });
		}
		return row.ConsumeElement(GO.Get<SpellDatabase>().GetById(spell));
	}

	[Fact]
	public void ElementRowDealsChainsCombosAndResets()
	{
		Player p = BootWithPlayer();
		MapManager.currentUnits = new List<MapUnit> { new MapMonster { id = 1, level = 1 } };
		BattleManager.BattleStart(BattleType.PVE);
		Host.RunFrames(3);
		PlayerElements row = GO.Get<BattleManager>().playerElements;
		// three spells: a row of 5, dealt 3 and 3 next; the next reload fills it up to 5
		Assert.Equal(5, row.totalElement);
		row.ReloadNextElements();
		Assert.Equal(3, row.currentElements.Count);
		Assert.Equal(3, row.nextElements.Count);
		Assert.True(row.currentElements.All(e => e.icon));
		row.ReloadNextElements();
		Assert.Equal(5, row.currentElements.Count);
		Assert.Equal(3, row.nextElements.Count);

		// three fire, two of them side by side: chain 0.2 + combo 0.2, read as a chain
		PlayerElements.ConsumeResult r = Consume(row, p, 100, 100, 100, 200, 100, 300);
		Assert.Equal(2, r.chain);
		Assert.Equal(0, r.combo);
		Assert.Equal(0.4f, r.bonus, 4);
		Assert.Equal(new[] { 200, 300 }, row.currentElements.Select(e => e.spell.spell.id));
		r = Consume(row, p, 200, 200, 300, 200);
		Assert.Equal(1, r.chain);
		Assert.Equal(2, r.combo);
		Assert.Equal(0.1f, r.bonus, 4);
		// seven in a row count as six: 3 + 1.5
		r = Consume(row, p, 300, 300, 300, 300, 300, 300, 300, 300);
		Assert.Equal(6, r.chain);
		Assert.Equal(4.5f, r.bonus, 4);
		Assert.Empty(row.currentElements);

		row.ReloadNextElements();
		row.ResetElements();
		Assert.Empty(row.currentElements);
		Assert.Empty(row.nextElements);
		Assert.False(row.initialed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CardsBonusByMatchCount()
	{
		Player p = BootWithPlayer();
		PlayerCard cards = new GameObject("Cards").AddComponent<PlayerCard>();
		cards.cardPositions = Enumerable.Range(0, 4).Select(i => new GameObject("Slot" + i).transform).ToArray();
		Host.Frame();
		cards.ReloadCards(p);
		Assert.Equal(4, cards.playerCards.Count);
		Spell first = cards.playerCards[0].spell.spell;
		int same = cards.playerCards.Count(c => c.spell.spell == first);
		Assert.True(cards.HaveSpellCard(CreatureType.PLAYER, first));
		Assert.Equal(new[] { 0f, 0f, 0.2f, 0.5f, 1f }[same], cards.ConsumeCard(CreatureType.PLAYER, first));
		Assert.Equal(4 - same, cards.playerCards.Count);
		Assert.False(cards.HaveSpellCard(CreatureType.PLAYER, first));
		cards.ReloadCards(p);
		Assert.Equal(4, cards.playerCards.Count);

		// a one-spell monster holds four cards of it
		MonsterBehaviour m = playerMgr.CreateMonster(1, 1);
		cards.ReloadCards(m);
		Assert.Equal(1f, cards.ConsumeCard(CreatureType.MONSTER, m.spells[0].spell));
		cards.ReloadCards(m);
		cards.RemoveAllCards();
		Assert.Empty(cards.playerCards);
		Assert.Empty(cards.aiCards);
	}

	[Fact]
	public void PlayerEconomyClampsPaysAndStacks()
	{
		Player p = BootWithPlayer();
		p.gold = -5;
		Assert.Equal(0, p.gold);
		p.gold = 100000000;
		Assert.Equal(99999999, p.gold);
		p.huntChance = 150;
		Assert.Equal(PlayerDefault.kMaxHuntChance, p.huntChance);
		p.crystal = 5;
		Assert.False(p.PayMoney(Item.Currency.CRYSTAL, 6));
		Assert.True(p.PayMoney(Item.Currency.CRYSTAL, 5));
		Assert.Equal(0, p.crystal);

		GemDatabase gems = GO.Get<GemDatabase>();
		p.AddMultiGem(gems.GetById(2), 3);
		Assert.Equal(7, p.GetGem(2).count);
		// higher level first
		Assert.Equal(new[] { 7, 2 }, p.gems.Select(g => g.rawGem.id));
		Assert.Equal(0, p.RemoveMultiGem(2, 10));
		Assert.Null(p.GetGem(2));

		Assert.False(p.UseSpecialItem(SpecialItem.Type.ArmorEnhance));
		Assert.True(p.UseSpecialItem(SpecialItem.Type.Health, 3));
		Assert.Equal(0, p.GetSpecialItemCount(SpecialItem.Type.Health));
	}

	[Fact]
	public void PlayerAttributesFromLevelItemsGemsPassivesPetAndBoosts()
	{
		Player p = BootWithPlayer();
		// level 1: 100 health, items: cloth +20 health +3 armor, pants +2 armor, oak wand +3 damage
		Assert.Equal(120, p.healthTotal);
		Assert.Equal(5, p.armor);
		Assert.Equal(3, p.damage);

		// the crystal staff takes the wand's place
		ItemDatabase items = GO.Get<ItemDatabase>();
		p.AddItem(PlayerItem.FromRawItem(items.GetById(5)));
		p.AddItem(PlayerItem.FromRawItem(items.GetById(5)));
		p.EquipItem(5);
		Assert.Equal(6, p.items.Count);
		Assert.Equal(5, p.currentWand.id);
		Assert.False(p.GetItem(4).weared);
		p.GetItem(1).slots[0].gem = GO.Get<GemDatabase>().GetById(7);
		p.AddSpells(new List<int> { 510, 1 });
		p.level = 5;
		p.InitializeAttributes();
		// 163 at level 5, +20 cloth, +40 gem; armor +8 Thick Hide; staff 12 damage, 5% critical
		Assert.Equal(223, p.healthTotal);
		Assert.Equal(13, p.armor);
		Assert.Equal(12, p.damage);
		Assert.Equal(0.1f, p.critical, 4);
		Assert.Equal(0.05f, p.expBonus, 4);

		p.AddBattleBoostItem(SpecialItem.Type.ArmorEnhance);
		p.AddBattleBoostItem(SpecialItem.Type.HealthEnhance);
		p.InitBoostAtrributes();
		Assert.Equal(13 * 1.2f, p.armor, 3);
		Assert.Equal(223 * 1.2f, p.healthTotal, 3);
		Assert.Equal(267, p.health);
		Assert.Equal(0.05f, p.elementDmgBonus[(int)global::Spell.Element.Fire], 4);
		p.ConsumeBattleBoostItemOnce();
		Assert.False(p.HasBattleBoostItem(SpecialItem.Type.ArmorEnhance));
	}

	[Fact]
	public void WizardPointTiersTitlesRewardsAndTemplateLevels()
	{
		BootWithPlayer();
		Assert.Equal(0, WizardPoint.GetTier(99));
		Assert.Equal(1, WizardPoint.GetTier(100));
		Assert.Equal(8, WizardPoint.GetTier(99999999));
		Assert.Equal("LOC_JUNIOR_WIZARD", WizardPoint.GetTitle(300));
		Player a = playerMgr.localPlayer;
		Player b = playerMgr.CreatePlayer(new PlayerUnitedData { level = 1, currentPet = 1, wizardPoint = 100 });
		a.wizardPoint = 200;
		Assert.Equal(WizardPoint.kWinLowWPPlayerReward, WizardPoint.GetRewardPoint(a, b, true));
		// 20 + the root of the 100 points between
		Assert.Equal(30, WizardPoint.GetRewardPoint(b, a, true));
		Assert.Equal(WizardPoint.kLosePlayerReward, WizardPoint.GetRewardPoint(b, a, false));

		PlayerTemplate tmpl = GO.Get<PlayerTemplate>();
		Assert.Equal(PlayerTemplate.kMaxLevel, tmpl.templates.Length);
		Assert.Same(tmpl.templates[0], tmpl.GetPlayerInfo(0));
		Assert.Same(tmpl.templates[PlayerTemplate.kMaxLevel - 1], tmpl.GetPlayerInfo(PlayerTemplate.kMaxLevel + 1));
	}

	[Fact]
	public void EnergyAndStaminaRegenFromElapsedTimeAndOnResume()
	{
		Player p = BootWithPlayer();
		playerMgr.ChangeEnergy(-10);
		playerMgr.ChangeStamina(-3);
		// 700 s away: two energy points; 4000 s: two stamina points
		PersonalInfoMgr.lastRegenEnergyTime = DateTime.Now.AddSeconds(-700).ToFileTime();
		PersonalInfoMgr.lastRegenStaminaTime = DateTime.Now.AddSeconds(-4000).ToFileTime();
		Host.RunSeconds(1.1f);
		Assert.Equal(PlayerManager.kMaxEnergy - 8, p.energy);
		Assert.Equal(PlayerManager.kMaxStamina - 1, p.stamina);
		Assert.Equal(PlayerManager.kMaxEnergy - 8, Saved().energy);

		// paused, the routines stop and sound is muted; resuming catches up
		Host.Pause(true);
		Assert.Equal(0, AudioListener.volume);
		PersonalInfoMgr.lastRegenEnergyTime = DateTime.Now.AddSeconds(-300).ToFileTime();
		PersonalInfoMgr.lastRegenStaminaTime = DateTime.Now.AddSeconds(-1800).ToFileTime();
		Host.RunSeconds(2);
		Assert.Equal(PlayerManager.kMaxEnergy - 8, p.energy);
		Host.Pause(false);
		Host.Frame();
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(PlayerManager.kMaxEnergy - 7, p.energy);
		Assert.Equal(PlayerManager.kMaxStamina, p.stamina);

		// a long absence fills up to the maximum and no further
		playerMgr.ChangeStamina(-1);
		PersonalInfoMgr.lastRegenEnergyTime = DateTime.Now.AddSeconds(-3000).ToFileTime();
		PersonalInfoMgr.lastRegenStaminaTime = DateTime.Now.AddHours(-8).ToFileTime();
		Host.RunSeconds(1.1f);
		Assert.Equal(PlayerManager.kMaxEnergy, p.energy);
		Assert.Equal(PlayerManager.kMaxStamina, p.stamina);
		Assert.Empty(Host.errors);
	}
}
