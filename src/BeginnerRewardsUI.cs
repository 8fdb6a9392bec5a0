/*
 * Grants 100 gold, experience and wizard points on start, refreshes player info, then saves.
 */
using UnityEngine;

public class BeginnerRewardsUI : MonoBehaviour
{
	void Start ()
	{
		PlayerManager mgr = GO.Get<PlayerManager>();
		mgr.localPlayer.gold += 100;
		mgr.AddLocalPlayerExp(100);
		mgr.localPlayer.wizardPoint += 100;
		GameEventMgr.Fire(GameEventType.GUI_PLAYER_INFO_UPDATE);
		mgr.SavePlayerData();
	}
}
