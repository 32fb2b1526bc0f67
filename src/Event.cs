/*
 * Abstract base for input events that carries a handled flag. Subclasses report whether the event
 * is global and how to copy themselves.
 */
namespace HillsOfGloryPSM
{
    public abstract class Event
    {
        public Event()
        {
        }

        public virtual bool IsHandled()
        {
            return m_bIsHandled;
        }
        public virtual void SetHandled(bool bIsHandled)
        {
            m_bIsHandled = bIsHandled;
        }

        public abstract bool IsGlobalEvent();
        public abstract Event Clone();

        private bool m_bIsHandled;
    }
}
