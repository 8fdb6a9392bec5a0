// Languages of the string table; the names match its language keys.
public enum LocalLanguage
{
	CN,
	EN,
}
