/*
 * A tap-release event at one position that reports itself as non-global. Clone copies the position
 * but not the handled flag.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class TapEndEvent : PositionnedEvent
    {
        public TapEndEvent(Vector2 vPosition)
            : base(vPosition)
        {
        }
        public override bool IsGlobalEvent()
        {
            return false;
        }
        public override Event Clone()
        {
            return new TapEndEvent(GetPosition());
        }
    }
}
