// Part of the Unity engine stand-in: the things a coroutine can yield (WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// Resumes the coroutine once this many seconds of scaled time have passed.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// Resumes the coroutine after LateUpdate of the same frame.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// A running coroutine; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;	// set when started by name, so StopCoroutine(name) can find it
		internal bool m_Done;
		internal bool m_Running;
		internal object m_Wait;			// what it yielded last
		internal float m_ResumeAt;		// for WaitForSeconds
		internal int m_Stamp;			// when it yielded last (see Engine.RunCoroutines)

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}
	}

	/// A level load in progress (Application.LoadLevelAdditiveAsync); done once the level is built.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;

		public bool isDone { get { return m_Done; } }
	}
}
