// Severity for Logger.Log.
public enum LogLevel
{
	MESSAGE,
	WARNNING,
	ERROR,
}
