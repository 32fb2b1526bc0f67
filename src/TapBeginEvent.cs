/*
 * A tap-start event at one position that reports itself as global. Clone copies the position but
 * not the handled flag.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class TapBeginEvent : PositionnedEvent
    {
        public TapBeginEvent(Vector2 vPosition)
            : base(vPosition)
        {
        }

        public override bool IsGlobalEvent()
        {
            return true;
        }

        public override Event Clone()
        {
            return new TapBeginEvent(GetPosition());
        }
    }
}
