/*
 * A finger-move event positioned at the new touch point that also keeps the previous point. It
 * reports itself as non-global, and offsetting it shifts both points so the movement between them
 * is preserved.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class FingerMoveEvent : PositionnedEvent
    {
        public FingerMoveEvent(Vector2 vLastPosition, Vector2 vNewPosition)
            : base(vNewPosition)
        {
            m_vTapLastPosition = vLastPosition;
        }

        public Vector2 GetTapLastPosition()
        {
            return m_vTapLastPosition;
        }

        public override bool IsGlobalEvent()
        {
            return false;
        }
        public override Event Clone()
        {
            // The clone copies both points but not the handled flag, which starts false.
            return new FingerMoveEvent(m_vTapLastPosition, m_vPosition);
        }
        public override void Offset(Vector2 offset)
        {
            m_vTapLastPosition += offset;
            base.Offset(offset);
        }

        private Vector2 m_vTapLastPosition;
    }
}
