/*
 * Static, read-only tuning values for battle, rewards, pets and the economy, grouped by topic.
 * Within Player, InitializeAttributes reads the base critical values, the huntChance setter clamps
 * to kMaxHuntChance, and InitBoostAtrributes reads the armor, health and exp item boosts.
 */
using UnityEngine;

public class PlayerDefault
{
    public static readonly int[] kInitialSpellList = {
        100, 0, 200, 0, 300, 0
    };

    public static readonly float kUpdateToServerInterval = 3600; // 1 hours
    public static readonly float kShowChartBoostInterval = 600; // 10 mins

    public static readonly int kLastArea = 7;

    /// <summary>
    /// InitializeAttributes resets critical to kBaseCritial and criticalDamage to
    /// kBaseCritialDamage before adding spell, item and gem bonuses on top.
    /// </summary>
    public static readonly float kBaseCritial = 0.05f;
    public static readonly float kBaseResist = 0.02f;
    public static readonly float kBaseCritialDamage = 2f;

    public static readonly float kDamageReduceParam1 = 50f;
    public static readonly float kDamageReduceParam2 = 200f;

    public static readonly float kDamageReduceMin = 0f;
    public static readonly float kDamageReduceMax = 0.85f;

    public static readonly float kDamageReinforceByElement = 0.25f;
    public static readonly float kCriticalReinforceByElement = 0.20f;
    public static readonly float kDamageRestrictionByElement = -0.30f;
    public static readonly float kResistRestrictionByElement = 0.25f;

    public static readonly float kPVPWinExpGainFactor = 1.5f;
    public static readonly float kPVPLoseExpGainFactor = 0.5f;
    public static readonly float kPVEWinExpGainFactor = 1.0f;
    public static readonly float kPVELoseExpGainFactor = 0.05f;

    public static readonly float kPVPWinGoldGainFactor = 1.0f;
    public static readonly float kPVPLoseGoldGainFactor = 0.15f;
    public static readonly float kPVEWinGoldGainFactor = 1.0f;
    public static readonly float kPVELoseGoldGainFactor = 0.05f;

    public static readonly int kStaminaConsumePerPVPBattle = 1;
    public static readonly int kHarvestCrystalCount = 1;

    public static readonly int kGoldConsumePerFeed = 10;
    public static readonly int kCrystalConsumePerSuperFeed = 2;

    /// <summary>
    /// Each Min/Max pair below is ordered low to high, and the high-wounded range starts at 25,
    /// where the low-wounded range ends.
    /// </summary>
    public static readonly int kAngryPowerFullAmount = 100;
    public static readonly float kFullAngryDamageBonus = 0.20f;
    public static readonly float kAngryProduceDamageThrold = 0.10f;
    public static readonly int kAngryProduceWhenLowWoundedMin = 15;
    public static readonly int kAngryProduceWhenLowWoundedMax = 25;
    public static readonly int kAngryProduceWhenHighWoundedMin = 25;
    public static readonly int kAngryProduceWhenHighWoundedMax = 35;
    public static readonly int kAngryProduceWhenNormalAttackMin = 5;
    public static readonly int kAngryProduceWhenNormalAttackMax = 10;
    public static readonly int kAngryProduceWhenCriticalAttackMin = 20;
    public static readonly int kAngryProduceWhenCriticalAttackMax = 50;

    public static readonly int kNextElementsCount = 3;

    public static readonly int kInitialPet = 7;

    public static readonly int kPlayerDefaultGold = 60;

    public static readonly int kRemoveAdsCrystal = 10;

    public static readonly int kCatchMonsterMinLevel = 10;
    public static readonly int kRefreshPVPPlayerStamina = 1;

    /// <summary>
    /// Upper clamp for Player.huntChance, whose setter stores values only in 0..99.
    /// </summary>
    public static readonly int kMaxHuntChance = 99;
    public static readonly int kHuntChanceClearNewSpot = 1;
    public static readonly int kHuntChanceDailyReward = 2;

    public static readonly float kPetSellGoldFactor1 = 20f;
    public static readonly float kPetSellGoldFactor2 = 1.4f;
    public static readonly float[] kPetSellGoldFactors = {
        1f, 1.5f, 2f, 3f, 4f
    };

    /// <summary>
    /// Fractions used by Player.InitBoostAtrributes: armor and healthTotal are multiplied by 1.2
    /// when their boost item is held, and kExpItemBoost is added to expBonus unchanged.
    /// </summary>
    public static readonly float kDamageItemBoost = 0.2f;
    public static readonly float kArmorItemBoost = 0.2f;
    public static readonly float kHealthItemBoost = 0.2f;
    public static readonly float kExpItemBoost = 1f;

    public static readonly int kVisitEnergyReward = 2;

    public static readonly int[] kDefaultItems = {9, 7, 1, 3, 4};

    public static readonly float gemSpawnInterval = 14400;
    public static readonly int kDaysOfYear = 365;
    public static readonly int kDaysOfMonth = 30;

    public static readonly int kUnlockQuickClearCrystal = 50;
}
