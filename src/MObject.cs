using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A JSON object for the server protocol over the dictionary MiniJSON reads and writes.
/// MiniJSON gives numbers as long or double, and the server may send them as strings:
/// GetInt takes all of these.
/// </summary>
public class MObject
{
	private Dictionary<string, object> m_Data;

	public MObject() : this(new Dictionary<string, object>())
	{
	}

	public MObject(Dictionary<string, object> data)
	{
		m_Data = data ?? new Dictionary<string, object>();
	}

	public void PutString(string key, string value)
	{
		m_Data[key] = value;
	}

	public void PutInt(string key, int value)
	{
		m_Data[key] = value;
	}

	public void PutObject(string key, object value)
	{
		m_Data[key] = value;
	}

	// null when missing
	public string GetString(string key)
	{
		object value = GetObject(key);
		return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// 0 when missing or not a number
	public int GetInt(string key)
	{
		object value = GetObject(key);
		if (value == null)
		{
			return 0;
		}
		if (value is string)
		{
			double d;
			if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return (int)d;
			}
			return 0;
		}
		if (value is double || value is float)
		{
			return (int)Convert.ToDouble(value);
		}
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	// the raw value (Dictionary<string, object>, List<object>, long, double, string, bool), null when missing
	public object GetObject(string key)
	{
		object value;
		return m_Data.TryGetValue(key, out value) ? value : null;
	}

	public Dictionary<string, object> GetData()
	{
		return m_Data;
	}
}
