/*
 * Abstract event that carries a 2D position, which Offset shifts by a vector. Subclasses override
 * Offset to move any extra positions as well.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public abstract class PositionnedEvent : Event
    {
        public PositionnedEvent(Vector2 vPosition)
        {
            m_vPosition = vPosition;
        }

        public Vector2 GetPosition()
        {
            return m_vPosition;
        }

        public virtual void Offset(Vector2 offset)
        {
            m_vPosition += offset;
        }

        protected Vector2 m_vPosition;
    }
}
