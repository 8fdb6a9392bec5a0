// What a treasure box on a map spot held.
public enum TreasureType
{
	Gold,
	Crystal,
	HP,
	Trap,
	AtkBuff,
}
