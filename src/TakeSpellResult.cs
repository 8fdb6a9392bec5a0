// Outcome of Creature.TakeSpell.
public enum TakeSpellResult
{
	APPLYED,
	RESIST_BY_PET,
	RESIST_BY_PLAYER,
}
