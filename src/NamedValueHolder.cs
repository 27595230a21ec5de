using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named int, float and bool values kept per context, so that users of the same names in
/// different contexts do not collide. A value never set reads as 0, 0f or false.
/// </summary>
public class NamedValueHolder
{
	private string _context = string.Empty;
	private Dictionary<string, Dictionary<string, object>> _values = new Dictionary<string, Dictionary<string, object>>();

	public void SetValueContext(string context)
	{
		_context = context;
	}

	public int GetInt(string key)
	{
		object value = GetValue(key);
		return value is int ? (int)value : 0;
	}

	public void SetInt(string key, int value)
	{
		GetContextValues()[key] = value;
	}

	public float GetFloat(string key)
	{
		object value = GetValue(key);
		return value is float ? (float)value : 0f;
	}

	public void SetFloat(string key, float value)
	{
		GetContextValues()[key] = value;
	}

	public bool GetBool(string key)
	{
		object value = GetValue(key);
		return value is bool ? (bool)value : false;
	}

	public void SetBool(string key, bool value)
	{
		GetContextValues()[key] = value;
	}

	/// <summary>
	/// Forgets every value of every context.
	/// </summary>
	public void ClearAllData()
	{
		_values.Clear();
	}

	private object GetValue(string key)
	{
		object value;
		GetContextValues().TryGetValue(key, out value);
		return value;
	}

	private Dictionary<string, object> GetContextValues()
	{
		Dictionary<string, object> values;
		if (!_values.TryGetValue(_context, out values))
		{
			values = new Dictionary<string, object>();
			_values[_context] = values;
		}
		return values;
	}
}
