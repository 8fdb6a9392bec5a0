// A battle against a map monster or against another player.
public enum BattleType
{
	PVE,
	PVP,
}
