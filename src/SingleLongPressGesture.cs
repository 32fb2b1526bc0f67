/*
 * Recognises a press by one finger that stays in place: every sample must lie within 60 of the
 * first on each axis, and enough time must have passed. CheckGesture scores the input, while
 * CheckFeedback reports whether the press currently qualifies. Both record the first touch point,
 * which serves as the gesture and feedback position.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class SingleLongPressGesture : AbstractGesture
    {
        public const float fSingleLongPressMinDuration = 0.3f;
        private Vector2 m_vGesture;
        public SingleLongPressGesture() : base("SingleLongPress") 
        {
        }

        public SingleLongPressGesture(Vector2 vGesture) : base("SingleLongPress") 
        {
            m_vGesture = vGesture;
        }

        public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
        {
            // No samples, or any sample from a second finger, rules out the gesture.
            if (vFinger1.Count == 0 || vFinger2.Count != 0)
                return 0.0f;
            Vector2 vFirstVector = vFinger1[0];
            foreach (Vector2 vVector in vFinger1)
            {
                if (Math.Abs(vVector.X-vFirstVector.X) > 60 || Math.Abs(vVector.Y - vFirstVector.Y) > 60)
                    return 0;
            }
            m_vGesture = vFinger1[0];
            // The first touch must have Y strictly between 0 and 960, and the elapsed time must
            // exceed 0.3 seconds; exactly 0.3 fails.
            if (m_vGesture.Y < 960 && m_vGesture.Y > 0)
            {
                if (fTimeElapsedInSeconds > fSingleLongPressMinDuration)
                {
                    
                    return 1.0f;
                }
            }
            return 0;
        }

        public override bool CheckFeedback(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
        {
            // Unlike CheckGesture, this check does not test the Y range.
            if (fTimeElapsedInSeconds > fSingleLongPressMinDuration  && vFinger1.Count != 0 && vFinger2.Count == 0)
            {
                // The position is stored before the stillness loop runs, so it updates even when
                // the press is rejected.
                m_vGesture = vFinger1[0];
                Vector2 vFirstVector = vFinger1[0];
                foreach (Vector2 vVector in vFinger1)
                {
                    if (Math.Abs(vVector.X - vFirstVector.X) > 60 || Math.Abs(vVector.Y - vFirstVector.Y) > 60)
                        return false;
                }
                return true;
            }
            return false;
            
        }

        public override AbstractGesture Clone()
        {
            return new SingleLongPressGesture(GetGestureVector());
        }

        public Vector2 GetGestureVector()
        {
            return m_vGesture;
        }

        public override Vector2 GetFeedBackPosition()
        {
            return m_vGesture;
        }
    }
}
