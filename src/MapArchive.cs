using System;
using System.Collections.Generic;

/// <summary>
/// Map progress kept across runs: the last unlocked area, the spots open to play next, and
/// whether every area is clear. Changes are kept by SaveAll.
/// </summary>
public static class MapArchive
{
	[Serializable]
	public class Archive
	{
		public int lastUnlockedArea;
		public bool allAreaClear;
		public List<int> unlockedSpots;
	}

	public static int lastUnlockedArea = 1;
	public static bool allAreaClear = false;
	public static List<int> unlockedSpots = NewSpots();

	// A new game opens area 1 with its spot 1.
	private static List<int> NewSpots()
	{
		return new List<int> { 1 };
	}

	public static void LoadAll()
	{
		Archive a = SaveGame.LoadObject(SaveGame.mapArchivePath, typeof(Archive)) as Archive;
		if (a != null)
		{
			lastUnlockedArea = a.lastUnlockedArea;
			allAreaClear = a.allAreaClear;
			unlockedSpots = a.unlockedSpots ?? new List<int>();
		}
		else
		{
			lastUnlockedArea = 1;
			allAreaClear = false;
			unlockedSpots = NewSpots();
		}
	}

	public static void SaveAll()
	{
		Archive a = new Archive();
		a.lastUnlockedArea = lastUnlockedArea;
		a.allAreaClear = allAreaClear;
		a.unlockedSpots = unlockedSpots;
		SaveGame.SaveObject(a, SaveGame.mapArchivePath);
	}
}
