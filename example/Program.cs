// The start: the Unity player's part. Loads the Initial scene, runs the frame loop for a few
// seconds and prints the log. With --create-player male|female it taps the create-player screen
// as a player would.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string gender = args.Length > 1 && args[0] == "--create-player" ? args[1] : null;
		Scenes.Boot();
		Host.RunSeconds(2);
		Console.WriteLine("Screen: " + Application.loadedLevelName);
		if (gender != null && Application.loadedLevelName == GameScene.kCreatePlayer)
		{
			CreatePlayerUI ui = GameObject.FindObjectOfType(typeof(CreatePlayerUI)) as CreatePlayerUI;
			UIManager.instance.Tap(gender == "female" ? ui.femaleButton : ui.maleButton);
			UIManager.instance.Tap(ui.confirmButton);
			Host.RunSeconds(2);
			Console.WriteLine("Screen: " + Application.loadedLevelName);
		}
		return Host.errors.Count == 0 ? 0 : 1;
	}
}
