// Who a creature is in battle: the local or a remote player, or a monster.
public enum CreatureType
{
	REMOTE_PLAYER,
	PLAYER,
	MONSTER,
}
