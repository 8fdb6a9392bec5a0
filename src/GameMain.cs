/*
 * Boots the game. Awake caps the frame rate at 60, initializes platform services and loads the
 * stored profile, mini-game, map and pet data. Start then picks the first scene.
 */
using UnityEngine;

public class GameMain : MonoBehaviour {
	public GameObject chartboostPrefab;
	void Awake () {
		Application.targetFrameRate = 60;
		
		WWPlugin.Init();
		Device.Init();
		
		PersonalInfoMgr.Load();
		
		MiniGame.Load();
		MapArchive.LoadAll();
		PetMgr.Load();
		
		GameAnalytics.Init ();
	}
	
	void Start () {
		// A saved player goes straight home; without one the player is created first.
		WWData.PlayerUnitedData data = SaveGame.LoadObject(SaveGame.playerDataPath, typeof(WWData.PlayerUnitedData)) as WWData.PlayerUnitedData;
		if (data != null) {
			GO.Get<PlayerManager>().CreateLocalPlayer(data);
			LoadingThread.LoadLevelSync(GameScene.kHome);
		} else {
			LoadingThread.LoadLevelSync(GameScene.kCreatePlayer);
		}
	}
}
