/*
 * Sets up a one-finger slide toward positive Y: net travel must exceed 200 (compared squared, as
 * 40000) and lie within 45 degrees of (0, 1), where the threshold is cos 45° ≈ 0.707. Orientation
 * counts, so the opposite direction fails.
 */
using System;


namespace HillsOfGloryPSM
{
    public class SingleSlideUpGesture : SlideGesture
    {
        public static readonly float F_ANGLE_THRESHOLD = 45.0f;
        public static readonly float F_DISTANCE_MIN = 200.0f;
        private static readonly float F_SQUARED_DISTANCE_MIN = F_DISTANCE_MIN * F_DISTANCE_MIN;
        private static readonly float F_YPROJ_MIN = (float)Math.Cos(F_ANGLE_THRESHOLD * Sce.PlayStation.Core.FMath.DegToRad);

        public SingleSlideUpGesture()
            : base("SingleSlideUp", new Sce.PlayStation.Core.Vector2(0, 1), F_SQUARED_DISTANCE_MIN, F_YPROJ_MIN, false)
        {

        }
        public SingleSlideUpGesture(SingleSlideUpGesture oGesture) : base((SlideGesture)oGesture)
        {
        }

        public override AbstractGesture Clone()
        {
            return new SingleSlideUpGesture(this);
        }
    }
}
