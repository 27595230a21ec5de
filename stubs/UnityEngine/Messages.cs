// Part of the Unity engine stand-in: SendMessageOptions and the delivery of SendMessage / BroadcastMessage / SendMessageUpwards.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// Calls the named method (public or not) on every script of an active object. A method with one
	/// parameter gets the value when it fits; a method without parameters is called and the value dropped.
	internal static class Messages
	{
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = go.activeInHierarchy && Deliver(go, methodName, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, methodName);
		}

		internal static void Broadcast(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = BroadcastTree(go, methodName, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, methodName);
		}

		static bool BroadcastTree(GameObject go, string methodName, object value, bool hasValue)
		{
			if (!go.activeInHierarchy) return false;
			bool received = Deliver(go, methodName, value, hasValue);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (BroadcastTree(child.gameObject, methodName, value, hasValue)) received = true;
			}
			return received;
		}

		internal static void Upwards(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
			{
				if (t.gameObject.activeInHierarchy && Deliver(t.gameObject, methodName, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, methodName);
		}

		static void NoReceiver(GameObject go, string methodName)
		{
			Engine.Error("SendMessage " + methodName + " has no receiver! (object '" + go.name + "')");
		}

		/// Calls the method on each script of the object that has it; true if any has it.
		static bool Deliver(GameObject go, string methodName, object value, bool hasValue)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo[] methods = Find(mb.GetType(), methodName);
				if (methods.Length == 0) continue;
				found = true;
				MethodInfo chosen = null;
				object[] args = null;
				if (hasValue)
				{
					foreach (MethodInfo m in methods)
					{
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1 && Fits(ps[0].ParameterType, value))
						{
							chosen = m;
							args = new object[] { value };
							break;
						}
					}
				}
				if (chosen == null)
				{
					foreach (MethodInfo m in methods)
					{
						if (m.GetParameters().Length == 0)
						{
							chosen = m;
							break;
						}
					}
				}
				if (chosen == null)
				{
					Engine.Error("Failed to call function " + methodName + " of class " + mb.GetType().Name + " (no overload takes the value given)");
					continue;
				}
				Engine.Call(mb, chosen, args);
			}
			return found;
		}

		static bool Fits(Type parameterType, object value)
		{
			if (value == null) return !parameterType.IsValueType;
			return parameterType.IsInstanceOfType(value);
		}

		/// The methods of the name declared below MonoBehaviour, an override counted once.
		internal static MethodInfo[] Find(Type type, string methodName)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Cache[type] = byName;
			}
			MethodInfo[] methods;
			if (byName.TryGetValue(methodName, out methods)) return methods;

			List<MethodInfo> found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.ContainsGenericParameters) continue;
					bool hidden = false;
					foreach (MethodInfo seen in found)
					{
						if (SameParameters(seen, m)) hidden = true;
					}
					if (!hidden) found.Add(m);
				}
			}
			methods = found.ToArray();
			byName[methodName] = methods;
			return methods;
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters();
			ParameterInfo[] pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++)
			{
				if (pa[i].ParameterType != pb[i].ParameterType) return false;
			}
			return true;
		}
	}
}
