// Part of the Unity engine stand-in: UnityEngine.AnimationClip, AnimationEvent, AnimationCurve, Keyframe and WrapMode (legacy clips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// A message sent to the animated object when the playhead passes `time`.
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;

		public AnimationEvent() { }
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// Values between keys are joined by straight lines; before the first key and after the last
	/// the end values hold.
	public sealed class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
			Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Length; i++)
			{
				if (time <= m_Keys[i].time)
				{
					Keyframe a = m_Keys[i - 1], b = m_Keys[i];
					float span = b.time - a.time;
					return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
				}
			}
			return m_Keys[m_Keys.Length - 1].value;
		}

		internal float lastKeyTime { get { return m_Keys.Length > 0 ? m_Keys[m_Keys.Length - 1].time : 0f; } }
	}

	public sealed class AnimationClip : Object
	{
		internal sealed class Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		float m_Length;
		WrapMode m_WrapMode = WrapMode.Default;
		List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal List<Binding> m_Bindings = new List<Binding>();

		public AnimationClip() { }

		/// Host-facing: a clip of the given length in seconds (events and curves are added after).
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		/// The given length, or the last curve key if that is later.
		public float length
		{
			get
			{
				float length = m_Length;
				foreach (Binding b in m_Bindings) length = Mathf.Max(length, b.curve.lastKeyTime);
				return length;
			}
		}

		/// How the clip goes on past its end, unless the Animation or its state says otherwise.
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		/// For the host: events are kept in time order (same times in the order added).
		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time) i--;
			m_Events.Insert(i, evt);
		}

		internal List<AnimationEvent> eventList { get { return m_Events; } }

		/// For the host: animates the float field or property `propertyName` of the `type` component on the child at
		/// `relativePath` ("" for the animated object itself).
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null)
				m_Bindings.Add(new Binding { path = relativePath ?? "", type = type, property = propertyName, curve = curve });
		}
	}
}
