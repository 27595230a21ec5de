// Part of the Unity engine stand-in: UnityEngine.GameObject, a scene object holding a Transform and its components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Template;		// prefab template: never active, never woken, survives level loads
		internal bool m_KeepOnLoad;		// DontDestroyOnLoad
		internal bool m_Dying;			// being destroyed right now

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		/// A new object in the scene, with a Transform.
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.s_Objects.Add(this);
		}

		/// A bare object for Instantiate: no Transform yet and not in the scene.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return !m_Template && !m_Destroyed && !m_Dying && m_ActiveSelf && ParentActive(true); }
		}

		/// Active as far as the active flags go, leaving the prefab mark aside (used when searching components).
		internal bool activeIgnoringTemplate
		{
			get { return !m_Destroyed && !m_Dying && m_ActiveSelf && ParentActive(false); }
		}

		bool ParentActive(bool withTemplate)
		{
			Transform p = m_Transform != null ? m_Transform.m_Parent : null;
			if ((object)p == null) return true;
			return withTemplate ? p.gameObject.activeInHierarchy : p.gameObject.activeIgnoringTemplate;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.SyncHierarchy(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// Adds the component (and the ones its [RequireComponent] asks for); Awake and OnEnable run at
		/// once on an active object.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type != null && !req.m_Type.IsAbstract && GetComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		/// The first component of the type on this object or below it, active objects only.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// This object's and its descendants' components of the type, depth first; inactive objects only
		/// when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeIgnoringTemplate) return;
			foreach (Component c in go.m_Components)
			{
				if (c is T) found.Add((T)(object)c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		/// The first active object with the name.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }

		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, true, options); }

		public void SendMessageUpwards(string methodName) { Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { Messages.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Upwards(this, methodName, null, false, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Upwards(this, methodName, value, true, options); }

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
