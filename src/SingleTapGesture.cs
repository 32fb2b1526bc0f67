/*
 * Recognises a quick touch by one finger that barely moves: every sample must stay within 60 of
 * the first on each axis, and the elapsed time must be under 0.3 seconds. The first touch point is
 * kept as the gesture position and carried over by Clone.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class SingleTapGesture : AbstractGesture
    {
        public const float fSingleTapMaxDuration = 0.3f;
        private Vector2 m_vGesture;
        public SingleTapGesture() : base("SingleTap")
        {
            
        }

        public SingleTapGesture(Vector2 vGesture) : base("SingleTap")
        {
            m_vGesture = vGesture;
        }

        public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
        {
            if (vFinger1.Count == 0 || vFinger2.Count != 0)
                return 0.0f;
            Vector2 vFirstVector = vFinger1[0];
            Vector2 vVector;
            Vector2 vDelta;
            foreach (Vector2 vNewVector in vFinger1)
            {
                vVector = vNewVector;
                vDelta = Vector2.Subtract(vVector, vFirstVector);
                if (Math.Abs(vDelta.X) > 60 || Math.Abs(vDelta.Y) > 60)
                    return 0;
            }
            
            // Stored even when the time test below fails, so GetGestureVector returns the last
            // still touch that was checked.
            m_vGesture = vFinger1[0];
     
            // Exactly 0.3 seconds fails this test and also fails the long press's strict
            // greater-than test.
            if (fTimeElapsedInSeconds < fSingleTapMaxDuration)
            {
        
                return 1.0f;
            }
            else
            return 0;
            
        }

        public Vector2 GetGestureVector()
        {
            return m_vGesture;
        }

        public override AbstractGesture Clone()
        {
            return new SingleTapGesture(GetGestureVector());
        }

    }


}
