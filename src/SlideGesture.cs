/*
 * Recognises a single-finger slide whose net travel is long enough and close enough to a set
 * direction. Subclasses supply the direction, the squared minimum distance, the cosine threshold
 * and the orientation flag. CheckGesture stores the accepted travel vector and start point for
 * GetGestureVector and GetStartingPoint. The copy constructor used by Clone copies the settings
 * and the gesture vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
    public class SlideGesture : AbstractGesture
    {
        private Vector2 m_vGesture;
        private Vector2 m_vStartingPoint;

        private Vector2 m_vGestureDirection;
        private float m_fSquaredDistanceMin;
        /// <summary>
        /// Minimum cosine between the unit travel vector and m_vGestureDirection; a value of 0.707
        /// allows about 45 degrees either side.
        /// </summary>
        private float m_fYProjMin;
        /// <summary>
        /// When true, the sign of the dot product is dropped so the opposite direction also
        /// matches.
        /// </summary>
        private bool m_bIgnoreOrientation;
        public SlideGesture(String sName, Vector2 vGestureDirection, float fSquaredDistanceMin, float fYProjMin, bool bIgnoreOrientation) : base(sName, 2)
        {
            m_vGestureDirection = vGestureDirection;
            m_fSquaredDistanceMin = fSquaredDistanceMin;
            m_fYProjMin = fYProjMin;
            m_bIgnoreOrientation = bIgnoreOrientation;
        }

        public SlideGesture(SlideGesture oGesture) : base(oGesture.GetName(), 2)
        {
            m_vGestureDirection = oGesture.m_vGestureDirection;
            m_fSquaredDistanceMin = oGesture.m_fSquaredDistanceMin;
            m_fYProjMin = oGesture.m_fYProjMin;
            m_bIgnoreOrientation = oGesture.m_bIgnoreOrientation;
            m_vGesture = oGesture.m_vGesture;
        }
        public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
        {
            //Checking conditions for gesture to exist
            if (vFinger1.Count == 0 || vFinger2.Count != 0)
                return 0.0f;

            //Getting list of points
            List<Vector2> points = new List<Vector2>();
            if (InputFlowToPoints(vFinger1, ref points))
            {
                if (points.Count == 0)
                    return 0.0f;
                //Getting directing vector from the points
                Vector2 startPoint = points[0];
                Vector2 endPoint = points[points.Count - 1];
                
                // Only the first and last points count, so a path that wanders but ends far enough
                // away can still match.
                Vector2 gestureDirection = Vector2.Subtract(endPoint, startPoint);

                //Checking if the distance is enough
                if (gestureDirection.LengthSquared() > m_fSquaredDistanceMin)
                {
                    //Checking heading
                    Vector2 tmp = new Vector2(gestureDirection.X, gestureDirection.Y);
                    tmp = tmp.Normalize();
                    // Worked example with direction (1, 0), threshold 0.707 and minimum 40000:
                    // travel (300, 100) has squared length 100000 and unit dot product 0.949, so
                    // it scores 1. Travel (-300, 100) gives -0.949, which passes only when
                    // orientation is ignored.
                    float fDot = Vector2.Dot(tmp, m_vGestureDirection);
                    if (m_bIgnoreOrientation)
                    {
                        fDot = Math.Abs(fDot);
                    }
                    if (fDot > m_fYProjMin)
                    {
                        m_vGesture = gestureDirection;
                        m_vStartingPoint = startPoint;
                        return 1.0f;
                    }
                }
            }
            return 0.0f;
        }

        public override AbstractGesture Clone()
        {
            return new SlideGesture(this);
        }

        public Vector2 GetGestureVector()
        {
            return m_vGesture;
        }

        public Vector2 GetStartingPoint()
        {
            return m_vStartingPoint;
        }
    }
}
