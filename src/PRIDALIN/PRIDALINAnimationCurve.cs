/*
 * Holds one animation curve per axis, starting either from linear ramps or from one shared curve.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
namespace PRIDALIN
{
	[Serializable]
    public class PRIDALINAnimationCurve
	{
		
		public AnimationCurve Curve_X;
		public AnimationCurve Curve_Y;
        public AnimationCurve Curve_Z;

        /// <summary>
        /// Each axis gets a straight ramp from (0,0) to (1,1).
        /// </summary>
        public PRIDALINAnimationCurve()
        {
            Keyframe[] defaultTransition = new Keyframe[2];
            defaultTransition[0] = new Keyframe(0, 0);
            defaultTransition[1] = new Keyframe(1, 1);

            Curve_X = new AnimationCurve(defaultTransition);
            Curve_Y = new AnimationCurve(defaultTransition);
            Curve_Z = new AnimationCurve(defaultTransition);
        }

        /// <summary>
        /// All three axes refer to the same AnimationCurve object, so a change made through one
        /// axis shows on the others.
        /// </summary>
        public PRIDALINAnimationCurve(AnimationCurve curve)
        {
            Curve_X = curve;
            Curve_Y = curve;
            Curve_Z = curve;
            this.CorrectThePRIDALINCurve();
        }

    }
}
