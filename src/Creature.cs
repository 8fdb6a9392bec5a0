/*
 * Holds one combat unit's stats, its spells and its timed effects for a turn-based fight. A spell
 * lands through TakeSpell on the receiving creature: per-cast bonuses are added, resistance is
 * rolled, and each effect of the spell's current level is sent to a handler picked from a table
 * that Start fills. Timed effects live in a shared list: TurnStart applies and expires them, and
 * TurnEnd counts them down. Damage, instant or over time, goes through ApplyDamage and
 * DamageReduce, which subclasses can override.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Creature : MonoBehaviour 
{
	public class TurnEffect
	{
		public enum Type
		{
			DAMAGE,
			ARMOR,
			FROST,
			STUN,
		}

		/// <summary>
		/// Extra args are read as key/value pairs, so ("amount", 5) stores data["amount"] = 5. With
		/// an odd count the assert fires and the loop drops the last item. Hashtable.Add throws on
		/// a repeated key.
		/// </summary>
		public TurnEffect(Type type, int turn, bool oneShot, Creature caster, PlayerSpell playerSpell, params object[] args)
		{
			Dbg.Assert(args.Length % 2 == 0, string.Empty);

			this.type = type;
			this.turn = turn;
			this.oneShot = oneShot;
			this.caster = caster;
			this.playerSpell = playerSpell;
			apply = false;
			data = new Hashtable ();

			for(int i = 0; i < args.Length / 2; i++)
			{
				data.Add(args[i * 2], args[i * 2 + 1]);
			}
		}

		public Type type;
		public int turn;
		public bool oneShot;
		public Creature caster;
		public PlayerSpell playerSpell;
		/// <summary>
		/// Marks that the effect has fired at least once, so a oneShot DAMAGE effect deals damage
		/// only on its first tick.
		/// </summary>
		public bool apply;
		public Hashtable data;
	}

	public class Dot
	{
		public float duration;
		public float interval;
		public float damageMin;
		public float damageMax;
		public float criticalBonus;
		public bool trueDmg;
		public float timeEscape;
	}

	/// <summary>
	/// Set only through the health property, which keeps it a whole number in [0, healthTotal].
	/// </summary>
	private float 		m_Health;
	private float		m_Critical = 0f;
	private float 		m_CriticalBonus = 0f;
	private float 		m_DamageBonus = 0.0f;
	private float		m_Resist = 0f;
	/// <summary>
	/// m_DamageBonus, m_CriticalBonus and m_ResistBonus last for a single TakeSpell call.
	/// AfterTakeSpell sets them back to zero.
	/// </summary>
	private float		m_ResistBonus = 0f;
	// effect over turns
	private List<TurnEffect> m_TurnEffects = new List<TurnEffect>();

	private delegate void HandleSpellEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect);
	/// <summary>
	/// Start fills this table. TakeSpellEffect indexes it directly, so an effect type with no entry
	/// throws KeyNotFoundException, and so does any spell taken before Start has run.
	/// </summary>
	private Dictionary<SpellEffect.Type, HandleSpellEffect> m_SpellEffectHandlers = new Dictionary<SpellEffect.Type, HandleSpellEffect>();

	////////////////////////////////////	
	// properties
	public CreatureType type
	{
		get; set;
	}

	public int level
	{
		get; set;
	}

	public float health
	{
		get
		{
			return m_Health;
		}

		set
		{
			// healthTotal must be set before health, or the value clamps against a stale total.
			// With healthTotal 100, setting 120.7 stores 100 and setting 57.9 stores 57.
			m_Health = value;
			// clamp(0,healthTotal)
			m_Health = Mathf.FloorToInt(Mathf.Clamp(m_Health, 0.0f, healthTotal));
		}
	}

	public float healthTotal
	{
		get; set;
	}

	public float damage
	{
		get; set;
	}

	/// <summary>
	/// Clears per-fight bonuses and the gem element stats. critical, criticalDamage, resist and
	/// health keep their values.
	/// </summary>
	public virtual void InitializeAttributes()
	{
		m_DamageBonus = 0;
		m_CriticalBonus = 0;
		m_ResistBonus = 0;
		passTurns = 0;

		damage = 0;

		armor = 0;
		armorBonus = 0;

		fireDamage = 0;
		iceDamage = 0;
		thunderDamage = 0;

		fireArmor = 0;
		iceArmor = 0;
		thunderArmor = 0;
	}

	public virtual void InitBoostAtrributes()
	{
	}

	public float armorTotal
	{
		get
		{
			return armor + armorBonus;
		}
	}

	public float armor
	{
		get; set;
	}

	public float armorBonus
	{
		get; set;
	}

	public float critical
	{
		get
		{
			return m_Critical;
		}
		
		set
		{
			// Crit chance is capped at 0.5, so setting 0.8 stores 0.5. Bonuses added in
			// DamageEffect are not under this cap.
			m_Critical = Mathf.Clamp(value, 0.0f, 0.5f);
		}
	}

	public float criticalDamage
	{
		get; set;
	}

	public float fireDamage
	{
		get; set;
	}
	
	public float iceDamage
	{
		get; set;
	}

	public float thunderDamage
	{
		get; set;
	}

	public float fireArmor
	{
		get; set;
	}

	public float iceArmor
	{
		get; set;
	}
	
	public float thunderArmor
	{
		get; set;
	}

	public int passTurns
	{
		get; set;
	}

	public MonsterBehaviour pet
	{
		get; set;
	}

	public List<PlayerSpell> spells
	{
		get; set;
	}

	public List<PlayerSpell> passiveSpells
	{
		get; set;
	}

	public float resist
	{
		get
		{
			// The getter returns base plus the per-cast bonus, but the setter writes only the
			// base.
			return m_Resist + m_ResistBonus;
		}

		set
		{
			m_Resist = value;
		}
	}

	////////////////////////////////////
	// state
	public bool frostState
	{
		get; set;
	}

	public bool stunState
	{
		get; set;
	}

	////////////////////////////////////
	// unity callback
	public virtual void Awake()
	{
		// The spell lists are created here, so AddSpell and GetPlayerSpell fail on a creature
		// whose Awake has not run.
		spells = new List<PlayerSpell>();
		passiveSpells = new List<PlayerSpell>();
		passTurns = 0;
	}

	// Use this for initialization
	public virtual void Start () 
	{
		m_SpellEffectHandlers[SpellEffect.Type.RealDamage] = DamageEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Damage] = DamageEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Armor] = ArmorEffect;
		m_SpellEffectHandlers[SpellEffect.Type.ArmorOpponent] = ArmorOpponentEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Critical] = CriticalEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Frost] = FrostEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Stun] = StunEffect;
		m_SpellEffectHandlers[SpellEffect.Type.Health] = HealthEffect;
	}

	public void ClearTurnEffects()
	{
		m_TurnEffects.Clear();
	}

	public void FreshHealth()
	{
		health = healthTotal;
	}

	public virtual void Persist()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	public virtual void Destory()
	{
		Destroy(this.gameObject);
	}

	////////////////////////////////////
	////////////////////////////////////
	public void TurnStart()
	{
		// Effects are applied before passTurns is lowered. A frost or stun that ends this turn
		// therefore clears its state in the same call that uses up the skipped turn.
		ApplyTurnEffects();

		if(passTurns > 0)
		{
			// didn's do anything this turn
			passTurns--;
		}
	}

	public void TurnEnd()
	{
		DecreaseTurns();
	}

	////////////////////////////////////
	////////////////////////////////////
	public virtual bool DoesResistByPet()
	{
		return false;
	}

	public virtual void SetVisible(bool visible)
	{
	}

	////////////////////////////////////
	////////////////////////////////////
	public void AddSpell(Spell spell, int level, float damageFactor = 1f)
	{
		// find spell
		List<PlayerSpell> owned = spell.passive ? passiveSpells : spells;
		// Matching is by spell id within the list picked by spell.passive. For a known spell only
		// level is updated, and the first damageFactor is kept.
		var matches = owned.FindAll(s => s.spell.id == spell.id);

		// update
		if(matches.Count > 0)
		{
			// it exist already
			matches[0].level = level;
		}
		else
		{
			// add it new
			owned.Add(new PlayerSpell{
				 spell = spell, level = level, damageFactor = damageFactor
			});
		}
	}

	/// <summary>
	/// The flat list alternates id and level: [7, 2, 9, 1] adds spell 7 at level 2 and spell 9 at
	/// level 1. Ids that are not found are logged and skipped. An empty or odd-length list is
	/// logged and nothing is added. A null list is ignored.
	/// </summary>
	public void AddSpells(List<int> spellList)
	{
		if(spellList != null)
		{
			if(spellList.Count > 0 && spellList.Count % 2 == 0)
			{
				// fill spell stack
				SpellDatabase database = GO.Get<SpellDatabase>();
				for(int i = 0; i < spellList.Count / 2; i++)
				{
					int id = spellList[i * 2];
					int level = spellList[i * 2 + 1];
					Spell spell = database.GetById(id);
					
					if(spell != null)
					{
						this.AddSpell(spell, level);
					}
					else
					{
						Logger.Log("Can't find spell by id:" + id, LogLevel.ERROR);
					}
				}
			}
			else
			{
				Logger.Log("Spell list didn't stored as pairs", LogLevel.ERROR);
			}
		}
	}

	public PlayerSpell GetPlayerSpell(Spell s)
	{
		// A spell with this id gets a new PlayerSpell at default level and factor instead of one
		// of the owned entries.
		if(s.id == 404)
		{
			return new PlayerSpell { spell = s };
		}
		else
		{
			// active spells
			var matches = spells.FindAll(ps => { return ps.spell.id == s.id; });
			if(matches.Count > 0)
			{
				return matches[0];
			}

			// passive spell
			matches = passiveSpells.FindAll(ps => { return ps.spell.id == s.id; });
			if(matches.Count > 0)
			{
				return matches[0];
			}

			return null;
		}
	}

	public PlayerSpell GetPlayerSpell(int spellId)
	{
		SpellDatabase database = GO.Get<SpellDatabase>();
		Spell spell = database.GetById(spellId);

		Dbg.Assert(spell != null, string.Empty);

		return GetPlayerSpell(spell);
	}

	////////////////////////////////////
	////////////////////////////////////	
	public virtual void BeforeTakeSpell(Spell spell, float damageBonus, float criticalBonus, float resistBonus)
	{
		m_DamageBonus += damageBonus;
		m_CriticalBonus += criticalBonus;
		m_ResistBonus += resistBonus;
	}

	public virtual void AfterTakeSpell()
	{
		m_CriticalBonus = 0f;
		m_DamageBonus = 0f;
		m_ResistBonus = 0f;
	}

	////////////////////////////////////
	////////////////////////////////////
	public bool TakeTurnEffect(TurnEffect effect)
	{
		// find effects of this spell and type
		// update effect
		int count = m_TurnEffects.RemoveAll(e => { return e.playerSpell.spell.id == effect.playerSpell.spell.id && e.type == effect.type; });

		// add new effect
		m_TurnEffects.Add(effect);

		if(count > 0)
		{
			Logger.Log(effect.playerSpell.spell.name + " has been refreshed");
			// 表示以前存在该effect
			return false;

		}
		else
		{
			Logger.Log(effect.playerSpell.spell.name + " has been added");
			// 表示以前不存在该effect
			return true;
		}
	}

	////////////////////////////////////
	////////////////////////////////////
	public TakeSpellResult TakeSpell(Creature caster, Creature taker, PlayerSpell playerSpell, float damageBonus)
	{
		// Called on the creature receiving the spell; caster supplies offensive stats. The result
		// is APPLYED unless a resistable spell is blocked by the pet check or the resist roll, and
		// in those cases no effect runs.
		Logger.Log(type.ToString() + " take spell " + playerSpell.spell.name + " damage bonus:" + damageBonus);

		TakeSpellResult result = TakeSpellResult.APPLYED;

		BeforeTakeSpell(playerSpell.spell, damageBonus, 0.0f, 0.0f);

		if (playerSpell.spell.resistable)
		{
			// check if instance resist
			if(DoesResistByPet())
			{
				result = TakeSpellResult.RESIST_BY_PET;
			}
			// check if player resist
			else if (Utility.ProbabilityTest (resist + m_ResistBonus))
			{
				result = TakeSpellResult.RESIST_BY_PLAYER;
			}
		}

		if(result == TakeSpellResult.APPLYED)
		{
			List<SpellEffect> effects = new List<SpellEffect>(playerSpell.spell.levels [playerSpell.level].effects);

			// sort
			effects.Sort();

			// apply spell effect
			foreach (SpellEffect effect in effects)
			{
				TakeSpellEffect(caster, taker, playerSpell, effect);
			}
		}

		// Runs whether or not the spell was resisted, so bonuses never carry over to the next
		// spell.
		AfterTakeSpell();

		return result;
	}

	private void TakeSpellEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		m_SpellEffectHandlers[effect.type](caster, taker, playerSpell, effect);
	}

	private float CalculateGemDamage(Creature caster, PlayerSpell playerSpell)
	{
		// caster's attribute
		float gemDamage = 0;
		if(playerSpell.spell.element == Spell.Element.Fire)
		{
			gemDamage = caster.fireDamage;
		}
		else if(playerSpell.spell.element == Spell.Element.Ice)
		{
			gemDamage = caster.iceDamage;
		}
		else if(playerSpell.spell.element == Spell.Element.Thunder)
		{
			gemDamage = caster.thunderDamage;
		}
		
		return gemDamage;
	}

	private void DamageEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		// caster's attribute, level differ
		int levelDiff = (level - caster.level);
		float atkPow = 1;
		if(levelDiff >= 2)
		{
			if(levelDiff > 7)
			{
				levelDiff = 7;
			}

			// 	伤害 = 攻击力*技能百分比*（1-降低比例）
			//  降低比例 = 等级差的平方*2%     7级差时封顶
			atkPow = 1 - Mathf.Pow(levelDiff, 2) * 2 / 100;
		}
		
		float gemDamage = CalculateGemDamage(caster, playerSpell);
		
		bool real = effect.type == SpellEffect.Type.RealDamage;

		// Percent scales from this creature's healthTotal and uses value1 for both bounds. Any
		// other unit, Turn included, adds the caster's base damage. Example: damage 10, value1 20,
		// value2 30, factor 1, bonus 0.2, atkPow 1 gives min 36 and max 48, before gem damage is
		// added.
		float min = (effect.unit == SpellEffect.Unit.Percent ? healthTotal * effect.value1 * playerSpell.damageFactor * (1f + m_DamageBonus) * atkPow
		                                                    : (caster.damage + effect.value1 * playerSpell.damageFactor) * (1f + m_DamageBonus) * atkPow);
		
		float max = (effect.unit == SpellEffect.Unit.Percent ? healthTotal * effect.value1 * playerSpell.damageFactor * (1f + m_DamageBonus) * atkPow
		             										: (caster.damage + effect.value2 * playerSpell.damageFactor) * (1f + m_DamageBonus) * atkPow);
		
		min += gemDamage;
		max += gemDamage;
		
		float crcProb = caster.critical + m_CriticalBonus;
		float crcDmg = caster.criticalDamage;
		
		if(effect.unit == SpellEffect.Unit.Turn)
		{
			// Over-time damage stores the bounds and the current crit bonus. The caster's base
			// crit chance and crit multiplier are read again at each tick. value3 is the turn
			// count.
			TakeTurnEffect(new TurnEffect(TurnEffect.Type.DAMAGE, (int)effect.value3, false, caster, playerSpell,
			                              "damageMin", min, "damageMax", max, "real", real, "criticalBonus", m_CriticalBonus));
		}
		else
		{
			ApplyDamage (min, max, real, crcProb, crcDmg, playerSpell);
		}
	}
	
	private void ArmorEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		// armor effect
		if(effect.unit == SpellEffect.Unit.Value)
		{
			armor += effect.value1;
		}
		if(effect.unit == SpellEffect.Unit.Percent)
		{
			// A percent value multiplies base armor only; armorBonus is left alone.
			armor *= (1f + effect.value1);
		}
		if(effect.unit == SpellEffect.Unit.Turn)
		{
			// Armor is added only when no armor effect of this spell was active; a recast replaces the
			// old effect and resets its turns without stacking armorBonus again.
			if(TakeTurnEffect(new TurnEffect(TurnEffect.Type.ARMOR, (int)effect.value3, true, taker, playerSpell,
			                                 "amount", effect.value1)))
			{
				// only when a new one has been added
				armorBonus += effect.value1;
			}
		}
	}
	
	private void ArmorOpponentEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		// armor effect
		if(effect.unit == SpellEffect.Unit.Value)
		{
			taker.armor += effect.value1;
		}
		if(effect.unit == SpellEffect.Unit.Percent)
		{
			taker.armor *= (1f + effect.value1);
		}
		if(effect.unit == SpellEffect.Unit.Turn)
		{
			// As with Armor, the amount is added only for a new effect: a recast refreshes its turns,
			// and expiry removes the one amount.
			if(taker.TakeTurnEffect(new TurnEffect(TurnEffect.Type.ARMOR, (int)effect.value3, true, taker, playerSpell,
			                                 "amount", effect.value1)))
			{
				taker.armorBonus += effect.value1;
			}
		}
	}
	
	private void CriticalEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		m_CriticalBonus += effect.value1;
	}
	
	private void FrostEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		// On success the creature skips one turn and a one-turn FROST effect is queued. When it
		// expires at a later TurnStart, frostState is cleared.
		if (Utility.ProbabilityTest (effect.value1))
		{
			// pass one turn
			passTurns++;

			// frost the player
			frostState = true;

			TakeTurnEffect(new TurnEffect(TurnEffect.Type.FROST, 1, false, taker, playerSpell));

			GameEventMgr.Fire(new GameEvent(GameEventType.EFFECT_FROST_START, "player", type == CreatureType.PLAYER));

			Logger.Log(type.ToString() + " has been frosted.");
		}
	}
	
	private void StunEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		if (Utility.ProbabilityTest (effect.value1))
		{
			// pass one turn
			passTurns++;

			// stun
			stunState = true;

			TakeTurnEffect(new TurnEffect(TurnEffect.Type.STUN, 1, false, taker, playerSpell));

			GameEventMgr.Fire(new GameEvent(GameEventType.EFFECT_STUN_START, "player", type == CreatureType.PLAYER));

			Logger.Log(type.ToString() + " has been stuned.");
		}
	}

	private void HealthEffect(Creature caster, Creature taker, PlayerSpell playerSpell, SpellEffect effect)
	{
		int amount = 0;
		if(effect.unit == SpellEffect.Unit.Value)
		{
			// Healing is floored and scaled by this creature's per-cast damage bonus. A unit other
			// than Value or Percent heals 0, but the HUD event still fires.
			amount = Mathf.FloorToInt(effect.value1 * (1f + m_DamageBonus));
		}
		if(effect.unit == SpellEffect.Unit.Percent)
		{
			amount = Mathf.FloorToInt(taker.healthTotal * effect.value1 * (1f + m_DamageBonus));
		}
		
		taker.health += amount;

		GameEventMgr.Fire(new GameEvent(GameEventType.HUD_HEALTH, "player", type == CreatureType.PLAYER, "amount", amount));

		Logger.Log(type.ToString() + " got health " + amount);
	}

	private void ApplyTurnEffects()
	{
		foreach(TurnEffect effect in m_TurnEffects)
		{
			if(effect.type == TurnEffect.Type.DAMAGE)
			{
				// Damage is applied before the expiry check, so an effect whose counter has
				// reached 0 still deals one last tick. Added with 2 turns after a TurnStart, it
				// ticks at each of the next two TurnStarts and is then removed.
				if(effect.apply == false || effect.oneShot == false)
				{
					// calculate with current attribute, magic bonus added
					ApplyDamage((float)effect.data["damageMin"], (float)effect.data["damageMax"], (bool)effect.data["real"],
					            effect.caster.critical + (float)effect.data["criticalBonus"], effect.caster.criticalDamage, effect.playerSpell);

					effect.apply = true;
				}
			}
			if(effect.turn <= 0)
			{
				if(effect.type == TurnEffect.Type.ARMOR)
				{
					// Takes back the amount the Armor handler added when the effect was new, which
					// keeps armorBonus balanced.
					armorBonus -= (float)effect.data["amount"];
				}

				if(effect.type == TurnEffect.Type.FROST)
				{
					Logger.Log(type.ToString() + " recover from frost.");
					frostState = false;

					GameEventMgr.Fire(new GameEvent(GameEventType.EFFECT_FROST_END, "player", type == CreatureType.PLAYER));
				}

				if(effect.type == TurnEffect.Type.STUN)
				{
					Logger.Log(type.ToString() + " recover from stun.");
					stunState = false;
					
					GameEventMgr.Fire(new GameEvent(GameEventType.EFFECT_STUN_END, "player", type == CreatureType.PLAYER));
				}
			}
		}
		
		// Expired effects are removed after the loop, because removing from a List during its
		// foreach would throw.
		m_TurnEffects.RemoveAll(e => { return e.turn <= 0; });
	}

	private void DecreaseTurns()
	{
		foreach(TurnEffect effect in m_TurnEffects)
		{
			effect.turn--;
		}
	}

	////////////////////////////////////
	////////////////////////////////////	
	// overridable
	public virtual float DamageReduce(float dmg, PlayerSpell playerSpell, bool real)
	{
		// Gem armor matches the spell's element. A real-damage spell halves the total armor.
		// Example: raw 50 against armor 24 gives (50−24)/1.3 = 20. Real damage lowers the armor to
		// 12 and gives ≈29.2. Raw 20 against armor 24 gives only 5% of raw, which is 1.
		float ar = armorTotal + CalculateGemArmor(playerSpell);
		if(real)
		{
			// real damage skill ignore half armor
			ar /= 2f;
		}
		if(dmg > ar)
		{
			return (dmg - ar) / 1.3f;
		}
		else
		{
			return dmg * 0.05f;
		}
	}

	public virtual void ApplyDamage(float damageMin, float damageMax, bool real, float crc, float crcDamage, PlayerSpell playerSpell)
	{
		// The float overload of Random.Range picks a value between min and max. The reduced value
		// is rounded up to at least 1, and a crit multiplies it and rounds up again: 29.2 becomes
		// 30, and a crit at 1.5 makes it 45. The health setter then clamps the result at 0.
		float damageRandom = UnityEngine.Random.Range(damageMin, damageMax);
		// damage >= 1
		int dmg = Mathf.CeilToInt(DamageReduce(damageRandom, playerSpell, real));
		if(dmg < 1)
		{
			dmg = 1;
		}
		
		// whether critital damage
		bool criticalHit = Utility.ProbabilityTest (crc);
		
		if(criticalHit)
		{
			dmg = Mathf.CeilToInt(dmg * crcDamage);
		}
		
		health -= dmg;
		GameEventMgr.Fire(GameEventType.HUD_DAMAGE, "amount", dmg, "critical", criticalHit, "player", type == CreatureType.PLAYER);

		Logger.Log(string.Format("{0} take damage:{1}({2}-{3}:{4}) critical:{5} crcDmg:{6} real:{7} dmgReduce:{8}", 
		                         type.ToString(), dmg, damageMin, damageMax, damageRandom, criticalHit, crcDamage, real, damageRandom - dmg));
	}
	
	private float CalculateGemArmor(PlayerSpell playerSpell)
	{
		// own attribute
		float gemArmor = 0;
		if(playerSpell.spell.element == Spell.Element.Fire)
		{
			gemArmor = fireArmor;
		}
		else if(playerSpell.spell.element == Spell.Element.Ice)
		{
			gemArmor = iceArmor;
		}
		else if(playerSpell.spell.element == Spell.Element.Thunder)
		{
			gemArmor = thunderArmor;
		}
		
		return gemArmor;
	}
}
