// Part of the Unity engine stand-in: what Object.Instantiate does (a copy of what Unity would serialize, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// Copies a GameObject tree with its components, or a single asset. Scripts get their public and
	/// [SerializeField] fields of serializable types; engine components get all their fields. References to
	/// objects inside the copied tree point at the copies; [Serializable] values, arrays and lists are copied.
	internal static class Cloner
	{
		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		/// <summary>
		/// Unity's serializer stops at a depth of 10; here CopyValue stops after 8 nested levels,
		/// so a deeper class value comes out null and a deeper struct is shared as is.
		/// </summary>
		const int MaxDepth = 8;

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component originalComponent = original as Component;
			GameObject root = original as GameObject;
			if (originalComponent != null) root = originalComponent.gameObject;
			if (root == null) return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject copy;
			Engine.s_Hold++;
			try
			{
				copy = CopyTree(root, null, map, copies);
				copy.name = root.name + "(Clone)";
				if (root.m_Template) copy.m_ActiveSelf = true;
				Transform t = copy.m_Transform;
				t.m_LocalPosition = placed ? position : root.m_Transform.position;
				t.m_LocalRotation = placed ? rotation : root.m_Transform.rotation;

				foreach (KeyValuePair<Object, Object> pair in map)
				{
					Component from = pair.Key as Component;
					if (from == null || from is Transform) continue;
					Component to = (Component)pair.Value;
					if (from is Behaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
					CopyFields(from, to, map, 0);
				}
				foreach (Component c in copies)
				{
					ICloneHook hook = c as ICloneHook;
					if (hook == null) continue;
					try { hook.OnCloned(); }
					catch (Exception e) { Engine.Report(e); }
				}
				foreach (Component c in copies) Engine.ComponentAdded(c);
			}
			finally
			{
				Engine.s_Hold--;
			}
			Engine.FlushWakes();
			return originalComponent != null ? map[originalComponent] : copy;
		}

		/// A copy of each object of the tree and its components (made through their constructors), in the
		/// scene but not woken yet.
		static GameObject CopyTree(GameObject from, GameObject parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject to = new GameObject(from.name, true);
			to.tag = from.tag;
			to.layer = from.layer;
			to.m_ActiveSelf = from.m_ActiveSelf;
			map[from] = to;
			foreach (Component c in from.m_Components)
			{
				Transform ft = c as Transform;
				if (ft != null)
				{
					Transform tt = new Transform();
					tt.m_LocalPosition = ft.m_LocalPosition;
					tt.m_LocalRotation = ft.m_LocalRotation;
					tt.m_LocalScale = ft.m_LocalScale;
					to.m_Transform = tt;
					to.Attach(tt);
					map[ft] = tt;
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				to.Attach(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			if (parent != null)
			{
				to.m_Transform.m_Parent = parent.m_Transform;
				parent.m_Transform.m_Children.Add(to.m_Transform);
			}
			Engine.s_Objects.Add(to);
			foreach (Transform child in from.m_Transform.m_Children)
			{
				CopyTree(child.gameObject, to, map, copies);
			}
			return to;
		}

		/// Materials, textures and other assets: a new object with the fields copied.
		static Object CloneAsset(Object original)
		{
			Type type = original.GetType();
			Object copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type));
			CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
			if (copy.m_InstanceId == 0) copy.m_InstanceId = Object.NextId();
			copy.name = original.name + "(Clone)";
			ICloneHook hook = copy as ICloneHook;
			if (hook != null) hook.OnCloned();
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in FieldsOf(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (type.IsArray)
			{
				Array from = (Array)value;
				Type element = type.GetElementType();
				if (from.Rank != 1) return value;
				if (element.IsPrimitive || element.IsEnum || element == typeof(string) || (element.IsValueType && element.Assembly == s_EngineAssembly))
					return from.Clone();
				Array to = Array.CreateInstance(element, from.Length);
				for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), map, depth), i);
				return to;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList to = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) to.Add(CopyValue(item, map, depth));
				return to;
			}
			if (IsCopiedByValue(type))
			{
				if (depth >= MaxDepth) return type.IsValueType ? value : null;
				object copy;
				if (type.IsValueType) copy = s_MemberwiseClone.Invoke(value, null);
				else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) copy = Activator.CreateInstance(type, true);
				else copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		/// [Serializable] classes and structs of the game, and the engine's own plain classes (not objects).
		static bool IsCopiedByValue(Type type)
		{
			if (typeof(Delegate).IsAssignableFrom(type) || typeof(YieldInstruction).IsAssignableFrom(type)) return false;
			if (type.Assembly == s_EngineAssembly) return !type.IsValueType;
			return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
		}

		/// The fields to copy: all instance fields of engine types, what Unity serializes of the game's types;
		/// the base classes Object, Component, Behaviour and MonoBehaviour are left out.
		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool all = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (all || IsSerialized(f)) list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializedType(f.FieldType);
		}

		static bool IsSerializedType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializedElement(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedElement(type.GetGenericArguments()[0]);
			if (type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
			if (type.Assembly == s_EngineAssembly) return true;
			return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
				&& !type.IsAbstract && !type.IsGenericType;
		}

		static bool IsSerializedElement(Type element)
		{
			if (element.IsArray || (element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>))) return false;
			return IsSerializedType(element);
		}
	}
}
