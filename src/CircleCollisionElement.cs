/*
 * Provides a circle collider that answers overlap queries against other circles and against
 * OBB2DCollisionElement boxes, choosing the test from the runtime type of the other element in
 * Overlaps. The center and radius live in two fields set through SetValues. MoveTo changes only
 * the center, so the radius stays the same across moves. GetPoints adds just the center to the
 * caller's point list.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class CircleCollisionElement: AbstractCollisionElement
    {
        private Vector2 m_vCenter;
        private float m_fRadius;

        public CircleCollisionElement(Vector2 vCenter, float fRadius)
        {
            SetValues(vCenter, fRadius);
        }

        /// <summary>
        /// Checks for the box type first, then the circle type. Any other element type is logged
        /// and treated as not overlapping.
        /// </summary>
        public override bool Overlaps(AbstractCollisionElement other)
        {
            OBB2DCollisionElement overlappingCircle = other as OBB2DCollisionElement;

            if (overlappingCircle != null)
                return OverlapsOBB2D(overlappingCircle);
            else
            {
                CircleCollisionElement circleOverlappingCircle = other as CircleCollisionElement;
                if (circleOverlappingCircle != null)
                    return OverlapsCircle(circleOverlappingCircle);
            }
            SLogger.Log(LogCategory.E_CORE, "Not implemented. Circles only handle collision with circles and OBB2D.");
            return false;
        }

        public bool OverlapsCircle(CircleCollisionElement pOther)
        {
            // Compares the squared center distance with the squared radius sum, which avoids a
            // square root. Touching counts as overlap: radii 1 and 2 with centers 3 apart give 9 >
            // 9, which is false, so the method returns true.
            Vector2 vCenterDistance = m_vCenter - pOther.m_vCenter;

            float fTotalRadius = m_fRadius + pOther.m_fRadius;
            fTotalRadius *= fTotalRadius;

            if (vCenterDistance.LengthSquared() > fTotalRadius)
                return false;

            return true;
        }

        public bool OverlapsOBB2D(OBB2DCollisionElement pOther)
        {
            // Corner 0 is used as the minimum and corner 2 as the maximum on both axes. The center
            // must fall inside that rectangle grown by the radius on each side.
            Vector2 vFirstCorner = pOther.GetCorner(0);
            Vector2 vSecondCorner = pOther.GetCorner(2);
            if (m_vCenter.X < vFirstCorner.X-m_fRadius || m_vCenter.X > vSecondCorner.X+m_fRadius ||
                m_vCenter.Y < vFirstCorner.Y-m_fRadius || m_vCenter.Y > vSecondCorner.Y+m_fRadius)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override void MoveTo(Vector2 vCenter)
        {
            m_vCenter = vCenter;
        }

        public void SetValues(Vector2 vCenter, float fRadius)
        {
            m_vCenter = vCenter;
            m_fRadius = fRadius;
        }

        public void DebugDisplay(Vector4 vColor)
        {
        }

        public override void GetPoints(ref List<Vector2> oPoints)
        {
            oPoints.Add(m_vCenter);
        }
    }
}
