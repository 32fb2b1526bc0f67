/*
 * Recognises a two-finger gesture in which each finger's net travel is long and roughly
 * horizontal. CheckGesture turns each finger's raw samples into points through the inherited
 * InputFlowToPoints and takes the vector from the first point to the last. A finger is confirmed
 * when that vector is longer than 200 and its computed angle falls in one of two bands. The vector
 * and start point of the last confirmed finger are kept for GetGestureVector and GetStartingPoint,
 * and Clone carries over only the vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class DoubleHorizontalGesture : AbstractGesture
    {
        private Vector2 m_vGesture;
        private Vector2 m_vStartingPoint;
        public DoubleHorizontalGesture() : base("DoubleHorizontal", 2) 
        { 
        }

        public DoubleHorizontalGesture(Vector2 vGesture) : base("DoubleHorizontal", 2) 
        {
            m_vGesture = vGesture;
        }

        public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
        {
            //Checking conditions for gesture to exist
            if (vFinger2.Count == 0)
                return 0.0f;

            bool bFinger1Confirmed = false;
            bool bFinger2Confirmed = false;

            // One list serves both fingers and is cleared in between, so the second finger's
            // points never mix with the first finger's.
            List<Vector2> points = new List<Vector2>();
            //Doing first finger
            if (InputFlowToPoints(vFinger1, ref points))
            {
                if (points.Count == 0)
                    return 0.0f;
                //Getting directing vector from the points
                Vector3 vRef = new Vector3(0, -1, 0);

                Vector2 startPoint = points[0];
                Vector2 endPoint = points[points.Count - 1];

                Vector2 vectorTmp = Vector2.Subtract(endPoint, startPoint);

                Vector3 gestureDirection = new Vector3(vectorTmp, 0);


                //Getting angle
                Vector3 tmp1 = new Vector3(gestureDirection.X, gestureDirection.Y, gestureDirection.Z);
                tmp1 = tmp1.Normalize();
                tmp1 = Vector3.Subtract(vRef, tmp1);
                // Worked angles: direction (1,0) gives tmp1 (-1,-1) and atan2 = -3π/4, so angle
                // 270. Direction (-1,0) gives angle 90. Both pass the band test. Direction (0,1)
                // gives 180, and (0,-1) gives tmp1 (0,0) and angle 0, so both fail.
                float angle = -(float)Math.Atan2(tmp1.Y, tmp1.X) * 360.0f / (float)Math.PI;

                //Checking heading
                if (((angle > 50.0f && angle < 130.0f) || (angle > 230.0f && angle < 310.0f)) && gestureDirection.Length() > 200.0f)
                {
                    // Both fingers write these fields. When both are confirmed, the second
                    // finger's vector and start point are the ones kept.
                    m_vGesture = new Vector2(gestureDirection.X, gestureDirection.Y);
                    m_vStartingPoint = startPoint;
                    bFinger1Confirmed = true;
                }
            }

            //Doing second Finger
            points.Clear();
            if (InputFlowToPoints(vFinger2, ref points))
            {
                if (points.Count == 0)
                    return 0.0f;
                //Getting directing vector from the points
                Vector3 vRef = new Vector3(0, -1, 0);

                Vector2 startPoint = points[0];
                Vector2 endPoint = points[points.Count - 1];

                Vector2 vectorTmp = Vector2.Subtract(endPoint, startPoint);

                Vector3 gestureDirection = new Vector3(vectorTmp, 0);

                //Getting angle
                Vector3 tmp1 = new Vector3(gestureDirection.X, gestureDirection.Y, gestureDirection.Z);
                tmp1 = tmp1.Normalize();
                tmp1 = Vector3.Subtract(vRef, tmp1);
                float angle = -(float)Math.Atan2(tmp1.Y, tmp1.X) * 360.0f / (float)Math.PI;

                //Checking heading
                if (((angle > 50.0f && angle < 130.0f) || (angle > 230.0f && angle < 310.0f)) && gestureDirection.Length() > 200.0f)
                {
                    m_vGesture = new Vector2(gestureDirection.X, gestureDirection.Y);
                    m_vStartingPoint = startPoint;
                    bFinger2Confirmed = true;
                }
            }
            // The score is 1 only when both fingers are confirmed. One finger alone scores 0.
            if (bFinger1Confirmed && bFinger2Confirmed)
                return 1.0f;

            return 0.0f;

        }

        public Vector2 GetGestureVector()
        {
            return m_vGesture;
        }

        public Vector2 GetStartingPoint()
        {
            return m_vStartingPoint;
        }

        public override AbstractGesture Clone()
        {
            return new DoubleHorizontalGesture(GetGestureVector());
        }
    }
}
