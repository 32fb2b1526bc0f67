/*
 * Walks a hit character along its way at speed coefficient 1.0 with the state kept at HIT. On
 * reaching its target it ends the stumble through the owning SimpleHitBehavior rather than
 * advancing the waypoint.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class SimpleHitWalkingBehavior : WalkingBehavior
    {
        private SimpleHitBehavior m_pHitBehavior;

        public SimpleHitWalkingBehavior(CharacterController pCharacter, SimpleHitBehavior pHitBehavior)
            : base(pCharacter, 1.0f)
        {
            m_pHitBehavior = pHitBehavior;
            pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_HIT);
        }
        
        public override void Dispose()
        {
        }
        
        protected override void OnTargetReached()
        {
            m_pHitBehavior.FinishWalking();
        }
    }
}
