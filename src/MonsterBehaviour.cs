using UnityEngine;

// A monster in a spot battle, or a player's pet.
[AddComponentMenu("Wizard World/Monster")]
public class MonsterBehaviour : Creature
{
	// each boost (evolution) level raises health, damage and armor by this part
	public static readonly float kBoostFactor = 0.1f;

	public Monster monster { get; private set; }

	public int id
	{
		get { return monster.id; }
	}

	public int boostLevel { get; set; }

	public bool isPet { get; set; }

	public void Create(Monster m, int lv)
	{
		monster = m;
		gameObject.name = m.name;
		SetLevel(lv);

		if (m.spells != null && m.spells.Count > 0)
		{
			AddSpells(m.spells);
		}

		InitializeAttributes();
	}

	public void SetLevel(int lv)
	{
		level = lv;
	}

	// Figures from the monster's level-1 values, its growth per level and the boost level;
	// passive spells add on top as they do for players. Full health afterwards.
	public override void InitializeAttributes()
	{
		base.InitializeAttributes();

		float boost = 1f + kBoostFactor * boostLevel;
		int grow = Mathf.Max(level - 1, 0);

		healthTotal = Mathf.Floor((monster.health + monster.healthPerLevel * grow) * boost);
		damage = (monster.damage + monster.damagePerLevel * grow) * boost;
		armor = (monster.armor + monster.armorPerLevel * grow) * boost;
		critical = monster.critical;
		criticalDamage = PlayerDefault.kBaseCritialDamage;
		resist = monster.resist;

		foreach (PlayerSpell ps in passiveSpells)
		{
			foreach (SpellEffect effect in ps.spell.levels[ps.level].effects)
			{
				if (effect.type == SpellEffect.Type.Damage)
				{
					damage += effect.value1;
				}
				if (effect.type == SpellEffect.Type.Armor)
				{
					armor += effect.value1;
				}
				if (effect.type == SpellEffect.Type.Critical)
				{
					critical += effect.value1;
				}
			}
		}

		FreshHealth();
	}

	public override void SetVisible(bool visible)
	{
		Utility.SetVisibleRecursively(gameObject, visible);
	}

	public void PlayIdleAnim()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
	}
}
