using System.Collections;

public enum GameEventType
{
	STOP_BGM,
	PLAY_BGM,
	LEVEL_DID_LOAD,
	BATTLE_START,
	BATTLE_END,
	GUI_PLAYER_INFO_UPDATE,
	EFFECT_FROST_START,
	EFFECT_FROST_END,
	EFFECT_STUN_START,
	EFFECT_STUN_END,
	HUD_HEALTH,
	HUD_DAMAGE,
}

/// <summary>
/// An event and its arguments, given as key/value pairs in order, e.g. "player", true,
/// "amount", 5.
/// </summary>
public class GameEvent
{
	public GameEventType type;
	public Hashtable data = new Hashtable();

	public GameEvent(GameEventType type, params object[] args)
	{
		Dbg.Assert(args.Length % 2 == 0, "GameEvent arguments must be key/value pairs");

		this.type = type;
		for (int i = 0; i < args.Length / 2; i++)
		{
			data[args[i * 2]] = args[i * 2 + 1];
		}
	}
}
