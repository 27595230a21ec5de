// Part of the Unity engine stand-in: UnityEngine.Random, a seedable xorshift128 generator.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static uint s0, s1, s2, s3;
		static int s_Seed;

		static Random() { InitState(Environment.TickCount); }

		/// Restarts the sequence from the given seed (the same seed gives the same numbers).
		public static void InitState(int seed)
		{
			s_Seed = seed;
			// Spread the seed over the four words, as a linear congruential step would.
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			if ((s0 | s1 | s2 | s3) == 0u) s3 = 1u;
			for (int i = 0; i < 8; i++) NextUInt();
		}

		/// Unity 4's way to seed.
		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// A float in [0, 1], both ends included.
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		/// A float in [min, max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// An int in [min, max); min when they are equal; in (max, min] when max is below min.
		public static int Range(int min, int max)
		{
			if (max > min) return min + (int)(NextUInt() % (uint)(max - min));
			if (max < min) return min - (int)(NextUInt() % (uint)(min - max));
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					float m = v.magnitude;
					if (m > 1E-04f) return v / m;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
