/*
 * Models the local wizard as a Creature that also carries account identity, currencies, inventory
 * and battle consumables, and derives its combat stats from them. Awake creates the item and gem
 * lists. specialItemCounts and battleBoostItems are not created here and must be assigned before
 * their methods run. InitializeAttributes rebuilds stats from the level template, passive spells,
 * worn items, their gems and the pet. InitBoostAtrributes then scales some of those results by
 * held boost items, so it must come after. The pet's lifetime follows the player through Persist,
 * Destory and TakePet, and the renderer is built from whichever items are currently worn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WWData;

[AddComponentMenu("Wizard World/Player")]
public class Player : Creature
{
    public string userId;
    public string magicCode;
    public string nickName;

    private int m_Energy = 0;
    private int m_Stamina = 0;
    private int m_HuntChance = 0;

    /// <summary>
    /// Per-element damage bonus in the order Fire, Ice, Thunder, Special, as refilled by
    /// InitBoostAtrributes; it starts as four zeros so indexes 0 to 3 are valid before the first
    /// refill.
    /// </summary>
    public List<float> elementDmgBonus = new List<float>(new float[4]);

    /// <summary>
    /// Currencies sit in SafeInteger wrappers and within this class are reached only through the
    /// gold, crystal and wizardPoint properties below.
    /// </summary>
    private SafeInteger m_WizardPoint = new SafeInteger();
    private SafeInteger m_Gold = new SafeInteger();
    private SafeInteger m_Crystal = new SafeInteger();

    public int exp { get; set; }
    public PlayerGender gender { get; set; }
    public float expBonus { get; set; }
    public List<int> specialItemCounts { get; set; }
    public List<IntValuePair> battleBoostItems { get; set; }
    public List<PlayerGem> gems { get; set; }
    public List<PlayerItem> items { get; set; }

    public int gold
    {
        get { return m_Gold.Get(); }
        // The setter clamps to 0..99999999, so setting -5 stores 0 and 100000000 stores 99999999;
        // crystal and wizardPoint use the same range.
        set { m_Gold.Set(Mathf.Clamp(value, 0, 99999999)); }
    }

    public int crystal
    {
        get { return m_Crystal.Get(); }
        set { m_Crystal.Set(Mathf.Clamp(value, 0, 99999999)); }
    }

    public int wizardPoint
    {
        get { return m_WizardPoint.Get(); }
        set { m_WizardPoint.Set(Mathf.Clamp(value, 0, 99999999)); }
    }

    public bool showHat { get; set; }

    public int victoryBattleCount { get; set; }

    public int totalBattleCount { get; set; }

    public int wpRank { get; set; }

    public int energy
    {
        get { return m_Energy; }
    }

    /// <summary>
    /// No clamping here, unlike huntChance; any int is stored as given.
    /// </summary>
    public void SetEnergy(int value)
    {
        m_Energy = value;
    }

    public int stamina
    {
        get { return m_Stamina; }
    }

    public void SetStamina(int value)
    {
        m_Stamina = value;
    }

    public int huntChance
    {
        get { return m_HuntChance; }
        // Clamped to 0..kMaxHuntChance, so assigning 120 stores 99 and assigning -1 stores 0.
        set { m_HuntChance = Mathf.Clamp(value, 0, PlayerDefault.kMaxHuntChance); }
    }

    public PlayerRenderer playerRenderer
    {
        // Looked up with GetComponent on every access; the result is null if the GameObject has no
        // PlayerRenderer.
        get { return GetComponent<PlayerRenderer>(); }
    }

    public Item currentWand
    {
        get
        {
            // Only a worn item in the Wand slot counts; when several match, the first in items
            // order wins, and null means no wand is worn.
            List<PlayerItem> wands = items.FindAll(i => i.rawItem.slot == Item.Slot.Wand && i.weared);
            if (wands.Count > 0)
            {
                return wands[0].rawItem;
            }
            return null;
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Created here so item and gem methods can run right after Awake; any lists assigned
        // before Awake are replaced.
        items = new List<PlayerItem>();
        gems = new List<PlayerGem>();
    }

    private Animation m_Animation;

    public override void Start()
    {
        base.Start ();

        m_Animation = GetComponentInChildren<Animation>();
        // The child animation plays only when the low-resolution asset mode is off.
        if (m_Animation != null && AdaptableAsset.useLowRes == false)
        {
            m_Animation.Play();
        }
    }

    public override void InitializeAttributes()
    {
        // healthTotal, critical, criticalDamage, resist and expBonus are reset below, but damage,
        // armor and the element damage and armor fields are only added to, so their starting
        // values come from base.InitializeAttributes.
        base.InitializeAttributes();

        PlayerTemplate tmpl = GO.Get<PlayerTemplate>();

        PlayerInfo info = tmpl.GetPlayerInfo(level);
        healthTotal = info.health;
        critical = PlayerDefault.kBaseCritial;
        criticalDamage = PlayerDefault.kBaseCritialDamage;
        resist = 0f;
        expBonus = 0f;

        // Passive spell attributes
        foreach (PlayerSpell ps in passiveSpells)
        {
            // Each passive spell contributes the effects of its current level; only Damage, Armor
            // and Critical effects are applied, each using value1.
            SpellLevel sl = ps.spell.levels[ps.level];
            foreach (SpellEffect effect in sl.effects)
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

        // items attributes
        foreach (PlayerItem item in items)
        {
            // Only worn items count; both their own effects and the gems socketed in their slots
            // are applied, while owned but unworn items are ignored.
            if (item.weared)
            {
                foreach (ItemEffect itemEffect in item.rawItem.effects)
                {
                    if (itemEffect.type == ItemEffect.Type.Health)
                    {
                        healthTotal += itemEffect.amount;
                    }

                    if (itemEffect.type == ItemEffect.Type.Damage)
                    {
                        damage += itemEffect.amount;
                    }

                    if (itemEffect.type == ItemEffect.Type.Armor)
                    {
                        armor += itemEffect.amount;
                    }

                    if (itemEffect.type == ItemEffect.Type.Critical)
                    {
                        critical += itemEffect.amount;
                    }

                    if (itemEffect.type == ItemEffect.Type.Exp)
                    {
                        expBonus += itemEffect.amount;
                    }
                }

                foreach (PlayerItem.Slot slot in item.slots)
                {
                    // Empty sockets have a null gem and are skipped; each gem carries a single
                    // effect, added to the stat its type names.
                    if (slot.gem != null)
                    {
                        if (slot.gem.effect.type == GemEffect.Type.Health)
                        {
                            healthTotal += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.Critical)
                        {
                            critical += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.FireDamage)
                        {
                            fireDamage += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.IceDamage)
                        {
                            iceDamage += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.ThunderDamage)
                        {
                            thunderDamage += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.FireArmor)
                        {
                            fireArmor += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.IceArmor)
                        {
                            iceArmor += slot.gem.effect.value;
                        }

                        if (slot.gem.effect.type == GemEffect.Type.ThunderArmor)
                        {
                            thunderArmor += slot.gem.effect.value;
                        }
                    }
                }
            }
        }

        // The pet's experience bonus is added with no null check, so a pet must be assigned before
        // this runs.
        expBonus += pet.monster.expBonus;

        // Called last, once healthTotal has its final value for this pass.
        FreshHealth();
    }

    public override void InitBoostAtrributes()
    {
        // This multiplies values left by InitializeAttributes, so calling it twice without
        // re-initializing compounds the boost: armor 50 becomes 60, then 72.
        if (HasBattleBoostItem(SpecialItem.Type.ArmorEnhance))
        {
            armor *= 1f + PlayerDefault.kArmorItemBoost;
        }

        if (HasBattleBoostItem(SpecialItem.Type.HealthEnhance))
        {
            healthTotal *= 1f + PlayerDefault.kHealthItemBoost;
        }

        // The exp boost is additive rather than a multiplier: with kExpItemBoost at 1, an expBonus
        // of 0.1 becomes 1.1.
        if (HasBattleBoostItem(SpecialItem.Type.ExpEnhance))
        {
            expBonus += PlayerDefault.kExpItemBoost;
        }

        // Cleared and refilled in enum order so that indexes 0 to 3 keep matching Fire, Ice,
        // Thunder and Special.
        elementDmgBonus.Clear();
        elementDmgBonus.Add(PetMgr.GetPetBonus(Spell.Element.Fire));
        elementDmgBonus.Add(PetMgr.GetPetBonus(Spell.Element.Ice));
        elementDmgBonus.Add(PetMgr.GetPetBonus(Spell.Element.Thunder));
        elementDmgBonus.Add(PetMgr.GetPetBonus(Spell.Element.Special));

        // Called again because the health boost above may have just raised healthTotal.
        FreshHealth ();
    }

    public override void Persist()
    {
        base.Persist();

        // The pet has its own GameObject, so it needs its own DontDestroyOnLoad to survive a scene
        // load together with the player.
        if (pet != null)
        {
            GameObject.DontDestroyOnLoad(pet.gameObject);
        }
    }

    public override void Destory()
    {
        base.Destory();

        // The pet's GameObject is destroyed along with the player so it is not left behind in the
        // scene.
        if (pet != null)
        {
            GameObject.Destroy(pet.gameObject);
        }
    }

    public override bool DoesResistByPet()
    {
        if (pet != null)
        {
            // Without a pet the result is false; otherwise it is one probability roll against the
            // pet's resist value.
            if (Utility.ProbabilityTest(pet.monster.resist))
            {
                return true;
            }
        }
        return false;
    }

    public override void SetVisible(bool visible)
    {
        Utility.SetVisibleRecursively(this.gameObject, visible);
        
        // Uses Unity's object bool conversion, so a destroyed pet is skipped as well as a null
        // one.
        if (pet)
        {
            pet.SetVisible(visible);
        }
    }

    public void TakePet(MonsterBehaviour p)
    {
        // The previous pet's GameObject is destroyed before the reference is replaced; passing
        // null just removes the current pet.
        if (pet)
        {
            GameObject.Destroy(pet.gameObject);
        }
        pet = p;
    }

    public void AddItem(PlayerItem item)
    {
        // Null items and already-owned ids are ignored, so adding through here keeps at most one
        // entry per rawItem.id.
        if (item == null || HasItem(item.rawItem.id))
        {
            return;
        }
        items.Add(item);
    }

    public void EquipItem(int id)
    {
        // Only an owned, not yet worn item is equipped; the item worn in the same slot is taken
        // off first, keeping one worn item per slot.
        if (HasItem(id) && !HasEquipItem(id))
        {
            PlayerItem item = GetItem(id);
            PlayerItem oldItem = GetEquippedItem(item.rawItem.slot);
            if (oldItem != null)
            {
                oldItem.weared = false;
            }
            item.weared = true;
        }
    }

    public PlayerItem GetItem(int id)
    {
        return items.Find(i => i.rawItem.id == id);
    }

    public PlayerItem GetEquippedItem(Item.Slot slot)
    {
        return items.Find(i => i.rawItem.slot == slot && i.weared);
    }

    public PlayerItem GetEquippedItem(int id)
    {
        return items.Find(i => i.rawItem.id == id && i.weared);
    }

    public bool HasItem(int id)
    {
        return items.Find(i => i.rawItem.id == id) != null;
    }

    public bool HasEquipItem(int id)
    {
        return items.Find(i => i.rawItem.id == id && i.weared) != null;
    }

    public void RemoveAllItem()
    {
        items.Clear();
    }

    private void SortGems()
    {
        // Orders by level descending, then by color descending within a level: level 3 comes
        // before level 2, and among level 2 gems the higher color value comes first.
        gems.Sort((g1, g2) =>
        {
            if (g1.rawGem.level != g2.rawGem.level)
            {
                return g2.rawGem.level.CompareTo(g1.rawGem.level);
            }
            else
            {
                return g2.rawGem.color.CompareTo(g1.rawGem.color);
            }
        });
    }

    public void AddGem(Gem gem)
    {
        AddMultiGem(gem, 1);
    }

    public void AddMultiGem(Gem gem, int count)
    {
        // Null gems and counts of zero or less are ignored.
        if (gem != null && count > 0)
        {
            PlayerGem existed = GetGem(gem.id);
            // Stacks onto the existing entry with the same id, so gems keeps one entry per gem id.
            if (existed != null)
            {
                existed.count += count;
            }
            else
            {
                PlayerGem pg = new PlayerGem();
                pg.rawGem = gem;
                pg.count = count;
                gems.Add(pg);
            }

            // The list is re-sorted after every add, including a merge into an existing stack.
            SortGems();
        }
    }

    public PlayerGem GetGem(int id)
    {
        return gems.Find(g => g.rawGem.id == id);
    }

    public int RemoveGem(int id)
    {
        return RemoveMultiGem(id, 1);
    }

    public int RemoveMultiGem(int id, int count)
    {
        PlayerGem pg = GetGem(id);
        if (pg != null)
        {
            // count is not checked against what is held: removing 5 from 3 gives -2, which is
            // clamped to 0, and the entry is dropped.
            pg.count -= count;
            if (pg.count <= 0)
            {
                pg.count = 0;
                gems.Remove(pg);
                SortGems();
            }
            // Returns the remaining count, which is 0 when the entry was removed; an unknown id
            // also returns 0, so 0 alone does not tell the two cases apart.
            return pg.count;
        }
        return 0;
    }

    public void AddSpecialItem(SpecialItem.Type type, int count = 1)
    {
        // Indexed by the enum's integer value, so specialItemCounts needs an entry for every type;
        // no bound is enforced here.
        specialItemCounts[(int)type] += count;
    }

    public int GetSpecialItemCount(SpecialItem.Type type)
    {
        return specialItemCounts[(int) type];
    }

    public bool UseSpecialItem(SpecialItem.Type type, int count = 1)
    {
        // All-or-nothing: with 2 held, using 3 returns false and leaves the count at 2.
        if (GetSpecialItemCount(type) >= count)
        {
            specialItemCounts[(int)type] -= count;
            return true;
        }
        return false;
    }

    public bool HasBattleBoostItem(SpecialItem.Type type)
    {
        // Only the first entry for a type is read, which matches AddBattleBoostItem keeping a
        // single entry per type.
        List<IntValuePair> boosts = battleBoostItems.FindAll(i => i.first == (int)type);
        return boosts.Count > 0 && boosts[0].second > 0;
    }

    public void AddBattleBoostItem(SpecialItem.Type type, int count = 1)
    {
        List<IntValuePair> boosts = battleBoostItems.FindAll(i => i.first == (int)type);
        if (boosts.Count > 0)
        {
            // An existing entry is incremented; a new entry is appended only when the type has
            // none yet.
            boosts[0].second += count;
        }
        else
        {
            battleBoostItems.Add(
                new IntValuePair() { first=(int)type, second=count }
            );
        }
    }

    public void UseBattleBoostItem(SpecialItem.Type type)
    {
        List<IntValuePair> boosts = battleBoostItems.FindAll(i => i.first == (int)type);
        // The count never drops below zero, and an entry at zero stays in the list.
        if (boosts.Count > 0 && boosts[0].second > 0)
        {
            boosts[0].second--;
        }
    }

    public void ConsumeBattleBoostItemOnce()
    {
        // Takes one use from each of the four battle boost types, skipping any type already at
        // zero.
        UseBattleBoostItem(SpecialItem.Type.MagicEnhance);
        UseBattleBoostItem(SpecialItem.Type.ArmorEnhance);
        UseBattleBoostItem(SpecialItem.Type.HealthEnhance);
        UseBattleBoostItem(SpecialItem.Type.ExpEnhance);
    }

    public bool HasEnoughMoney(Item.Currency cur, int amount)
    {
        // Only crystal and gold are checked; any other currency reports false, which makes
        // PayMoney fail too.
        if (cur == Item.Currency.CRYSTAL)
        {
            return crystal >= amount;
        }
        else if (cur == Item.Currency.GOLD)
        {
            return gold >= amount;
        }
        return false;
    }

    public bool PayMoney(Item.Currency cur, int amount)
    {
        // Nothing is deducted unless the balance covers the amount, so a successful payment never
        // relies on the setter's clamp at zero.
        if (HasEnoughMoney(cur, amount))
        {
            if (cur == Item.Currency.CRYSTAL)
            {
                crystal -= amount;
            }
            if (cur == Item.Currency.GOLD)
            {
                gold -= amount;
            }
            return true;
        }
        return false;
    }

    public void CreateRenderer()
    {
        // Build and Rebuild both receive only the worn items' raw Item data; CreateRenderer uses
        // Build and RefreshRenderer uses Rebuild.
        playerRenderer.player = this;
        List<PlayerItem> wearedItems = items.FindAll(i => i.weared);
        playerRenderer.Build(wearedItems.ConvertAll<Item>(i => i.rawItem));
    }

    public void RefreshRenderer()
    {
        playerRenderer.player = this;
        List<PlayerItem> wearedItems = items.FindAll(i => i.weared);
        playerRenderer.Rebuild(wearedItems.ConvertAll<Item>(i => i.rawItem));
    }

    public void PrintBasicInfo()
    {
        // Logs the creature type, nickname and magic code, then each battle boost as type:count.
        Logger.Log(type.ToString() + ":" + nickName + "(" + magicCode + ")");

        string battleBoost = string.Empty;
        foreach(IntValuePair boost in battleBoostItems)
        {
            SpecialItem.Type boostType = (SpecialItem.Type)boost.first;
            battleBoost += boostType.ToString() + ":" + boost.second + "  ";
        }

        Logger.Log("Battle boost:" + battleBoost);
    }

    public void PrintAttributes()
    {
        string spells = string.Empty;
        string passive = string.Empty;
        // Active and passive spells are each joined as id:level with a trailing comma.
        foreach(PlayerSpell ps in this.spells)
        {
            spells += ps.spell.id;
            spells += ":";
            spells += ps.level;
            spells += ",";
        }

        foreach (PlayerSpell ps in this.passiveSpells)
        {
            passive += ps.spell.id;
            passive += ":";
            passive += ps.level;
            passive += ",";
        }

        Logger.Log(type.ToString() 
            + " level:" + level 
            + " spells:" + spells
            + " passive:" + passive
            + " hp:" + healthTotal
            + " dmg:" + damage
            + " armor" + armorTotal 
            + " fireDmg:" + fireDamage
            + " iceDmg:" + iceDamage
            + " thunderDmg:" + thunderDamage
            + " fireArmor:" + fireArmor
            + " iceArmor:" + iceArmor
            + " thunderArmor:" + thunderArmor);
    }

    public void PrintEquippedItems()
    {
        string str = "Equipped Items:";
        foreach (PlayerItem pi in this.items)
        {
            // Only worn items are listed, each followed by its socketed gem ids in parentheses.
            if (pi.weared)
            {
                str += pi.rawItem.id;
                string gems = "(";
                foreach (PlayerItem.Slot gs in pi.slots)
                {
                    if (gs.gem != null)
                    {
                        gems += gs.gem.id;
                        gems += ",";
                    }
                }
                str += gems + "),";
            }
        }
        Logger.Log(nickName + " " + str);
    }

    public void PrintOwnedItems()
    {
        // Lists every owned item id, whether worn or not.
        string str = "Owned Items:";
        foreach (PlayerItem pi in this.items)
        {
            str += pi.rawItem.id;
            str += ",";
        }
        Logger.Log(nickName + " " + str);
    }
}
