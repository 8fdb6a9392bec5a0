// The battle side's screens, driven by taps: spot screen, battle start and end, duel screen, level up.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WWData;
using Xunit;

public class BattleTests : GameTest
{
	/// <summary>
	/// Fetched through GO.Get on every access rather than cached, so each use gets the
	/// BattleManager present at that moment, after any scene load the test has made.
	/// </summary>
	static BattleManager battleMgr { get { return GO.Get<BattleManager>(); } }

	static UIButton Button(MapUnit unit)
	{
		// Single throws unless exactly one live UIButton carries this unit as its Data, so every
		// lookup also checks that the screen shows the unit once.
		return UnityEngine.Object.FindObjectsOfType<UIButton>().Single(b => b.Data == unit);
	}

	static void EnterSpot(params MapUnit[] units)
	{
		// Sets the map state before BattleStart reads it. Spots 2 and 3 and the 30-gold reward are
		// what the clear test later finds in the save and in the player's gold.
		MapManager.currentSpot = 1;
		MapManager.currentUnits = new List<MapUnit>(units);
		MapManager.nextUnlockSpots = new List<int> { 2, 3 };
		MapManager.currentSpotRewards = new List<RewardItem> { new RewardItem { type = RewardItem.Type.Gold, count = 30 } };
		MapManager.spotBattleLose = false;
		BattleManager.BattleStart(BattleType.PVE);
		Host.RunFrames(3);
	}

	// taps the monster, then fight on its info box; the fight starts a second later
	static void Fight(MapMonster mon)
	{
		Tap(Button(mon));
		Tap(Find<BattleMonsterInfoUI>().fightButton);
		// 1.6 seconds covers the one-second delay before the fight starts, with time to spare.
		Host.RunSeconds(1.6f);
	}

	static void EndBattle(bool win)
	{
		// The outcome is set before the event fires, so anything that handles BATTLE_END during
		// Fire sees it.
		BattleManager.lastBattleWin = win;
		GameEventMgr.Fire(GameEventType.BATTLE_END);
		Host.Frame();
	}

	[Fact]
	public void SpotScreenTreasureTrapMonstersAndClear()
	{
		Player p = BootWithPlayer();
		MapItem gold = new MapItem { type = MapItem.Type.Gold, amount = 50 };
		MapItem trap = new MapItem { type = MapItem.Type.Damage, amount = 0.25f };
		MapMonster mon = new MapMonster { id = 1, level = 1 };
		MapMonster boss = new MapMonster { id = 5, level = 2, boss = true };
		EnterSpot(gold, trap, mon, boss);
		Assert.Equal(GameScene.kBattleScene, Application.loadedLevelName);
		BattleSelectUI ui = Find<BattleSelectUI>();
		// treasures get an HP button in a unit slot; monsters take unit slots, bosses boss slots
		Assert.Same(ui.unitButtons[1].transform, Button(trap).transform.parent);
		Assert.Same(ui.unitButtons[2], Button(mon));
		Assert.Same(ui.bossButtons[0], Button(boss));

		Tap(Button(gold));
		// A 50-gold chest brings gold to 110, so the player started with 60. The second tap below
		// is refused and the gold stays the same.
		Assert.Equal(110, p.gold);
		TreasureBoxUI box = Find<TreasureBoxUI>();
		Assert.Equal("Gold", box.icon.StateName);
		Assert.Equal("50", box.amountLabel.Text);
		Assert.False(UIManager.instance.Tap(Button(gold)));
		Assert.Equal(110, p.gold);

		Tap(Button(trap));
		// The trap's 0.25 takes a quarter of the 120 total: 120 - 30 = 90. The total itself is
		// unchanged.
		Assert.Equal(90, p.health);
		Assert.Equal(120, p.healthTotal);

		Fight(mon);
		// The enemy in battle has the tapped monster's id of 1.
		Assert.Equal(1, ((MonsterBehaviour)BattleManager.enemy).id);
		Assert.True(BattleManager.isBattling);
		Assert.True(ui.quitSpotButton.IsHidden());
		Assert.False(ui.spotCamera.enabled);

		EndBattle(true);
		Assert.True(BattleManager.enemy == null);
		battleMgr.MapBattleEnd();
		// A beaten monster is marked used and its button takes no more taps. No reward box opens
		// while a monster is left.
		Assert.True(mon.used);
		Assert.False(UIManager.instance.Tap(Button(mon)));
		Assert.Null(Find<RewardMsgBox>());

		// the boss is the last monster: its defeat opens the clear box
		Fight(boss);
		EndBattle(true);
		battleMgr.MapBattleEnd();
		// Reading the map archive back from the save shows that the clear stored the unlock list
		// EnterSpot gave.
		MapArchive.Archive saved = SaveGame.LoadObject(SaveGame.mapArchivePath, typeof(MapArchive.Archive)) as MapArchive.Archive;
		Assert.Equal(new List<int> { 2, 3 }, saved.unlockedSpots);
		Assert.Equal(PlayerDefault.kHuntChanceClearNewSpot, p.huntChance);
		// Gold stays at 110 until OK is tapped on the reward box, which adds the 30-gold reward:
		// 110 + 30 = 140, both in memory and in the save.
		Assert.Equal(110, p.gold);
		Tap(Find<RewardMsgBox>().okButton);
		Assert.Equal(140, p.gold);
		Assert.Equal(140, Saved().gold);
		Assert.Equal(GameScene.kHome, Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void QuitOrDefeatLeavesSpotLost()
	{
		Player p = BootWithPlayer();
		MapMonster mon = new MapMonster { id = 2, level = 1 };
		EnterSpot(mon);
		// Quitting only asks first: the battle scene stays until OK is tapped on the confirm box.
		Tap(Find<BattleSelectUI>().quitSpotButton);
		Assert.Equal(GameScene.kBattleScene, Application.loadedLevelName);
		Tap(Find<CommonMsgBox>().okButton);
		Assert.True(MapManager.spotBattleLose);
		Assert.Equal(GameScene.kHome, Application.loadedLevelName);

		// a defeat at 0 health leaves the spot too
		EnterSpot(mon);
		Fight(mon);
		// Health is forced to 0 so the lost battle is a defeat that leaves the spot. The move home
		// shows only after one more frame.
		p.health = 0;
		EndBattle(false);
		Assert.True(MapManager.spotBattleLose);
		Assert.False(BattleManager.isBattling);
		Host.Frame();
		Assert.Equal(GameScene.kHome, Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DuelScreenChallengesOnceAndBattleEndCountsWin()
	{
		Player p = BootWithPlayer();
		LoadingThread.LoadLevelSync(GameScene.kMirrorWorld);
		Host.RunFrames(2);
		// the opponent MirrorWorld matched, parented under the duel screen as its figure
		Player enemy = playerMgr.CreatePlayer(new PlayerUnitedData { nickName = "Rival", level = 3, currentPet = 1,
			wizardPoint = 250, victoryBattleCount = 3, totalBattleCount = 4, gender = PlayerGender.MALE });
		BattleVSUI ui = null;
		void Open()
		{
			ui = Scenes.Load(Scenes.BattleVSPrefab()).GetComponent<BattleVSUI>();
			ui.enemy = enemy;
			ui.returnScene = GameScene.kMirrorWorld;
			enemy.transform.parent = ui.transform;
			Host.Frame();
		}
		// closed, the screen moves off; the next match opens a new one
		Open();
		Tap(ui.closeButton);
		Host.RunSeconds(1);
		// A second after closing, the screen sits one full screen height below its place.
		Assert.Equal(-Screen.height, ui.transform.localPosition.y);
		Open();
		// The new player has no wins, so 0%. The rival's 3 wins in 4 battles give 75%.
		Assert.Equal("0%", ui.avatarWinning.Text);
		Assert.Equal("120", ui.avatarHp.Text);
		Assert.Equal("Rival", ui.enemyName.text);
		Assert.Equal("75%", ui.enemyWinning.Text);
		Assert.Equal("250", ui.enemyWizardPoint.Text);
		Assert.Equal(3, ui.enemyPortrait.renderer.materials.Length);

		Tap(ui.challengeButton);
		// It is tapped twice, yet stamina drops by only one, so the challenge runs once.
		Tap(ui.challengeButton);
		Host.RunSeconds(1);
		Assert.Equal(GameScene.kBattleScene, Application.loadedLevelName);
		Assert.Equal(PlayerManager.kMaxStamina - 1, p.stamina);
		Assert.Equal(PlayerManager.kMaxStamina - 1, Saved().stamina);
		Assert.Equal(BattleType.PVP, BattleManager.type);
		Assert.True(enemy && enemy.pet);
		Assert.Same(enemy, battleMgr.aiElements.player);

		// the battle deals both rows; its end counts the win and clears up
		battleMgr.playerElements.ReloadNextElements();
		battleMgr.aiElements.ReloadNextElements();
		// the opponent's row, with no icons, consumes a chain of its own
		PlayerSpell first = enemy.spells[0];
		// Two elements of the first spell are put at the front of the row, and the assert then
		// needs ConsumeElement to report a chain of at least 2.
		battleMgr.aiElements.currentElements.Insert(0, new PlayerElements.Element { spell = first });
		battleMgr.aiElements.currentElements.Insert(0, new PlayerElements.Element { spell = first });
		Assert.True(battleMgr.aiElements.ConsumeElement(first.spell).chain >= 2);
		EndBattle(true);
		Assert.Empty(battleMgr.playerElements.currentElements);
		Assert.Empty(battleMgr.aiElements.currentElements);
		// The implicit bool is false for a destroyed object, so the battle end destroyed the
		// rival.
		Assert.False(enemy);
		PlayerUnitedData saved = Saved();
		Assert.Equal(1, saved.victoryBattleCount);
		Assert.Equal(1, saved.totalBattleCount);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LevelUpScreenRefillsEnergyAndItsButtons()
	{
		Player p = BootWithPlayer();
		// Energy is lowered first so that the level-up screen's refill to the maximum can be seen.
		playerMgr.ChangeEnergy(-20);
		// more exp than the next two levels need (30 + 80): one level up, the rest kept
		playerMgr.AddLocalPlayerExp(200);
		Assert.Equal(2, p.level);
		Assert.Equal(170, p.exp);
		Assert.Equal(2, p.pet.level);
		Assert.Equal(58, p.pet.healthTotal);
		Assert.True(playerMgr.levelUpNotif);

		bool? closed = null;
		// closed is nullable so that the test can tell the callback ran; closed.Value throws if it
		// never did.
		GO.Get<GlobalUI>().ShowLevelUp(delegate(bool ok) { closed = ok; });
		Host.Frame();
		Assert.False(playerMgr.levelUpNotif);
		Assert.Equal(PlayerManager.kMaxEnergy, p.energy);
		Assert.Equal(PlayerManager.kMaxEnergy, Saved().energy);
		LevelUpUI ui = Find<LevelUpUI>();
		Tap(ui.transform.Find("Close").GetComponent<UIButton>());
		// The Close button answers false and removes the screen.
		Assert.False(closed.Value);
		Assert.Null(Find<LevelUpUI>());

		// the next level up, as CheckLevelUp shows it: share pays 100 gold
		playerMgr.AddLocalPlayerExp(100);
		GO.Get<GlobalUI>().CheckLevelUp();
		Host.Frame();
		Tap(Find<LevelUpUI>().transform.Find("Share").GetComponent<UIButton>());
		// Share adds 100 to the default gold, and the save holds the same value.
		Assert.Equal(PlayerDefault.kPlayerDefaultGold + 100, p.gold);
		Assert.Equal(PlayerDefault.kPlayerDefaultGold + 100, Saved().gold);
		Assert.Null(Find<LevelUpUI>());
		Tap(Find<RewardMsgBox>().okButton);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BeginnerRewardsGivesGoldExpAndWizardPoints()
	{
		BootWithPlayer();
		// Adding the component is enough; the next frame pays the rewards into the save.
		new GameObject("BeginnerRewards").AddComponent<BeginnerRewardsUI>();
		Host.Frame();
		PlayerUnitedData saved = Saved();
		Assert.Equal(PlayerDefault.kPlayerDefaultGold + 100, saved.gold);
		Assert.Equal(2, saved.level);
		Assert.Equal(70, saved.exp);
		Assert.Equal(100, saved.wizardPoint);
		Assert.True(playerMgr.levelUpNotif);
	}
}
