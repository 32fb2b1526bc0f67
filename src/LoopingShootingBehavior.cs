/*
 * Keeps a character shooting in a cycle. Each Shoot_Shoot animation fires one shot on the next
 * unfrozen update, and Shoot_Idle then repeats until the timer passes the wait derived from the
 * shoot frequency, when Shoot_Shoot starts again. Animation-end callbacks drive the cycle, and
 * UpdateCharacter only fires the pending shot. Freeze and UnFreeze stop and resume both the
 * animation and the timer.
 */
using System;
using Sce.PlayStation.Core;



namespace HillsOfGloryPSM
{
	public class LoopingShootingBehavior : AbstractBehavior
	{

		private CharacterController m_pCharacter;
		
		private bool m_bFrozen;
		
		private bool m_bShooting;
		
		private TimeManager m_oTime;
		
		private float m_fWaitingTime;
		
		public LoopingShootingBehavior(CharacterController pCharacter) : base()
		{
			m_pCharacter = pCharacter;
			m_bFrozen = false;
			m_bShooting = true;
			
			m_oTime = new TimeManager();
			// Seconds between shots: a frequency of 2 gives 0.5 s, and a frequency of zero gives
			// an infinite wait, so the idle loop never ends.
			m_fWaitingTime = 1.0f/pCharacter.GetCurrentShootFrequency();
			
			// Characters with an x position below 320 get angle 1, and all others get -1.
			pCharacter.SetAngle( (pCharacter.GetPosition().X < 320.0f) ? 1 : -1);
			CharacterController.ECharacterAnimationFlags eFlags = CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
			eFlags |= CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE;
			eFlags |= CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION;
			
			m_pCharacter.PlayAnimation("Shoot_Shoot", eFlags);
			m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_SHOOTING);
		}
		
		/// <summary>
		/// Fires at most one shot per Shoot_Shoot cycle; the false return lets the character's own
		/// update go on.
		/// </summary>
		public override bool UpdateCharacter(float fDt)
		{
			if(!m_bFrozen && m_bShooting)
			{
				Shoot();
				m_bShooting = false;
			}
			return false;
		}
		
		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
			CharacterController.ECharacterAnimationFlags eFlags = CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
			eFlags |= CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE;
			eFlags |= CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION;
			
			if(StringTool.StartWith(sAnimationName, "Shoot_Shoot"))
			{
				m_pCharacter.PlayAnimation("Shoot_Idle", eFlags);
				m_bShooting = false;
				// The wait is counted from the end of the shot animation, not from the shot
				// itself.
				m_oTime = new TimeManager();
			}
			else //Shoot_Idle
			{
				// This is checked only when an idle animation ends, so the real gap between shots
				// is rounded up to whole idle loops.
				if(m_oTime.GetTimeElapsedInSeconds()>m_fWaitingTime)
				{
					m_pCharacter.PlayAnimation("Shoot_Shoot", eFlags);
					m_bShooting = true;
					m_oTime = new TimeManager();
				}
				else
				{
					m_pCharacter.PlayAnimation("Shoot_Idle", eFlags);
				}
			}
		}
		
		public override void Pause()
		{
			m_oTime.Stop();
		}
		
		public override void Restart()
		{
			m_oTime.Start();
		}
		
		/// <summary>
		/// The frozen flag stops shooting in UpdateCharacter, and Pause stops the timer so frozen
		/// time doesn't count toward the wait.
		/// </summary>
		public override void Freeze()
		{
			m_bFrozen = true;
			m_pCharacter.FreezeAnimation();
			this.Pause();
		}
		
		public override void UnFreeze()
		{
			m_bFrozen = false;
			m_pCharacter.UnFreezeAnimation();
			this.Restart();
		}
		
		private void Shoot()
		{
			m_pCharacter.GetWWIIMap().GetBunkerController().HitBunker(m_pCharacter.GetCurrentShootDamage());
			
			string sSoundID = "";
			System.Random rnd;
			if(m_pCharacter.GetHittableType() == EHittable.E_HITTABLE_FIRST)
			{
				rnd = new System.Random();
				// Next() is non-negative, so the remainder is 0 or 1 and picks one of the two
				// soldier sounds.
				if(rnd.Next()%2==1) 
					sSoundID = "Soldat_shoot01";
				else
					sSoundID = "Soldat_shoot02";
			}
			else if (m_pCharacter.GetHittableType() == EHittable.E_HITTABLE_CHAR_TANK)
				sSoundID = "Tank_shoot";
			
			
			AbstractBasicSoundEffect oSoundEffect = AppMain.application.GetSoundEngine().GetEffectByName(sSoundID, SoundType.SOUND_TYPE_BACKGROUND, this);
			if(oSoundEffect != null)
			{
				oSoundEffect.Start();
				AppMain.application.GetSoundEngine().ReleaseASoundEffect(oSoundEffect, this);
			}
		}
	}

}
