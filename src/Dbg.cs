using UnityEngine;

// Debug checks.
public static class Dbg
{
	private static float ms_ProfileStart;

	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Logger.Log("Assertion failed: " + message, LogLevel.ERROR);
		}
	}

	// Marks the start of a timed stretch (a level load) in the log.
	public static void ProfilerStart()
	{
		ms_ProfileStart = Time.realtimeSinceStartup;
		Logger.Log("Profiler start at " + ms_ProfileStart + "s");
	}
}
