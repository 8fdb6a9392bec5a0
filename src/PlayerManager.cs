/*
 * Builds the local player, other players, monsters and pets from saved data, and saves the local
 * player back in the same data shape. Energy and stamina refill over time: two routines run once a
 * second and grant the whole intervals elapsed since timestamps kept in PersonalInfoMgr. The
 * Change methods also reset those timestamps when a full bar is first spent. Pausing the app stops
 * the routines, mutes audio and schedules a local notification. Resuming reverses this and runs
 * the update and daily-reward checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Caps and regen intervals are shared by the routines and the pause notification. Intervals
	/// are in seconds, so energy gains 1 every 5 minutes and stamina 1 every 30.
	/// </summary>
	public static readonly int kMaxEnergy = 30;
	public static readonly int kRechargeEnergy = 15;
	public static readonly int kMaxStamina = 6;
	public static readonly int kRechargeStamina = 3;
	public static readonly int kEnergyRegenInterval = 300;		// second
	public static readonly int kStaminaRegenInterval = 1800;	// second

	public GameObject PlayerObject;
	public GameObject MonsterObject;
	public GameObject HumanMonsterObject;
	public GameObject PetObject;

	private DateTime m_LastRegenEnergyTime;
	private DateTime m_LastRegenStaminaTime;
	/// <summary>
	/// Listener volume saved on pause and restored on resume.
	/// </summary>
	private float m_CachedSoundVolume;

	public Player localPlayer { get; set; }
	public bool levelUpNotif { get; set; }
	public bool tutorialMode { get; set; }

	void Start()
	{
		levelUpNotif = false;
	}

	public void PauseRegenRoutine()
	{
		CancelInvoke("RegenEnergyRoutine");
		CancelInvoke("RegenStaminaRoutine");
	}

	/// <summary>
	/// Starts both regen checks now and then every second. The methods are looked up by name, so
	/// renaming them breaks this and PauseRegenRoutine.
	/// </summary>
	public void ResumeRegenRoutine()
	{
		InvokeRepeating("RegenEnergyRoutine", 0, 1f);
		InvokeRepeating("RegenStaminaRoutine", 0, 1f);
	}

	/// <summary>
	/// The regen timer restarts only when a full bar drops below the cap, so time spent at full
	/// does not count as elapsed regen time. Spending from a bar already below the cap keeps the
	/// running timer.
	/// </summary>
	public void ChangeEnergy(int amount)
	{
		var was_full = localPlayer.energy >= kMaxEnergy;
		localPlayer.SetEnergy(localPlayer.energy + amount);

		if (was_full && localPlayer.energy < kMaxEnergy)
		{
			// reset regen time
			PersonalInfoMgr.lastRegenEnergyTime = Utility.GetCurrentFileTime();
		}
	}

	/// <summary>
	/// Only raises energy; a value above the cap is left as it is.
	/// </summary>
	public void RefullEnergy()
	{
		if (localPlayer.energy < kMaxEnergy)
		{
			localPlayer.SetEnergy(kMaxEnergy);
		}
	}

	public bool IsFullEnergy()
	{
		return localPlayer.energy >= kMaxEnergy;
	}

	public void ChangeStamina(int amount)
	{
		var was_full = localPlayer.stamina >= kMaxStamina;
		localPlayer.SetStamina(localPlayer.stamina + amount);

		if (was_full && localPlayer.stamina < kMaxStamina)
		{
			// reset regen time
			PersonalInfoMgr.lastRegenStaminaTime = Utility.GetCurrentFileTime();
		}
	}

	public void RefullStamina()
	{
		if (localPlayer.stamina < kMaxStamina)
		{
			localPlayer.SetStamina(kMaxStamina);
		}
	}

	public bool IsFullStamina()
	{
		return localPlayer.stamina >= kMaxStamina;
	}

	/// <summary>
	/// Turns the time since the last regen into whole intervals. For example, 20 energy and 1020 s
	/// elapsed give 1020 / 300 = 3 rounds, so energy becomes 23, capped at 30. The timestamp then
	/// moves to now, so the 120 s remainder does not carry into the next round.
	/// </summary>
	void RegenEnergyRoutine()
	{
		if (localPlayer.energy < kMaxEnergy)
		{
			var time_diff = (Utility.GetCurrentTime() - Utility.ToDateTime(PersonalInfoMgr.lastRegenEnergyTime));
			var total_seconds = Mathf.FloorToInt((float)time_diff.TotalSeconds);
			var regenRounds = total_seconds / kEnergyRegenInterval;
			if (regenRounds > 0)
			{
				localPlayer.SetEnergy(Mathf.Min(localPlayer.energy + regenRounds, kMaxEnergy));
				PersonalInfoMgr.lastRegenEnergyTime = Utility.GetCurrentFileTime();

				// Saving and the GUI event happen only when at least one round was granted, not
				// every second.
				SavePlayerData();
				GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);

				Logger.Log("Regen Energy: " + regenRounds);
			}
		}
	}

	void RegenStaminaRoutine()
	{
		if (localPlayer.stamina < kMaxStamina)
		{
			var time_diff = (Utility.GetCurrentTime() - Utility.ToDateTime(PersonalInfoMgr.lastRegenStaminaTime));
			var total_seconds = Mathf.FloorToInt((float)time_diff.TotalSeconds);
			var regenRounds = total_seconds / kStaminaRegenInterval;
			if (regenRounds > 0)
			{
				localPlayer.SetStamina(Mathf.Min(localPlayer.stamina + regenRounds, kMaxStamina));
				PersonalInfoMgr.lastRegenStaminaTime = Utility.GetCurrentFileTime();

				SavePlayerData();
				GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);

				Logger.Log("Regen Stamina: " + regenRounds);
			}
		}
	}

	/// <summary>
	/// Marks the result as the local player; PlayerElements treats only this type as local and
	/// gives it icons. Regen starts last.
	/// </summary>
	public void CreateLocalPlayer(WWData.PlayerUnitedData playerData)
	{
		localPlayer = CreatePlayer(playerData);
		localPlayer.type = CreatureType.PLAYER;
		localPlayer.Persist();
		ResumeRegenRoutine();
	}

	/// <summary>
	/// Fills a new player instance from saved data. Missing special item counts and boost items
	/// fall back to defaults, and short special item lists are padded with zeros.
	/// </summary>
	public Player CreatePlayer(WWData.PlayerUnitedData data)
	{
		GameObject player_object = Instantiate(PlayerObject) as GameObject;
		Player player = player_object.GetComponent<Player>();
		player.userId = data.udid;
		player.magicCode = data.magicCode;
		player.nickName = data.nickName;
		player.gender = data.gender;
		player.level = data.level;
		player.wizardPoint = data.wizardPoint;
		player.showHat = data.showHat;
		player.victoryBattleCount = data.victoryBattleCount;
		player.totalBattleCount = data.totalBattleCount;
		player.wpRank = data.wpRank;

		SetupItemsForPlayer(player, data);

		// Empty saved spells are replaced by the defaults, which are also written back into the
		// data object.
		if (data.spells == null || data.spells.Count == 0)
		{
			// initialize player with default
			data.spells = new List<int>(PlayerDefault.kInitialSpellList);
		}
		player.AddSpells(data.spells);
		player.CreateRenderer();

		// setup pet
		player.pet = CreatePet(data.currentPet, player.level, data.petBoostLevel);
		// Runs after the items, spells and pet are set, because attributes derive from them.
		player.InitializeAttributes();

		player.gold = data.gold;
		player.crystal = data.crystal;
		player.exp = data.exp;
		player.SetEnergy(data.energy);
		player.SetStamina(data.stamina);
		player.huntChance = data.huntChance;

		if (data.specialItemCounts == null || data.specialItemCounts.Count == 0)
		{
			// initialize
			player.specialItemCounts = new List<int>(SpecialItem.initialCounts);
		}
		else
		{
			player.specialItemCounts = new List<int>(data.specialItemCounts);
		}

		if (player.specialItemCounts.Count < SpecialItem.totalCount)
		{
			// Pads older saves up to the current item count.
			for (int i = player.specialItemCounts.Count; i < SpecialItem.totalCount; i++)
			{
				player.specialItemCounts.Add(0);
			}
		}

		player.battleBoostItems = data.battleBoostItems == null ? new List<WWData.IntValuePair>() : data.battleBoostItems;

		GemDatabase gemDb = GO.Get<GemDatabase>();
		if (data.gems != null)
		{
			foreach (WWData.GemData o in data.gems)
			{
				player.AddMultiGem(gemDb.GetById(o.gemId), o.count);
			}
		}
	
		return player;
	}

	/// <summary>
	/// A null item list means a new player, who gets the default items added and equipped; an empty
	/// list gives no items. The gems of a saved item fill its slots in order.
	/// </summary>
	void SetupItemsForPlayer(Player player, WWData.PlayerUnitedData data)
	{
		ItemDatabase itemDb = GO.Get<ItemDatabase>();
		GemDatabase gemDb = GO.Get<GemDatabase>();

		// from server
		if (data.items != null)
		{
			foreach (WWData.ItemData o in data.items)
			{
				PlayerItem player_item = new PlayerItem();
				player_item.rawItem = itemDb.GetById(o.itemId);

				player_item.weared = o.weared;
				player_item.slots = new List<PlayerItem.Slot>();

				player.AddItem(player_item);

				if (o.gems != null)
				{
					foreach (var s in o.gems)
					{
						player_item.slots.Add(new PlayerItem.Slot() { gem = gemDb.GetById(s) });
					}
				}

				if (player_item.weared)
				{
					player.EquipItem(player_item.rawItem.id);
				}
			}
		}
		else // new player
		{
			// add some default item
			foreach (var id in PlayerDefault.kDefaultItems)
			{
				Item item = itemDb.GetById(id);
				player.AddItem(PlayerItem.FromRawItem(item));
				player.EquipItem(id);
			}
		}
	}

	/// <summary>
	/// The AliensXOX race uses the human prefab, and every other race uses the generic monster
	/// prefab. The id is checked with an assert first.
	/// </summary>
	public MonsterBehaviour CreateMonster(int id, int level, bool pet = false, int boostLevel = 0)
	{
		MonsterDatabase monsterDb = GO.Get<MonsterDatabase>();
		Monster monster = monsterDb.GetById(id);
		Dbg.Assert(monster != null, "Can't find monster by id " + id);

		GameObject monster_object = Instantiate(monster.race == Spell.Race.AliensXOX ? HumanMonsterObject : MonsterObject) as GameObject;
		MonsterBehaviour monster_instance = monster_object.GetComponent<MonsterBehaviour>();
		monster_instance.type = CreatureType.MONSTER;
		monster_instance.isPet = pet;
		monster_instance.boostLevel = boostLevel;
		monster_instance.Create(monster, level);

		return monster_instance;
	}

	public MonsterBehaviour CreatePet(int id, int level, int boostLevel)
	{
		return CreateMonster(id, level, true, boostLevel);
	}

	public bool playerRegistered
	{
		get { return !string.IsNullOrEmpty(localPlayer.magicCode); }
	}

	/// <summary>
	/// Experience needed for the next level, or 0 at the max level.
	/// </summary>
	public int levelUpExp
	{
		get
		{
			if (localPlayer.level < PlayerTemplate.kMaxLevel)
			{
				var pt = GO.Get<PlayerTemplate>();
				PlayerInfo info = pt.GetPlayerInfo(localPlayer.level + 1);
				return info.exp;
			}
			return 0;
		}
	}

	/// <summary>
	/// Gains at most one level per call and carries the surplus: at 80 of 100 needed, gaining 50
	/// leaves 30 toward the following level. The pet is set to the new level and its attributes
	/// rebuilt. At the max level nothing is added.
	/// </summary>
	public void AddLocalPlayerExp(int exp)
	{
		if (localPlayer.level < PlayerTemplate.kMaxLevel)
		{
			localPlayer.exp += exp;
			var pt = GO.Get<PlayerTemplate>();
			PlayerInfo info = pt.GetPlayerInfo(localPlayer.level + 1);
			if (localPlayer.exp >= info.exp)
			{
				localPlayer.level += 1;
				localPlayer.exp -= info.exp;
				levelUpNotif = true;

				// level up pet
				localPlayer.pet.SetLevel(localPlayer.level);
				localPlayer.pet.InitializeAttributes();
			}
		}
	}

	/// <summary>
	/// Writes the local player into the data shape CreatePlayer reads, then saves it to the player
	/// data path.
	/// </summary>
	public void SavePlayerData()
	{
		if (localPlayer != null)
		{
			WWData.PlayerUnitedData d = new WWData.PlayerUnitedData();
			d.magicCode = localPlayer.magicCode;
			d.nickName = localPlayer.nickName;
			d.gender = localPlayer.gender;
			d.level = localPlayer.level;
			d.wizardPoint = localPlayer.wizardPoint;
			d.showHat = localPlayer.showHat;
			d.currentPet = localPlayer.pet.monster.id;
			d.petBoostLevel = localPlayer.pet.boostLevel;
			d.victoryBattleCount = localPlayer.victoryBattleCount;
			d.totalBattleCount = localPlayer.totalBattleCount;
			d.wpRank = localPlayer.wpRank;

			d.specialItemCounts = new List<int>(localPlayer.specialItemCounts);
			d.battleBoostItems = localPlayer.battleBoostItems;

			// Active spells and then passive ones go into one flat list of id/level pairs.
			List<int> spellList = new List<int>();
			foreach (PlayerSpell s in localPlayer.spells)
			{
				// save an array [SpellID, Level, SpellID, Level, ...]
				spellList.Add(s.spell.id);
				spellList.Add(s.level);
			}
			// passive spells
			foreach (PlayerSpell s in localPlayer.passiveSpells)
			{
				spellList.Add(s.spell.id);
				spellList.Add(s.level);
			}
			d.spells = spellList;
			d.gold = localPlayer.gold;
			d.crystal = localPlayer.crystal;
			d.exp = localPlayer.exp;
			d.energy = localPlayer.energy;
			d.stamina = localPlayer.stamina;
			d.huntChance = localPlayer.huntChance;
			d.health = Mathf.FloorToInt(localPlayer.health);
			d.items = new List<WWData.ItemData>();
			foreach (PlayerItem item in localPlayer.items)
			{
				WWData.ItemData item_data = new WWData.ItemData();
				item_data.itemId = item.rawItem.id;
				item_data.weared = item.weared;
				item_data.gems = new List<int>();
				d.items.Add(item_data);
				foreach (PlayerItem.Slot slot in item.slots)
				{
					// An empty slot is stored as -1 so slot positions are kept.
					item_data.gems.Add(slot.gem != null ? slot.gem.id : -1);
				}
			}
			d.gems = new List<WWData.GemData>();
			foreach (PlayerGem pg in localPlayer.gems)
			{
				d.gems.Add(new WWData.GemData() 
				{
					gemId = pg.rawGem.id,
					count = pg.count,
				});
			}

			d.udid = localPlayer.userId;

			SaveGame.SaveObject(d, SaveGame.playerDataPath);
			Logger.Log("Player data has been saved.");
		}
	}

	void Update()
	{
		// The Escape key, which Android sends for its back button, calls a static exit method on a
		// Java class through the Android bridge.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			AndroidJavaClass exit_class = new AndroidJavaClass("com.quatanex.wow.CmgameApplication");
			exit_class.CallStatic ("exitWithUI");
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (localPlayer != null)
		{
			if (pause)
			{
				Logger.Log("Game Paused");
				// Volume is cached and muted only when sound is on, matching the restore on
				// resume.
				if (!PersonalInfoMgr.soundOff)
				{
					m_CachedSoundVolume = AudioListener.volume;
					AudioListener.volume = 0f;
				}
				PauseRegenRoutine();

				// Seconds until energy is full: 25 energy gives 5 × 300 = 1500. A notification is
				// scheduled only when this exceeds one interval, so at least two points must be
				// missing.
				int energy_diff = PlayerManager.kMaxEnergy - localPlayer.energy;
				float time_to_full = energy_diff * PlayerManager.kEnergyRegenInterval;
				if (time_to_full > PlayerManager.kEnergyRegenInterval)
				{
					WWPlugin.PostLocalNotification(GO.Get<Language>().Get("LOC_MSG_ENERGY_IS_FULL"), string.Empty, time_to_full);
				}
			}
			else
			{
				Logger.Log("Game Resumed");
				if (!PersonalInfoMgr.soundOff)
				{
					// sound
					AudioListener.volume = m_CachedSoundVolume;
				}
				// reset badge numbers
				WWPlugin.SetBadgeNumber(0);
				// Clears the badge and any scheduled notification, including the energy one set on
				// pause. Regen then restarts and catches up on the paused time from the stored
				// timestamp.
				WWPlugin.CancelAllNotification();
				// regen
				ResumeRegenRoutine();

				// update
				if (!BattleManager.isBattling && GameUpdate.IsNeedUpdate())
				{
					GameUpdate.UpateToServer(null);
				}

				if (Home.Exists())
				{
					GO.Get<Home>().CheckDailyRewards();
				}
			}
		}
	}

	void ApplicationDidReceiveMemoryWarning(string arg)
	{
		// empty unused assets
		Resources.UnloadUnusedAssets();

		// run GC
		GC.Collect();
		Logger.Log("Application got memory warning.");
	}

	void ApplicationWillTerminate(string arg)
	{
		// Saves before exit so regen and other progress since the last save are kept.
		SavePlayerData();
		Logger.Log("Application gonna terminate.");
	}

	void ApplicationDidReceiveRemoteNotification(string arg)
	{
		// no remote notification used.
	}

	void ApplicationDidReceiveLocalNotification(string arg)
	{
	}
}
