namespace HillsOfGloryPSM
{
	//! DefaultDyingBehavior plays, to its end, the animation of the blow that killed the character
	//! ("Death_" + the power's hit animation name), then the character leaves play.
	//! The kill itself is counted by the power when its hit brings the character down.
	public class DefaultDyingBehavior : AbstractBehavior
	{
		protected CharacterController m_pCharacter;
		protected bool m_bAnimationEnded;

		/// <summary>
		/// Uses the flags the killing power gives for its hit animation.
		/// </summary>
		public DefaultDyingBehavior(CharacterController pCharacter, AbstractPower pPower)
			: this(pCharacter, pPower, pPower.GetHitAnimationFlags())
		{
		}

		public DefaultDyingBehavior(CharacterController pCharacter, AbstractPower pPower, CharacterController.ECharacterAnimationFlags eFlags)
		{
			m_pCharacter = pCharacter;
			m_bAnimationEnded = false;

			// State is set to dying before the death animation starts.
			m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_DYING);
			m_pCharacter.PlayAnimation("Death_" + pPower.GetHitAnimationName(), eFlags, pPower.GetHitAnimationDuration());
		}

		/// <summary>
		/// Stays false until an animation end is reported, then true on every later update.
		/// </summary>
		public override bool UpdateCharacter(float fDt)
		{
			return m_bAnimationEnded;
		}

		/// <summary>
		/// Any animation end counts; the name is not checked.
		/// </summary>
		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
			m_bAnimationEnded = true;
		}
	}
}
