using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! ETDyingBehavior draws the character up the ET's beam to the given point,
	//! in the time the beam lasts after its last victim, then the character leaves play.
	public class ETDyingBehavior : AbstractBehavior
	{
		protected CharacterController m_pCharacter;
		protected Vector2 m_vTarget;
		protected float m_fSpeed;

		public ETDyingBehavior(CharacterController pCharacter, DoubleSlideDown_ET pPower, Vector2 vTarget)
		{
			m_pCharacter = pCharacter;
			m_vTarget = vTarget;
			// The speed is chosen so the whole distance is covered in
			// F_DOUBLESLIDE_ET_BEHAVIOR_TIME seconds. Example: 300 px over 1.5 s gives 200 px/s.
			m_fSpeed = (vTarget - pCharacter.GetPosition()).Length() / ConfPowers.F_DOUBLESLIDE_ET_BEHAVIOR_TIME;

			m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_DYING);
			m_pCharacter.PlayAnimation("Hit_" + pPower.GetHitAnimationName(), pPower.GetHitAnimationFlags(), pPower.GetHitAnimationDuration());
		}

		public override bool UpdateCharacter(float fDt)
		{
			Vector2 vPosition = m_pCharacter.GetPosition();
			Vector2 vDirection = m_vTarget - vPosition;
			float fMotionLength = m_fSpeed * fDt;

			// This snaps onto the target when this frame's step would reach or pass it. That
			// avoids overshoot and never normalises a zero-length vector.
			if (vDirection.Length() <= fMotionLength)
			{
				m_pCharacter.SetPosition(m_vTarget);
				return true;
			}

			m_pCharacter.SetPosition(vPosition + fMotionLength * vDirection.Normalize());
			return false;
		}

		//! the abducted character keeps the last frame of its animation
		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
		}
	}
}
