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
	}
}
