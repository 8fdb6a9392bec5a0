using System;
using System.Collections.Generic;

// Player data as the save file and the server carry it.
namespace WWData
{
	// Sent to the server as 0 and 1.
	public enum PlayerGender
	{
		MALE = 0,
		FEMALE = 1,
	}

	[Serializable]
	public class PlayerUnitedData
	{
		public string udid;
		public string magicCode;
		public string nickName;
		public PlayerGender gender;
		public int level;
		public int wizardPoint;
		public bool showHat;
		public int victoryBattleCount;
		public int totalBattleCount;
		public int wpRank;
		public int currentPet;
		public int petBoostLevel;
		public int gold;
		public int crystal;
		public int exp;
		public int energy;
		public int stamina;
		public int huntChance;
		public int health;
		// indexed by SpecialItem.Type
		public List<int> specialItemCounts;
		// first: SpecialItem.Type, second: charges left
		public List<IntValuePair> battleBoostItems;
		// spell id and level pairs
		public List<int> spells;
		public List<ItemData> items;
		public List<GemData> gems;
	}

	[Serializable]
	public class IntValuePair
	{
		public int first;
		public int second;
	}

	[Serializable]
	public class ItemData
	{
		public int itemId;
		public bool weared;
		// gem id for each slot, -1 for an empty slot
		public List<int> gems;
	}

	[Serializable]
	public class GemData
	{
		public int gemId;
		public int count;
	}
}
