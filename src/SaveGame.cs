using System;
using System.IO;
using UnityEngine;
using WWDataSerializer;

/// <summary>
/// Save files under Application.persistentDataPath, read back into the given type.
/// </summary>
public static class SaveGame
{
	public static string playerDataPath { get { return FilePath("player.dat"); } }
	public static string miniGameArchivePath { get { return FilePath("minigame.dat"); } }
	public static string personalInfoPath { get { return FilePath("personal.dat"); } }
	public static string mapArchivePath { get { return FilePath("map.dat"); } }
	public static string petArchivePath { get { return FilePath("pets.dat"); } }

	// Worked out at each use, since the data folder can change while the game runs.
	private static string FilePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static void SaveObject(object obj, string path)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllText(path, DataSerializer.Serialize(obj));
	}

	// null when the file is missing or can't be read as that type
	public static object LoadObject(string path, Type type)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			return DataSerializer.Deserialize(File.ReadAllText(path), type);
		}
		catch (Exception e)
		{
			Logger.Log("Can't load " + path + ": " + e.Message, LogLevel.ERROR);
			return null;
		}
	}
}
