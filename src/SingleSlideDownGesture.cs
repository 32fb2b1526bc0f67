/*
 * Sets up a one-finger slide toward negative Y: net travel must exceed 200 and lie within 45
 * degrees of (0, -1). Orientation is not ignored, so a slide toward positive Y gives a negative
 * dot product and fails.
 */
using System;
using Sce.PlayStation.Core;


namespace HillsOfGloryPSM
{
    public class SingleSlideDownGesture : SlideGesture
    {
        public static readonly float F_ANGLE_THRESHOLD = 45.0f;
        public static readonly float F_DISTANCE_MIN = 200.0f;
        private static readonly float F_SQUARED_DISTANCE_MIN = F_DISTANCE_MIN * F_DISTANCE_MIN;
        private static readonly float F_YPROJ_MIN = (float)Math.Cos(F_ANGLE_THRESHOLD * FMath.DegToRad);

        public SingleSlideDownGesture()
            : base("SingleSlideDown", new Vector2(0, -1), F_SQUARED_DISTANCE_MIN, F_YPROJ_MIN, false)
        {

        }
        public SingleSlideDownGesture(SingleSlideDownGesture oGesture) : base((SlideGesture)oGesture)
        {
        }

        public override AbstractGesture Clone()
        {
            return new SingleSlideDownGesture(this);
        }
    }
}
