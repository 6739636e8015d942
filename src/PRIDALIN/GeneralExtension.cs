using UnityEngine;

namespace PRIDALIN
{
	public static class GeneralExtension
	{
		/// <summary>
		/// An axis with no curve, or a curve with no keys, gets the straight ramp from (0,0) to (1,1),
		/// so a tween along it still reaches its target.
		/// </summary>
		public static void CorrectThePRIDALINCurve(this PRIDALINAnimationCurve curve)
		{
			if (curve == null)
				return;
			curve.Curve_X = CorrectedCurve(curve.Curve_X);
			curve.Curve_Y = CorrectedCurve(curve.Curve_Y);
			curve.Curve_Z = CorrectedCurve(curve.Curve_Z);
		}

		private static AnimationCurve CorrectedCurve(AnimationCurve axis)
		{
			if (axis != null && axis.keys.Length > 0)
				return axis;
			return new AnimationCurve(new Keyframe[]{new Keyframe(0, 0), new Keyframe(1, 1)});
		}
	}
}
