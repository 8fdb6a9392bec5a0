/*
 * Sends the local player's profile to the game server, either to register a new player or to
 * refresh a registered one. Each request stores the caller's callback in a static field. The
 * matching result handler updates and saves the local player, then invokes and clears that
 * callback. IsNeedUpdate decides when a refresh is due by comparing the time of the last
 * successful update with a fixed interval.
 */
using System;
using UnityEngine;

public class GameUpdate
{
	/// <summary>
	/// Only one callback of each kind is held, so starting a second request before the first
	/// answers replaces the first callback.
	/// </summary>
	private static CreatePlayerDelegate m_CreateCallback;
	private static UpdatePlayerDelegate m_UpdateCallback;
	/// <summary>
	/// Holds the requested name until CreatePlayerResult, which gets only the magic code back.
	/// </summary>
	private static string m_Name;
	public static bool updatePromt = false;
	
	/// <summary>
	/// True only when updatePromt is false, the player is registered, and at least
	/// kUpdateToServerInterval seconds have passed since the last successful update.
	/// </summary>
	public static bool IsNeedUpdate(){
		if(!updatePromt && GO.Get<PlayerManager>().playerRegistered){
			DateTime startTime = Utility.ToDateTime(PersonalInfoMgr.lastUpdateTime);
			TimeSpan ts = Utility.GetCurrentTime().Subtract(startTime);
			if(ts.TotalSeconds >= PlayerDefault.kUpdateToServerInterval){
				return true;
			}
		}
		return false;
	}
	
	/**
	 * 更新自己到服务器中
	 */
	public static void UpateToServer(UpdatePlayerDelegate callback){
		m_UpdateCallback = callback;
		Player player = GO.Get<PlayerManager>().localPlayer;
		MObject requestData = new MObject();
		requestData.PutString("mc",player.magicCode);
		requestData.PutInt("level",player.level);
		requestData.PutInt("gender", player.gender == WWData.PlayerGender.MALE ? 0 : 1);
		requestData.PutInt("show_hat",player.showHat ? 1 : 0);
		requestData.PutInt("wizard_point",player.wizardPoint);
		requestData.PutInt("current_pet",player.pet.id);
		requestData.PutInt("pet_evo_level",player.pet.boostLevel);
		requestData.PutString("spell_list", SpellDatabase.BuildString(player.spells));
		requestData.PutInt("victory_battle_count", player.victoryBattleCount);
		requestData.PutInt("total_battle_count", player.totalBattleCount);
		requestData.PutInt("gold",player.gold);
		requestData.PutInt("crystal",player.crystal);
		requestData.PutObject("item_list", PlayerItem.GetJsonObject(player.items));
		requestData.PutString("pet_list", PetMgr.BuildString());
		requestData.PutInt("unlocked_area",MapArchive.lastUnlockedArea);
		// Sends the first unlocked spot, or 1 when none are unlocked.
		requestData.PutInt("unlocked_spot", MapArchive.unlockedSpots.Count > 0 ? MapArchive.unlockedSpots[0] : 1);
		requestData.PutInt("area_clear_all", MapArchive.allAreaClear ? 1 : 0);
		
		PlayerNetwork.UpdatePlayer(requestData, UpdatePlayerResult);
	}
	
	private static void UpdatePlayerResult(bool success,int wpRank,int errCode){
		if(success){
			// Recording the time here restarts the interval that IsNeedUpdate measures; a failed
			// update leaves it unchanged, so the update stays due.
			PersonalInfoMgr.lastUpdateTime = Utility.GetCurrentFileTime();
			PlayerManager pm = GO.Get<PlayerManager>();
			pm.localPlayer.wpRank = wpRank;
			pm.SavePlayerData();
			PersistValue.SetBool("NEED_UPATE",false);
			Logger.Log("Update to server success.");
		} else {
			Logger.Log("Update to server failed.");
			// That error code brings up the need-update prompt.
			if(errCode == PlayerNetwork.ERR_CLIENT_NEED_UPDATE){
				GlobalUI.ShowNeedUpdate();
			}
		}
		
		if(m_UpdateCallback != null){
			m_UpdateCallback(success,wpRank,errCode);
			m_UpdateCallback = null;
		}
	}
	
	
	
	/**
	 * 创建角色信息发到服务器中
	 */
	public static void CreatePlayerToServer(string name, CreatePlayerDelegate callback)
	{
		m_CreateCallback = callback;
		m_Name = name;
		
		Player player = GO.Get<PlayerManager>().localPlayer;
		MObject requestData = new MObject();
		requestData.PutString("name",m_Name);
		requestData.PutInt("level",player.level);
		requestData.PutInt("gender", player.gender == WWData.PlayerGender.MALE ? 0 : 1);
		requestData.PutInt("gold", player.gold);
		requestData.PutInt("crystal", player.crystal);
		requestData.PutInt("show_hat",player.showHat ? 1 : 0);
		requestData.PutInt("wizard_point",player.wizardPoint);
		requestData.PutInt("current_pet",player.pet.id);
		requestData.PutInt("pet_evo_level",player.pet.boostLevel);
		requestData.PutObject("item_list", PlayerItem.GetJsonObject(player.items));
		requestData.PutString("spell_list", SpellDatabase.BuildString(player.spells));
		requestData.PutString("victory_battle_count", player.victoryBattleCount.ToString());
		requestData.PutString("total_battle_count", player.totalBattleCount.ToString());
		requestData.PutString("udid", player.userId);
		requestData.PutString("sys_lang",Device.systemLanguage);
		
		PlayerNetwork.CreatePlayer(requestData, CreatePlayerResult);
	}
	
	private static void CreatePlayerResult(string magicCode,int errCode){
		// The name and code are stored and saved only when a magic code came back.
		if(!string.IsNullOrEmpty(magicCode)){
			PlayerManager pm = GO.Get<PlayerManager>();
			pm.localPlayer.nickName = m_Name;
			pm.localPlayer.magicCode = magicCode;
			pm.SavePlayerData();
		}
		
		if(m_CreateCallback != null){
			m_CreateCallback(magicCode,errCode);
			m_CreateCallback = null;
			// m_Name is cleared only when a callback was given.
			m_Name = String.Empty;
		}
	}
}
