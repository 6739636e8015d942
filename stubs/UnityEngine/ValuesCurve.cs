// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, not the real engine.
// Between two keys the curve is a cubic Hermite spline built from the left key's outTangent and the
// right key's inTangent (slopes in value per unit of time); an infinite tangent holds the left value
// (a step). Before the first key and after the last the curve holds the end value (clamped).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		// Both tangents are 0, so a curve through such keys eases in and out.
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}

	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> k = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// A copy of the keys in time order; setting replaces them all.
		public Keyframe[] keys
		{
			get { return k.ToArray(); }
			set
			{
				k.Clear();
				if (value != null) k.AddRange(value);
				k.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			if (k.Count == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Count - 1].time) return k[k.Count - 1].value;
			int i = 1;
			while (k[i].time < time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
