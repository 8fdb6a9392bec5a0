/*
 * Checks how the game starts: a boot with no save opens the create-player screen with no local
 * player, while creating a female player writes a save that a second boot loads into the home
 * screen. Each test boots through GameTest's helpers, and Host.Reset between boots keeps the
 * test's save folder, so later boots read what earlier ones wrote.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WWData;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootWithoutSaveOpensCreatePlayer()
	{
		Boot();
		Assert.Equal(GameScene.kCreatePlayer, Application.loadedLevelName);
		Assert.Null(playerMgr.localPlayer);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Used on both the freshly created and the reloaded player, so the save must restore every
	/// field checked here; ids are sorted because order is not asserted.
	/// </summary>
	static void AssertDefaultPlayer(Player p)
	{
		Assert.Equal(PlayerGender.FEMALE, p.gender);
		Assert.Equal(new[] { 1, 3, 4, 7, 9 }, p.items.Select(i => i.rawItem.id).OrderBy(i => i));
		Assert.True(p.items.All(i => i.weared));
		Assert.Equal(new[] { 100, 200, 300 }, p.spells.Select(s => s.spell.id).OrderBy(i => i));
		Assert.Equal(PlayerDefault.kInitialPet, p.pet.monster.id);
		Assert.Equal(4, p.gems.Single(g => g.rawGem.id == 2).count);
		Assert.Equal(1, p.gems.Single(g => g.rawGem.id == 7).count);
		Assert.Equal(PlayerDefault.kPlayerDefaultGold, p.gold);
		Assert.Equal(PlayerManager.kMaxEnergy, p.energy);
		Assert.Equal(PlayerManager.kMaxStamina, p.stamina);
	}

	[Fact]
	public void CreatePlayerSavesDefaultPlayerAndSecondBootOpensHome()
	{
		Boot();
		CreatePlayerUI ui = Find<CreatePlayerUI>();
		Tap(ui.femaleButton);
		Tap(ui.confirmButton);
		Assert.Equal(GameScene.kPrologue, Application.loadedLevelName);
		AssertDefaultPlayer(playerMgr.localPlayer);

		PlayerUnitedData saved = Saved();
		Assert.Equal(PlayerGender.FEMALE, saved.gender);
		// Each saved spell id is followed by a 0.
		Assert.Equal(new List<int> { 100, 0, 200, 0, 300, 0 }, saved.spells);
		Assert.Equal(7, saved.currentPet);

		// a second start on that save
		Host.Reset();
		// Host.Reset leaves m_SaveDir in place, so this boot finds the save written above.
		Boot();
		Assert.Equal(GameScene.kHome, Application.loadedLevelName);
		AssertDefaultPlayer(playerMgr.localPlayer);

		// an older save with fewer item types is padded up to the current count
		saved.specialItemCounts = new List<int> { 4, 1 };
		SaveGame.SaveObject(saved, SaveGame.playerDataPath);
		Host.Reset();
		Boot();
		Assert.Equal(new List<int> { 4, 1, 0, 0, 0 }, playerMgr.localPlayer.specialItemCounts);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ElementsNeedThreeSpells()
	{
		Boot();
		Player p = playerMgr.CreatePlayer(new PlayerUnitedData { level = 1, currentPet = 7, spells = new List<int> { 100, 0, 200, 0 } });
		// Two spells give no elements; a third makes a row of 5.
		Assert.Equal(0, PlayerElements.CalcTotalElementsCount(p));
		p.AddSpells(new List<int> { 300, 0 });
		Assert.Equal(5, PlayerElements.CalcTotalElementsCount(p));
	}
}
