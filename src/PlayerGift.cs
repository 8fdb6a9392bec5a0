/*
 * Holds a gift's id, kind, amount and creation date, and maps its kind to a localization key by
 * enum position.
 */
using System;

public class PlayerGift
{
	public enum Type
	{
		Unknow,
		Gold,
		Crystal,
		Level,
	};

	public int id;
	public Type type;
	public int count;
	public string createDate;

	string[] kTypeNameKey = {
		string.Empty,
		"LOC_COIN",
		"LOC_CRYSTAL",
		"LOC_LEVEL",
	};

	public string GetTypeNameKey()
	{
		return kTypeNameKey[(int)type];
	}
}
