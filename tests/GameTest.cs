// Base of the tests: each runs the game as the example starts it, on a save folder of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string m_SaveDir = Path.Combine(Path.GetTempPath(), "wizard-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(m_SaveDir);
		Host.persistentDataPath = m_SaveDir;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Directory.Delete(m_SaveDir, true);
	}

	/// <summary>
	/// Boots the Initial scene and runs until GameMain's start has loaded the next screen.
	/// </summary>
	protected void Boot()
	{
		Scenes.Boot();
		Host.RunFrames(3);
	}

	/// <summary>
	/// Boots and creates the default player on the create-player screen, as a new player does.
	/// </summary>
	protected Player BootWithPlayer()
	{
		Boot();
		CreatePlayerUI ui = Find<CreatePlayerUI>();
		Tap(ui.maleButton);
		Tap(ui.confirmButton);
		return playerMgr.localPlayer;
	}

	/// <summary>
	/// Runs frames until the condition holds, as a network answer or a delay needs.
	/// </summary>
	protected static void RunUntil(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds / Host.frameTime && !done(); i++)
		{
			Host.Frame();
		}
		Assert.True(done(), "timed out");
	}

	protected static void Tap(IUIObject control)
	{
		Assert.True(UIManager.instance.Tap(control), "the tap did not reach " + control);
		Host.RunFrames(2);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	protected static WWData.PlayerUnitedData Saved()
	{
		return SaveGame.LoadObject(SaveGame.playerDataPath, typeof(WWData.PlayerUnitedData)) as WWData.PlayerUnitedData;
	}

	protected static PlayerManager playerMgr { get { return GO.Get<PlayerManager>(); } }
}
