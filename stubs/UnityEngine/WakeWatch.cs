// Part of the Unity engine stand-in: how the animation, sound and particle components notice that their object woke up.
namespace UnityEngine
{
	/// Engine components get no OnEnable call, so they look for themselves, on each engine tick and
	/// when a script asks whether they play: "woke" means active now but not at the last look (the
	/// first look, or a frame passed without a tick because the object was off). Then
	/// playAutomatically / playOnAwake act, before the script's own commands. A component a script
	/// adds at run time is awake at once, as after Unity's AddComponent (its clip is not set yet);
	/// one made by a scene builder or Instantiate wakes at its first look, with its values in place.
	internal struct WakeWatch
	{
		/// Called from the component's constructor.
		public void Born()
		{
			if (Engine.s_Hold > 0) return;
			Touch();
			m_EverSeen = true;
		}

		bool m_Seen;
		int m_LastFrame;
		bool m_EverSeen;

		/// True when the component is active now and was not at its last look.
		public bool Check(Component c, bool enabled)
		{
			if (!enabled || c.gameObject == null || !c.gameObject.activeInHierarchy)
			{
				m_Seen = false;
				return false;
			}
			int frame = Time.s_FrameCount;
			bool woke = !m_Seen || m_LastFrame < frame - 1;
			m_Seen = true;
			m_LastFrame = frame;
			return woke;
		}

		/// True when it woke before (the object was turned off and on again).
		public bool wokeBefore { get { return m_EverSeen; } }

		public void MarkWoken() { m_EverSeen = true; }

		/// A script's command counts as a look: no automatic start follows it.
		public void Touch()
		{
			m_Seen = true;
			m_LastFrame = Time.s_FrameCount;
		}

		/// A clone wakes on its own.
		public void Forget()
		{
			m_Seen = false;
			m_EverSeen = false;
		}
	}
}
