using UnityEngine;
using System.Reflection;

/// <summary>
/// Calls an instance method, public or not, chosen by name and by the arguments given.
/// </summary>
public static class Reflection
{
	public static object CallFunctionByName(object target, string method, object[] args)
	{
		if (args == null)
		{
			args = new object[0];
		}
		MethodInfo info = FindMethod(target.GetType(), method, args);
		if (info == null)
		{
			Debug.LogError("No method " + method + " with " + args.Length + " matching arguments on " + target.GetType().Name);
			return null;
		}
		return info.Invoke(target, args);
	}

	public static string CallFunctionByNameReturnString(object target, string method, object[] args)
	{
		object result = CallFunctionByName(target, method, args);
		return result == null ? null : result.ToString();
	}

	/// <summary>
	/// The first method of that name, on the type or a base type, whose parameters take the
	/// arguments in count and type.
	/// </summary>
	private static MethodInfo FindMethod(System.Type type, string method, object[] args)
	{
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		for (System.Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo info in t.GetMethods(flags))
			{
				if (info.Name == method && Accepts(info.GetParameters(), args))
				{
					return info;
				}
			}
		}
		return null;
	}

	private static bool Accepts(ParameterInfo[] parameters, object[] args)
	{
		if (parameters.Length != args.Length)
		{
			return false;
		}
		for (int i = 0; i < args.Length; i++)
		{
			System.Type p = parameters[i].ParameterType;
			if (args[i] == null ? (p.IsValueType && System.Nullable.GetUnderlyingType(p) == null) : !p.IsInstanceOfType(args[i]))
			{
				return false;
			}
		}
		return true;
	}
}
