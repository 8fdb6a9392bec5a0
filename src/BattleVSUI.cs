/*
 * Shows a PVP comparison panel before a duel. Start fills side-by-side stat labels for the local
 * player and the enemy, then locks input. The first challenge tap schedules DoChallenge after 0.8
 * s. DoChallenge spends stamina, saves, hands the enemy to BattleManager and starts a PVP battle
 * that returns to returnScene. Closing unlocks input and plays the Move_Out tween.
 */
using UnityEngine;

public class BattleVSUI : ModelUI
{
	public FriendsPortrait avatarPortrait;
	public TextMesh avatarName;
	public SpriteText avatarLevel;
	public SpriteText avatarRank;
	public SpriteText avatarWinning;
	public SpriteText avatarWizardPoint;
	public SpriteText avatarHp;
	public SpriteText avatarDmg;
	public SpriteText avatarArmor;
	public SpriteText avatarCritical;
	public SpriteText avatarFireDmg;
	public SpriteText avatarIceDmg;
	public SpriteText avatarThunderDmg;
	public SpriteText avatarFireArmor;
	public SpriteText avatarIceArmor;
	public SpriteText avatarThunderArmor;
	public FriendsPortrait enemyPortrait;
	public TextMesh enemyName;
	public SpriteText enemyLevel;
	public SpriteText enemyRank;
	public SpriteText enemyWinning;
	public SpriteText enemyWizardPoint;
	public SpriteText enemyHp;
	public SpriteText enemyDmg;
	public SpriteText enemyArmor;
	public SpriteText enemyCritical;
	public SpriteText enemyFireDmg;
	public SpriteText enemyIceDmg;
	public SpriteText enemyThunderDmg;
	public SpriteText enemyFireArmor;
	public SpriteText enemyIceArmor;
	public SpriteText enemyThunderArmor;
	public UIButton challengeButton;
	public UIButton closeButton;
	
	/// <summary>
	/// Must be assigned before Start runs, because Start reads it without a null check.
	/// </summary>
	public Player enemy { get; set; }
	/// <summary>
	/// Passed to BattleStart as the scene to go back to after the battle.
	/// </summary>
	public string returnScene { get; set; }

	private PlayerManager m_PlayerMgr;
	/// <summary>
	/// Makes repeated challenge taps schedule only one DoChallenge.
	/// </summary>
	private bool m_BattleStart = false;
	
	void Start ()
	{
		m_PlayerMgr = GO.Get<PlayerManager>();
		challengeButton.SetValueChangedDelegate(OnTapChallenge);
		closeButton.SetValueChangedDelegate(OnTapClose);
		
		// Input stays locked until the close button unlocks it.
		LockInput();
		
		avatarName.text = m_PlayerMgr.localPlayer.nickName;
		avatarLevel.Text = m_PlayerMgr.localPlayer.level.ToString();
		avatarRank.Text = m_PlayerMgr.localPlayer.wpRank + "th";
		// The win rate is a floored percentage. Zero battles shows 0% without dividing. The float
		// cast keeps the fraction: 7 wins of 9 gives 77.7, shown as 77%.
		avatarWinning.Text = m_PlayerMgr.localPlayer.totalBattleCount == 0 ? "0%" : (Mathf.FloorToInt((float)m_PlayerMgr.localPlayer.victoryBattleCount / m_PlayerMgr.localPlayer.totalBattleCount * 100)).ToString() + "%";
		avatarWizardPoint.Text = m_PlayerMgr.localPlayer.wizardPoint.ToString();
		avatarHp.Text = System.Convert.ToString(Mathf.FloorToInt(m_PlayerMgr.localPlayer.healthTotal));
		avatarDmg.Text = System.Convert.ToString(Mathf.FloorToInt(m_PlayerMgr.localPlayer.damage));
		avatarArmor.Text = System.Convert.ToString(Mathf.FloorToInt(m_PlayerMgr.localPlayer.armorTotal));
		// Critical is stored as a fraction: 0.125 becomes 12.5, floored to 12%.
		avatarCritical.Text = System.Convert.ToString(Mathf.FloorToInt(100f * m_PlayerMgr.localPlayer.critical)) + "%";
		avatarFireDmg.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.fireDamage).ToString();
		avatarIceDmg.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.iceDamage).ToString();
		avatarThunderDmg.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.thunderDamage).ToString();
		avatarFireArmor.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.fireArmor).ToString();
		avatarIceArmor.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.iceArmor).ToString();
		avatarThunderArmor.Text = Mathf.FloorToInt(m_PlayerMgr.localPlayer.thunderArmor).ToString();
		avatarPortrait.Build(m_PlayerMgr.localPlayer);
		
		enemyPortrait.Build(enemy);
		enemyWizardPoint.Text = enemy.wizardPoint.ToString();
		enemyHp.Text = System.Convert.ToString(Mathf.FloorToInt(enemy.healthTotal));
		enemyDmg.Text = System.Convert.ToString(Mathf.FloorToInt(enemy.damage));
		enemyArmor.Text = System.Convert.ToString(Mathf.FloorToInt(enemy.armorTotal));
		enemyCritical.Text = System.Convert.ToString(Mathf.FloorToInt(100f * enemy.critical)) + "%";
		enemyFireDmg.Text = Mathf.FloorToInt(enemy.fireDamage).ToString();
		enemyIceDmg.Text = Mathf.FloorToInt(enemy.iceDamage).ToString();
		enemyThunderDmg.Text = Mathf.FloorToInt(enemy.thunderDamage).ToString();
		enemyFireArmor.Text = Mathf.FloorToInt(enemy.fireArmor).ToString();
		enemyIceArmor.Text = Mathf.FloorToInt(enemy.iceArmor).ToString();
		enemyThunderArmor.Text = Mathf.FloorToInt(enemy.thunderArmor).ToString();
		enemyName.text = enemy.nickName;
		enemyLevel.Text = enemy.level.ToString();
		enemyRank.Text = enemy.wpRank + "th";
		enemyWinning.Text = enemy.totalBattleCount == 0 ? "0%" : (Mathf.FloorToInt((float)enemy.victoryBattleCount / enemy.totalBattleCount * 100)).ToString() + "%";
	}
	
	public void OnTapChallenge(IUIObject uo)
	{
		if (!m_BattleStart)
		{
			m_BattleStart = true;
			// DoChallenge is invoked by name after 0.8 s; renaming it breaks the challenge.
			Invoke("DoChallenge", 0.8f);
		}
	}
	
	public void DoChallenge()
	{
		// Stamina is deducted and saved before the battle starts, so it is spent even if the
		// battle is abandoned.
		m_PlayerMgr.ChangeStamina(-PlayerDefault.kStaminaConsumePerPVPBattle);
		m_PlayerMgr.SavePlayerData();
		GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
		
		BattlePVPManager.battlingPlayerMc = enemy.magicCode;
		// The enemy and its pet are unparented, becoming root objects, before Persist is called.
		enemy.transform.parent = null;
		if (enemy.pet) enemy.pet.transform.parent = null;
		enemy.Persist();
		// Adds 0.03 to the enemy object's resist each time a challenge runs on it.
		enemy.resist += 0.03f;
		BattleManager.enemy = enemy;
		// The local player's attributes are reinitialized just before the battle begins.
		m_PlayerMgr.localPlayer.InitializeAttributes();
		BattleManager.BattleStart(BattleType.PVP, returnScene);
	}
	
	void OnTapClose(IUIObject uo)
	{
		UnlockInput();
		// Close does not destroy the panel here; it only plays the Move_Out tween.
		Utility.FireTweenEvent(gameObject, "Move_Out");
	}
}
