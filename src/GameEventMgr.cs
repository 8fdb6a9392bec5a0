using System.Collections.Generic;

// Returns true to pass the event on to the next handler, false to stop it there.
public delegate bool GameEventHandler(GameEvent evt);

/// <summary>
/// Sends game events to the registered handlers in order of registration.
/// </summary>
public static class GameEventMgr
{
	private static List<GameEventHandler> ms_Handlers = new List<GameEventHandler>();

	public static void RegisterHandler(GameEventHandler handler)
	{
		if (!ms_Handlers.Contains(handler))
		{
			ms_Handlers.Add(handler);
		}
	}

	public static void RemoveHandler(GameEventHandler handler)
	{
		ms_Handlers.Remove(handler);
	}

	public static void Fire(GameEventType type)
	{
		Fire(new GameEvent(type));
	}

	public static void Fire(GameEventType type, params object[] args)
	{
		Fire(new GameEvent(type, args));
	}

	public static void Fire(GameEvent evt)
	{
		// A handler may add or remove handlers while the event runs: go over a copy and skip
		// the ones removed meanwhile.
		GameEventHandler[] handlers = ms_Handlers.ToArray();
		foreach (GameEventHandler handler in handlers)
		{
			if (!ms_Handlers.Contains(handler))
			{
				continue;
			}
			if (!handler(evt))
			{
				break;
			}
		}
	}
}
