// Part of the Unity engine stand-in: UnityEngine.Animation and AnimationState (legacy clips played in time, events sent, curves applied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal Animation m_Animation;
		internal AnimationClip m_Clip;
		string m_Name;
		bool m_Enabled;
		internal bool m_FireFromStart;
		internal int m_StartFrame = -1;
		// Default: the Animation's, else the clip's, else Once.
		internal WrapMode m_WrapMode;

		public float speed = 1f;
		/// Seconds into the clip; looping states count on past the length.
		public float time;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_Name = name;
			m_WrapMode = clip.wrapMode;
		}

		internal AnimationState CopyFor(Animation animation)
		{
			AnimationState copy = (AnimationState)MemberwiseClone();
			copy.m_Animation = animation;
			return copy;
		}

		public string name { get { return m_Name; } }
		public float length { get { return m_Clip.length; } }

		/// An enabled state plays.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value && !m_Enabled)
				{
					m_FireFromStart = true;
					m_StartFrame = Time.s_FrameCount;
				}
				m_Enabled = value;
			}
		}

		internal WrapMode effectiveWrapMode
		{
			get
			{
				if (m_WrapMode != WrapMode.Default) return m_WrapMode;
				if (m_Animation.wrapMode != WrapMode.Default) return m_Animation.wrapMode;
				if (m_Clip.wrapMode != WrapMode.Default) return m_Clip.wrapMode;
				return WrapMode.Once;
			}
		}

		/// The time inside the clip that the state shows now.
		internal float localTime
		{
			get
			{
				float l = length;
				switch (effectiveWrapMode)
				{
					case WrapMode.Loop: return l > 0f ? Mathf.Repeat(time, l) : 0f;
					case WrapMode.PingPong: return l > 0f ? Mathf.PingPong(time, l) : 0f;
					default: return Mathf.Clamp(time, 0f, l);
				}
			}
		}
	}

	/// Plays legacy clips in scaled time. Once clips stop at their end and rewind; Loop and PingPong
	/// go on; ClampForever holds the last frame and keeps playing. Events are sent by message to this
	/// object as the playhead passes them, and clip curves set script fields.
	public sealed class Animation : Behaviour, IEngineTick, ICloneHook, IEnumerable
	{
		WakeWatch m_Wake;

		AnimationClip m_Clip;
		bool m_PlayAutomatically = true;
		WrapMode m_WrapMode = WrapMode.Default;
		List<AnimationState> m_States = new List<AnimationState>();
		// Changes whenever playback is restarted or stopped, so events in flight know to stop.
		int m_PlayId;

		public Animation() { m_Wake.Born(); }

		/// The default clip, played by Play() and on enable when playAutomatically is set.
		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		/// Setting it sets the wrap mode of every state.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState s in m_States) s.m_WrapMode = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				Wake();
				foreach (AnimationState s in m_States) if (s.enabled) return true;
				return false;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.name == name) return s;
				return null;
			}
		}

		/// Adds the clip as a state named newName, replacing a state of that name.
		public void AddClip(AnimationClip clip, string newName)
		{
			int index = m_States.FindIndex(s => s.name == newName);
			AnimationState state = new AnimationState(this, clip, newName);
			if (m_WrapMode != WrapMode.Default) state.m_WrapMode = m_WrapMode;
			if (index >= 0) m_States[index] = state;
			else m_States.Add(state);
		}

		/// Plays the default clip (adding it as a state if it is not one yet).
		public bool Play()
		{
			m_Wake.Touch();
			if (m_Clip == null) return false;
			AnimationState state = m_States.Find(s => s.m_Clip == m_Clip);
			if (state == null)
			{
				AddClip(m_Clip, m_Clip.name);
				state = this[m_Clip.name];
			}
			return Play(state);
		}

		/// Stops the other states and plays this one; a state that is already playing goes on
		/// where it is.
		public bool Play(string animation)
		{
			m_Wake.Touch();
			AnimationState state = this[animation];
			if (state == null) return false;
			return Play(state);
		}

		bool Play(AnimationState state)
		{
			m_PlayId++;
			foreach (AnimationState s in m_States)
			{
				if (s != state && s.enabled) { s.enabled = false; s.time = 0f; }
			}
			if (!state.enabled)
			{
				// A finished state starts again from its beginning (the end, when playing backwards).
				if (state.speed < 0f && state.time <= 0f) state.time = state.length;
				else if (state.speed >= 0f && state.time >= state.length && state.effectiveWrapMode != WrapMode.Loop && state.effectiveWrapMode != WrapMode.PingPong) state.time = 0f;
				state.enabled = true;
			}
			return true;
		}

		/// Stops every state and rewinds it.
		public void Stop()
		{
			m_Wake.Touch();
			m_PlayId++;
			foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			m_Wake.Touch();
			AnimationState s = this[name];
			if (s == null) return;
			m_PlayId++;
			s.enabled = false;
			s.time = 0f;
		}

		/// Puts every state back to its start.
		public void Rewind()
		{
			m_PlayId++;
			foreach (AnimationState s in m_States) { s.time = 0f; s.m_FireFromStart = true; }
		}

		/// Applies the playing states at their current time without moving on.
		public void Sample()
		{
			foreach (AnimationState s in m_States.ToArray()) if (s.enabled) ApplyCurves(s, s.localTime);
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}

		/// playAutomatically: the default clip starts when the object wakes.
		void Wake()
		{
			if (!m_Wake.Check(this, enabled)) return;
			m_Wake.MarkWoken();
			if (m_PlayAutomatically && m_Clip != null) Play();
		}

		void ICloneHook.OnCloned()
		{
			m_Wake.Forget();
			for (int i = 0; i < m_States.Count; i++) m_States[i] = m_States[i].CopyFor(this);
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			Wake();
			if (!enabled) return;
			foreach (AnimationState s in m_States.ToArray())
			{
				// A state started this frame shows its first frame now and moves on from the next.
				if (s.enabled && m_States.Contains(s)) Advance(s, s.m_StartFrame == Time.s_FrameCount ? 0f : deltaTime * s.speed);
			}
		}

		void Advance(AnimationState s, float delta)
		{
			float length = s.length;
			WrapMode wrap = s.effectiveWrapMode;
			float from = s.time;
			float to = from + delta;
			bool includeStart = s.m_FireFromStart;
			s.m_FireFromStart = false;
			bool finished = false;
			if (wrap != WrapMode.Loop && wrap != WrapMode.PingPong || length <= 0f)
			{
				float clamped = Mathf.Clamp(to, 0f, length);
				finished = (delta > 0f && to >= length) || (delta < 0f && to <= 0f) || (length <= 0f && delta != 0f);
				to = clamped;
			}

			ApplyCurves(s, wrap == WrapMode.Loop && length > 0f ? Mathf.Repeat(to, length) : wrap == WrapMode.PingPong && length > 0f ? Mathf.PingPong(to, length) : to);

			if (finished && wrap != WrapMode.ClampForever)
			{
				s.enabled = false;
				s.time = 0f;
			}
			else
			{
				s.time = to;
			}

			FireEvents(s, from, to, includeStart, wrap, length);
		}

		/// Sends the events met on the way from `from` to `to` (either direction; looping states
		/// walk each pass through the clip).
		void FireEvents(AnimationState s, float from, float to, bool includeStart, WrapMode wrap, float length)
		{
			if (s.m_Clip.eventList.Count == 0) return;
			int playId = m_PlayId;
			bool cyclic = (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) && length > 0f;
			if (!cyclic)
			{
				FireLocal(s, from, to, includeStart, playId);
				return;
			}
			bool forward = to >= from;
			float a = from;
			bool include = includeStart;
			for (int guard = 0; guard < 1000; guard++)
			{
				int k = forward ? Mathf.FloorToInt(a / length) : Mathf.CeilToInt(a / length) - 1;
				float boundary = forward ? (k + 1) * length : k * length;
				float b = forward ? Mathf.Min(to, boundary) : Mathf.Max(to, boundary);
				float la = a - k * length, lb = b - k * length;
				if (wrap == WrapMode.PingPong && (k & 1) != 0) { la = length - la; lb = length - lb; }
				if (!FireLocal(s, la, lb, include, playId)) return;
				if (b == to) return;
				a = b;
				include = false;
			}
		}

		/// Sends the events whose time lies between from (included only if asked) and to; false
		/// when a receiver restarted or stopped the playback.
		bool FireLocal(AnimationState s, float from, float to, bool includeFrom, int playId)
		{
			List<AnimationEvent> events = s.m_Clip.eventList;
			bool forward = from <= to;
			List<AnimationEvent> due = new List<AnimationEvent>();
			foreach (AnimationEvent e in events)
			{
				bool pass = forward
					? (includeFrom ? e.time >= from : e.time > from) && e.time <= to
					: (includeFrom ? e.time <= from : e.time < from) && e.time >= to;
				if (pass) due.Add(e);
			}
			if (!forward) due.Reverse();
			foreach (AnimationEvent e in due)
			{
				if (this == null || m_PlayId != playId) return false;
				Send(e);
			}
			return true;
		}

		/// The argument follows the receiving method's parameter, as Unity does.
		void Send(AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName) || gameObject == null) return;
			MethodInfo receiver = null;
			foreach (Component c in gameObject.GetComponents<Component>())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo[] found = Messages.Find(c.GetType(), e.functionName);
				if (found.Length > 0) { receiver = found[0]; break; }
			}
			if (receiver == null)
			{
				Engine.Error("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
				return;
			}
			ParameterInfo[] p = receiver.GetParameters();
			if (p.Length != 1)
			{
				gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				return;
			}
			Type pt = p[0].ParameterType;
			object arg = null;
			if (pt == typeof(string)) arg = e.stringParameter;
			else if (pt == typeof(float)) arg = e.floatParameter;
			else if (pt == typeof(int)) arg = e.intParameter;
			else if (pt == typeof(AnimationEvent)) arg = e;
			else if (typeof(Object).IsAssignableFrom(pt)) arg = e.objectReferenceParameter;
			gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
		}

		void ApplyCurves(AnimationState s, float clipTime)
		{
			foreach (AnimationClip.Binding b in s.m_Clip.m_Bindings)
			{
				Transform target = string.IsNullOrEmpty(b.path) ? transform : transform.Find(b.path);
				if (target == null) continue;
				Component c = target.GetComponent(b.type);
				if (c == null) continue;
				SetFloat(c, b.property, b.curve.Evaluate(clipTime));
			}
		}

		static void SetFloat(object target, string member, float value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Convert.ChangeType(value, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert.ChangeType(value, p.PropertyType), null); return; }
			}
		}
	}
}
