// Part of the Unity engine stand-in: UnityEngine.MissingReferenceException, thrown when a script uses an object that was destroyed.
using System;

namespace UnityEngine
{
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
