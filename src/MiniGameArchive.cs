using System;
using System.Collections.Generic;

namespace WWData
{
	// The mini games' spawn times, saved by MiniGame.
	[Serializable]
	public class MiniGameArchive
	{
		public List<MiniGameData> data;
	}

	[Serializable]
	public class MiniGameData
	{
		public string homeOwnerMagicCode;
		public int gameId;
		// file time (Utility.GetCurrentFileTime)
		public long lastSpawnTime;
	}
}
