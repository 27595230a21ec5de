using UnityEngine;
using System.Reflection;

/// <summary>
/// One int, float or string value edited in the inspector, with its kind; used for listener
/// parameters, product data and settings defaults.
/// </summary>
[System.Serializable]
public class GenericVariable
{
	public SettingsControlType type;
	public int intValue;
	public float floatValue;
	public string stringValue;

	public GenericVariable()
	{
	}

	/// <summary>
	/// A variable of the kind of a method parameter (int, float or string).
	/// </summary>
	public GenericVariable(ParameterInfo info)
	{
		if (info.ParameterType == typeof(float))
		{
			type = SettingsControlType.Float;
		}
		else if (info.ParameterType == typeof(string))
		{
			type = SettingsControlType.String;
		}
		else
		{
			type = SettingsControlType.Int;
		}
	}

	/// <summary>
	/// The value of the stored kind, boxed as exactly that type.
	/// </summary>
	public object GetValue()
	{
		switch (type)
		{
			case SettingsControlType.Float:
				return floatValue;
			case SettingsControlType.String:
				return stringValue;
			default:
				return intValue;
		}
	}

	public GenericVariable Clone()
	{
		return (GenericVariable)MemberwiseClone();
	}
}
