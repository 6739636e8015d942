// Stand-in for the Unity engine (UnityEngine): the Mathf helpers and the Random generator, not the real engine.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// EngineDriver.Reset with a RandomSeed: the same numbers every run.
		internal static void Seed(int seed) { rng = new System.Random(seed); }

		// A number between 0 and 1, both ends included.
		static float Value => rng.Next(0, 0x1000001) / (float)0x1000000;

		// Both ends included; a min above max gives a number between them all the same.
		public static float Range(float min, float max) => min + (max - min) * Value;

		// min included, max excluded; equal bounds give min, and a min above max gives a number in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			return min - rng.Next(0, min - max);
		}
	}
}
