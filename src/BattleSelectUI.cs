/*
 * Runs the battle-spot screen. Awake loads a scenery model, and Start binds one button to each map
 * unit and shows the owned boost items. Tapping an item applies its effect at once and may clear
 * the spot. Tapping a monster opens an info popup whose callback starts the fight. Show re-enables
 * the view, greys out used units and runs the same clear check, which grants rewards, saves unlock
 * progress and quits the spot. Player info labels refresh through GUI_PLAYER_INFO_UPDATE events,
 * which are handled only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSelectUI : MonoBehaviour
{
	public Camera spotCamera;
	public Camera barCamera;
	public AudioSource bgm;
	public UIButton background;
	public UIButton quitSpotButton;
	public Transform modelPosition;
	public GameObject playerInfoBar;
	public GameObject treasureObject;
	public GameObject energyConsumeObject;
	public GameObject monsterInfoObject;
	public GameObject hpButtonObject;
	public SpriteText hpItemCountLabel;
	public SpriteText crystalCountLabel;
	public string[] modelObjectRes;
	public UIButton[] unitButtons;
	public UIButton[] bossButtons;
	public UIStateToggleBtn[] buffItems;
	
	/// <summary>
	/// Resolved in Awake; Start, Show and the callbacks all depend on it.
	/// </summary>
	private PlayerManager m_PlayerMgr;
	/// <summary>
	/// Filled once by InitButtonState in the order of MapManager.currentUnits, and read by
	/// UpdateButtonState on every Show.
	/// </summary>
	private List<UIButton> m_Buttons = new List<UIButton>();
	/// <summary>
	/// Set when a monster fight is confirmed; it blocks further monster popups until Show resets
	/// it.
	/// </summary>
	private bool m_BattleStart = false;

    public void Show()
    {
		// Resets the guard so monsters can be tapped again, then disables the buttons of units
		// already used.
		m_BattleStart = false;
		UpdateButtonState();
		
		quitSpotButton.Hide(false);
        background.Hide(false);
		spotCamera.enabled = true;
		barCamera.enabled = true;
		playerInfoBar.SetActiveRecursively(true);
		
		bgm.Play();
		GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
		
		// When a level-up notice is pending, the clear check runs from the level-up dialog's
		// callback instead of immediately.
		if (m_PlayerMgr.levelUpNotif)
		{
			GO.Get<GlobalUI>().ShowLevelUp(delegate(bool ok) {
				CheckDoesClear(false);
			});
		}
		else
		{
			CheckDoesClear(false);
		}
    }

    public void Hide()
    {
		// DoHide is invoked by name after half a second, so renaming that method silently breaks
		// hiding.
		Invoke("DoHide", 0.5f);
    }

    void DoHide()
    {
		quitSpotButton.Hide(true);
        background.Hide(true);
		playerInfoBar.SetActiveRecursively(false);
		spotCamera.enabled = false;
		barCamera.enabled = false;
    }

    /// <summary>
    /// A spot counts as cleared only when no unused monster remains, so unused items do not block
    /// clearing. GainItem passes true for delayAnim and Show passes false.
    /// </summary>
    void CheckDoesClear(bool delayAnim)
    {
		List<MapUnit> monsters = MapManager.currentUnits.FindAll(i => !i.used && i is MapMonster);
		if (monsters.Count == 0)
		{
			GameAnalytics.FinishLevel("Level-" + MapManager.currentSpot.ToString());
			// A non-null nextUnlockSpots takes the level-clear path, which updates progression;
			// null only shows the quest-reward box.
			if (MapManager.nextUnlockSpots != null)
			{
				// An empty unlock list advances lastUnlockedArea by one. If lastUnlockedArea
				// already equals kLastArea, it stays there and allAreaClear is set instead.
				if (MapManager.nextUnlockSpots.Count == 0)
				{
					if (MapArchive.lastUnlockedArea < PlayerDefault.kLastArea)
					{
						MapArchive.lastUnlockedArea++;
					}
					else
					{
						MapArchive.allAreaClear = true;
					}
					
					MapManager.lastSpotClear = true;
				}
				
				m_PlayerMgr.localPlayer.huntChance += PlayerDefault.kHuntChanceClearNewSpot;
				
				// The saved unlocked list is replaced by the next-unlock list rather than merged
				// with it.
				MapArchive.unlockedSpots = MapManager.nextUnlockSpots;
				MapArchive.SaveAll();
				
				GO.Get<GlobalUI>().ShowRewardMsgBox("LOC_MSG_LEVEL_CLEAR", MapManager.currentSpotRewards, delayAnim,
					delegate(bool ok) {
						// Rewards are granted only when the box is closed; levelUpNotif is checked
						// after that, and QuitSpot comes last.
						Rewards.RewardPlayer(MapManager.currentSpotRewards);
						
						if (m_PlayerMgr.levelUpNotif)
						{
							GO.Get<GlobalUI>().ShowLevelUp(delegate(bool ok2) {
								GO.Get<BattleManager>().QuitSpot();
							});
						}
						else
						{
							GO.Get<BattleManager>().QuitSpot();
						}
					});
			}
			else
			{
				GO.Get<GlobalUI>().ShowRewardMsgBox("LOC_MSG_QUEST_REWARD", MapManager.currentSpotRewards, delayAnim,
					delegate(bool ok) {
						Rewards.RewardPlayer(MapManager.currentSpotRewards);
						
						if (m_PlayerMgr.levelUpNotif)
						{
							GO.Get<GlobalUI>().ShowLevelUp(delegate(bool ok2) {
								GO.Get<BattleManager>().QuitSpot();
							});
						}
						else
						{
							GO.Get<BattleManager>().QuitSpot();
						}
					});
			}
		}
    }

    #region private methods

    void UpdateUI()
    {
		hpItemCountLabel.Text = m_PlayerMgr.localPlayer.GetSpecialItemCount(SpecialItem.Type.Health).ToString();
		crystalCountLabel.Text = m_PlayerMgr.localPlayer.crystal.ToString();
    }

    #endregion

    #region Unity event

	void OnEnable()
	{
		GameEventMgr.RegisterHandler(OnEvent);
	}

	void OnDisable()
	{
		GameEventMgr.RemoveHandler(OnEvent);
	}

	void Awake()
	{
		m_PlayerMgr = GO.Get<PlayerManager>();
		
		RandomModel();
	}

    void Start()
    {
        quitSpotButton.SetValueChangedDelegate(OnQuitSpot);
		// The mask is built from each camera's own layer; for example, a camera on layer 8 gets 1
		// << 8 = 256.
		UIManager.instance.AddCamera(spotCamera, (1 << spotCamera.gameObject.layer));
		UIManager.instance.AddCamera(barCamera, (1 << barCamera.gameObject.layer));
		
		// Buff slots are filled in the fixed order damage, armor, HP, EXP, and only owned boosts
		// take a slot. With only armor and EXP boosts, slots 0 and 1 show them. buffItems needs
		// one entry per owned boost, up to four.
		int index = 0;
		if (m_PlayerMgr.localPlayer.HasBattleBoostItem(SpecialItem.Type.MagicEnhance))
		{
			buffItems[index].Hide(false);
			buffItems[index].SetToggleState("Dmg Buff");
			index++;
		}
		if (m_PlayerMgr.localPlayer.HasBattleBoostItem(SpecialItem.Type.ArmorEnhance))
		{
			buffItems[index].Hide(false);
			buffItems[index].SetToggleState("Armor Buff");
			index++;
		}
		if (m_PlayerMgr.localPlayer.HasBattleBoostItem(SpecialItem.Type.HealthEnhance))
		{
			buffItems[index].Hide(false);
			buffItems[index].SetToggleState("HP Buff");
			index++;
		}
		if (m_PlayerMgr.localPlayer.HasBattleBoostItem(SpecialItem.Type.ExpEnhance))
		{
			buffItems[index].Hide(false);
			buffItems[index].SetToggleState("EXP Buff");
			index++;
		}
		
		// Builds m_Buttons here; Show's UpdateButtonState works only on buttons created by this
		// call.
		InitButtonState();
		UpdateUI();
    }
	
	#endregion
	
	#region Create new model
	
	void RandomModel()
	{
		GameObject model = null;
		// A battleScene inside the array bounds selects that model. Any other value, such as -1,
		// picks a random index, because Random.Range with ints excludes its upper bound: a length
		// of 3 yields 0 to 2.
		if (BattleManager.battleScene >= 0 && BattleManager.battleScene < modelObjectRes.Length)
		{
			model = Instantiate(Resources.Load(modelObjectRes[BattleManager.battleScene])) as GameObject;
		}
		else
		{
			model = Instantiate(Resources.Load(modelObjectRes[Random.Range(0, modelObjectRes.Length)])) as GameObject;
		}
		
		// Parenting and then resetting the local transform places the model exactly at the anchor.
		model.transform.parent = modelPosition;
		model.transform.ResetLocalTransform();
	}
	
	#endregion
	
	#region Button initialization
	
	/// <summary>
	/// Walks the units in order. Bosses take the next boss button and other monsters take the next
	/// unit button. Non-monster units get a new HP button nested under the next unit button, which
	/// also uses up that slot. For example, units [monster, item, boss] map to unitButtons[0], a
	/// child of unitButtons[1], and bossButtons[0].
	/// </summary>
	void InitButtonState()
	{
		int unitIndex = 0;
		int bossIndex = 0;
		
		for (int i = 0; i < MapManager.currentUnits.Count; i++)
		{
			UIButton button = null;
			if (MapManager.currentUnits[i] is MapMonster)
			{
				MapMonster mon = MapManager.currentUnits[i] as MapMonster;
				if (mon.boss)
				{
					button = bossButtons[bossIndex++];
				}
				else
				{
					button = unitButtons[unitIndex++];
				}
			}
			else
			{
				button = (Instantiate(hpButtonObject) as GameObject).GetComponent<UIButton>();
				button.transform.parent = unitButtons[unitIndex++].transform;
				button.transform.ResetLocalTransform();
			}
			
			button.Hide(false);
			// Storing the unit in Data lets OnTapSlot and UpdateButtonState recover it from the
			// button.
			button.Data = MapManager.currentUnits[i];
			button.SetValueChangedDelegate(OnTapSlot);
			m_Buttons.Add(button);
		}
	}
	
	/// <summary>
	/// Only disables buttons; nothing here re-enables a button once its unit is used.
	/// </summary>
	void UpdateButtonState()
	{
		foreach (var button in m_Buttons)
		{
			MapUnit unit = button.Data as MapUnit;
			if (unit.used)
			{
				button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
	}
	
	#endregion
	
	#region Callback from UI button
	
	void OnTapSlot(IUIObject uo)
	{
		UIButton button = uo as UIButton;
		MapUnit unit = button.Data as MapUnit;
		
		if (unit is MapItem)
		{
			MapItem item = unit as MapItem;
			// The button is disabled before the effect is applied, so the item cannot be collected
			// twice.
			button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			GainItem(item);
			
			Utility.FireAllTweenEvent(button.gameObject, false);
		}
		
		// Each tap creates a new popup. Its callback starts the fight whatever the ok argument is,
		// sets the guard and pauses the music.
		if (unit is MapMonster && !m_BattleStart)
		{
			MapMonster mon = unit as MapMonster;
			GameObject obj = Instantiate(monsterInfoObject) as GameObject;
			BattleMonsterInfoUI ui = obj.GetComponent<BattleMonsterInfoUI>();
			ui.monster = mon;
			ui.callback = delegate(bool ok) {
				GO.Get<BattleManager>().FightMonster(mon);
				m_BattleStart = true;
				bgm.Pause();
			};
		}
	}

    #endregion

    #region Turn over events

    void GainItem(MapItem item)
    {
		// The item is marked used before the clear check runs at the end of this method.
		item.used = true;
		GameObject obj = Instantiate(treasureObject) as GameObject;
		TreasureBoxUI ui = obj.GetComponent<TreasureBoxUI>();
		
		switch (item.type)
		{
		case MapItem.Type.Gold:
			// Gold and crystal amounts are floored; for example, 12.7 gives 12.
			int goldGain = Mathf.FloorToInt(item.amount);
			m_PlayerMgr.localPlayer.gold += goldGain;
			ui.type = TreasureType.Gold;
			ui.amountText = goldGain.ToString();
			break;
		case MapItem.Type.Crystal:
			int crystalGain = Mathf.FloorToInt(item.amount);
			m_PlayerMgr.localPlayer.crystal += crystalGain;
			ui.type = TreasureType.Crystal;
			ui.amountText = crystalGain.ToString();
			break;
		case MapItem.Type.Health:
			// Here amount is a fraction of total health: 0.25 with a total of 400 heals 100. No
			// cap is applied in this method.
			float hpGain = m_PlayerMgr.localPlayer.healthTotal * item.amount;
			m_PlayerMgr.localPlayer.health += hpGain;
			ui.type = TreasureType.HP;
			ui.amountText = Mathf.FloorToInt(hpGain).ToString();
			break;
		case MapItem.Type.Damage:
			// Traps subtract the same fraction of total health that the health case adds.
			float dmgGain = m_PlayerMgr.localPlayer.healthTotal * item.amount;
			m_PlayerMgr.localPlayer.health -= dmgGain;
			ui.type = TreasureType.Trap;
			ui.amountText = Mathf.FloorToInt(dmgGain).ToString();
			break;
		case MapItem.Type.AttackBonus:
			// Here amount is a fraction of current damage, with a minimum gain of 5: damage 40 ×
			// 0.1 = 4 is raised to 5.
			float atkGain = m_PlayerMgr.localPlayer.damage * item.amount;
			if (atkGain < 5) atkGain = 5;
			m_PlayerMgr.localPlayer.damage += atkGain;
			ui.type = TreasureType.AtkBuff;
			ui.amountText = Mathf.FloorToInt(atkGain).ToString();
			break;
		}
		
		// Refreshes the labels first, then runs the clear check with the delayed reward animation.
		GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
		CheckDoesClear(true);
    }

    #endregion

    #region Game event handler

	bool OnEvent(GameEvent evt)
	{
		if (evt.type == GameEventType.GUI_PLAYER_INFO_UPDATE)
		{
			UpdateUI();
		}
		return true;
	}

    #endregion

    #region Buttons callback

	void OnQuitSpot(IUIObject uo)
    {
		// Only an ok answer quits the spot and marks the spot battle as lost.
		GO.Get<GlobalUI>().ShowMsgBox("LOC_MSG_CHANGE_SPOT", "LOC_MSG_OK", delegate(bool ok)
		{
			if (ok)
			{
				GO.Get<BattleManager>().QuitSpot();
				MapManager.spotBattleLose = true;
				
				// The analytics event is sent when quitting spot 1 while nextUnlockSpots is
				// non-null.
				if (MapManager.currentSpot == 1 && MapManager.nextUnlockSpots != null)
				{
					GameAnalytics.EventOnce(GameAnalytics.EventType.FirstLevelEarlyQuit);
				}
			}
		});
    }

    #endregion
}
