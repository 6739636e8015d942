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
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// Starts the sequence again from seed, so the same seed gives the same numbers.
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// A number between 0 and 1, both ends included.
		public static float value => rng.Next(0, 0x1000001) / (float)0x1000000;

		// Both ends included; a min above max gives a number between them all the same.
		public static float Range(float min, float max) => min + (max - min) * value;

		// min included, max excluded; equal bounds give min, and a min above max gives a number in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			return min - rng.Next(0, min - max);
		}
	}
}
