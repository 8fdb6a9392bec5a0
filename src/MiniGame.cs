/*
 * Tracks, per home owner code and game id, when a mini game last spawned, so callers can decide
 * whether it may spawn again and can draw a random award. Load fills the shared static archive
 * from disk, ShouldGameRespawn reads it, and Save stamps the current time and writes the whole
 * archive back. Until Load or a Save has run the archive is null, so every game counts as ready to
 * respawn.
 */
using System;
using System.Collections.Generic;
using WWData;

[Serializable]
public class ProbObject {
	public float probability;
}

public class MiniGame
{
	public static readonly float kSpawnBookInterval = 600f;
	/// <summary>
	/// 86400 seconds, one day; ShouldGameRespawn uses it for every game id other than
	/// kPickBookGame.
	/// </summary>
	public static readonly float kSpawnVisitRewardInterval = 3600f * 24;
	public static readonly int kPickBookGame = 1;
	public static readonly int kVisitGame = 2;
	
	public class AwardItem : ProbObject {
		public AwardItemType type;
		public int[] numbers;
	}
	
	public enum AwardItemType {
		GOLD,
		CRYSTAL,
		EXP,
		STAMINA
	}
	
	/// <summary>
	/// The weights sum to 1.0; the second entry sets no type, so it takes the enum default GOLD.
	/// </summary>
	public static readonly AwardItem[] kAwardItems = {
		new AwardItem() { type = AwardItemType.EXP, probability = 0.40f,numbers = new int[]{100,50,30,20,10} },
		new AwardItem() { probability = 0.40f, numbers = new int[]{50,30,20,10} },
		new AwardItem() { type = AwardItemType.CRYSTAL, probability = 0.02f, numbers = new int[]{1} },
		new AwardItem() { type = AwardItemType.STAMINA, probability = 0.18f, numbers = new int[]{1} }
	};
	
	private static MiniGameArchive m_GameArchive;
	
	public static bool ShouldGameRespawn(string mc,int gameId)
	{
		if(m_GameArchive != null && m_GameArchive.data != null){
			// Only the first matching record is read; any later duplicates are ignored.
			List<MiniGameData> matches = m_GameArchive.data.FindAll((MiniGameData i)=>{
				return i.homeOwnerMagicCode == mc && i.gameId == gameId;
			});
			if(matches.Count > 0){
				MiniGameData gameData = matches[0];
				
				DateTime startTime = Utility.ToDateTime(gameData.lastSpawnTime);
				TimeSpan ts = Utility.GetCurrentTime().Subtract(startTime);
				
				// Example: a book game that spawned 300 seconds ago gives 300 < 600, so it returns
				// false; after 600 or more seconds it returns true.
				float interval = gameId == kPickBookGame ? kSpawnBookInterval : kSpawnVisitRewardInterval;
				if(ts.TotalSeconds < interval){
					return false;
				}
			}
		}
		
		return true;
	}
	
	public static AwardItem RandomAwardItem(){
		// The static table is copied into a fresh list on every draw rather than passed in
		// directly.
		return Utility.RangeProbTest(new List<AwardItem>(kAwardItems));
	}
	
	public static void Save(string magicCode,int gameId){
		if(m_GameArchive == null){
			m_GameArchive = new MiniGameArchive();
		}
		
		if(m_GameArchive.data == null){
			m_GameArchive.data = new List<MiniGameData>();
		}
		
		List<MiniGameData> matches = m_GameArchive.data.FindAll((MiniGameData i)=>{
			return i.homeOwnerMagicCode == magicCode && i.gameId == gameId;
		});
		MiniGameData gameData = null;
		// The record is created on the first save for this pair, so later saves only update its
		// timestamp.
		if(matches.Count == 0){
			gameData = new MiniGameData(){
				homeOwnerMagicCode = magicCode,
				gameId = gameId
			};
			m_GameArchive.data.Add(gameData);
		} else {
			gameData = matches[0];
		}
		gameData.lastSpawnTime = Utility.GetCurrentFileTime();
		
		SaveGame.SaveObject(m_GameArchive,SaveGame.miniGameArchivePath);
	}
	
	public static void Load(){
		// This replaces the archive outright; a result that is not a MiniGameArchive leaves it
		// null.
		m_GameArchive = SaveGame.LoadObject(SaveGame.miniGameArchivePath,typeof(MiniGameArchive)) as MiniGameArchive;
	}
	
}
