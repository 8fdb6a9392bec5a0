using System;

/// <summary>
/// Settings and clocks of this device, kept across runs: each change is saved at once.
/// Times are file times (Utility.GetCurrentFileTime).
/// </summary>
public static class PersonalInfoMgr
{
	[Serializable]
	public class Info
	{
		public bool soundOff;
		public long lastUpdateTime;
		public long lastRegenEnergyTime;
		public long lastRegenStaminaTime;
	}

	private static Info ms_Info = new Info();
	private static bool ms_Loaded;

	public static bool loaded
	{
		get { return ms_Loaded; }
	}

	public static bool soundOff
	{
		get { return ms_Info.soundOff; }
		set { ms_Info.soundOff = value; Save(); }
	}

	public static long lastUpdateTime
	{
		get { return ms_Info.lastUpdateTime; }
		set { ms_Info.lastUpdateTime = value; Save(); }
	}

	public static long lastRegenEnergyTime
	{
		get { return ms_Info.lastRegenEnergyTime; }
		set { ms_Info.lastRegenEnergyTime = value; Save(); }
	}

	public static long lastRegenStaminaTime
	{
		get { return ms_Info.lastRegenStaminaTime; }
		set { ms_Info.lastRegenStaminaTime = value; Save(); }
	}

	// Reads the saved info, or starts from defaults when there is none.
	public static void Load()
	{
		ms_Info = SaveGame.LoadObject(SaveGame.personalInfoPath, typeof(Info)) as Info;
		if (ms_Info == null)
		{
			ms_Info = new Info();
		}
		ms_Loaded = true;
	}

	private static void Save()
	{
		SaveGame.SaveObject(ms_Info, SaveGame.personalInfoPath);
	}
}
