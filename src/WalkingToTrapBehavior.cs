using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! WalkingToTrapBehavior makes a dying character walk straight to a given target point.
	//! When the target is reached, the character is handed over to a DefaultDyingBehavior.
	//!
	//! @ingroup aup_fw_anims_characters_behaviors
	public class WalkingToTrapBehavior : AbstractBehavior, BehaviorFactory
	{


        public enum WalkingToTrapState
        {
          E_CHARACTER_STATE_IDLE = -1 /** Character is idle */, 
          E_CHARACTER_STATE_WALKING_FLOOR = 0 /** Character is walking on a classical floor */, 
          E_CHARACTER_STATE_WALKING_FLOOR_TO_BLOCK /** WConnection between floor and stairs is ... crappy :D */, 
          E_CHARACTER_STATE_WALKING_STAIRS_STRAIGHT_20PX, 
          E_CHARACTER_STATE_WALKING_STAIRS /** Character is walking on stairs */
          
        };
        
        protected AbstractPower m_pPower;
        protected CharacterController m_pCharacter;
        protected float m_fSpeedCoeff;
        protected bool m_bFrozen;
        protected WalkingToTrapBehavior.WalkingToTrapState m_eWalkingState;
		
        protected Sce.PlayStation.Core.Vector2 m_vEndPoint;

        public WalkingToTrapBehavior(CharacterController pCharacter, AbstractPower pPower, Sce.PlayStation.Core.Vector2 vTarget)
        {
            m_pCharacter = pCharacter;
            m_pPower = pPower;
            m_vEndPoint = vTarget;
            m_bFrozen = false;

            Init();
            
            m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_DYING);
        }
        
        public override void Dispose()
        {
            this.UnFreeze();
        }

        protected virtual void PlayCharacterAnimation()
        {
            m_pCharacter.PlayAnimation("Walk",
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK);
        }

        /// <summary>
        /// Passes itself as the factory, so the next behavior comes from CreateBehavior.
        /// </summary>
        protected virtual void OnTargetReached()
        {
            m_pCharacter.SetNextBehavior(this);
        }

        /// <summary>
        /// Same angle convention as WalkingBehavior: measured from +Y and signed by X.
        /// </summary>
        protected void Init()
        {
            //! Update angle                
            Vector2 vDirection = m_vEndPoint - m_pCharacter.GetPosition();
            vDirection = vDirection.Normalize();
            float fAngle = (float)(Math.Acos(vDirection.Y) * (vDirection.X < 0 ? -1.0f : 1.0f));
            m_pCharacter.SetAngle(fAngle);
            
            //! Update animation
            PlayCharacterAnimation();
        }

        public virtual AbstractBehavior CreateBehavior(CharacterController pCharacter)
        {
            // Once the trap point is reached, dying continues with the same power that caused it.
            return new DefaultDyingBehavior(m_pCharacter, m_pPower, CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK);
        }

        //! UpdateCharacter computes character movement toward the target point.
        public override bool UpdateCharacter(float fDt)
        {
            // Unlike WalkingBehavior there is no moving flag, so the character always walks until
            // it reaches the target.
            if (!m_bFrozen)
            {
                if (FollowPath(fDt))
                {
                    OnTargetReached();
                }
            }
            return false;
        }

        //! FollowPathRoundness is Walking-Behavior specific.
        //! Test if the targeted destination point can be reached
        //! within this frame update :
        //!  - if yes, set this next position to character position
        //!  - else, compute the new character position according to
        //!    normalized direction vector and speed.
        protected bool FollowPath(float fDt)
        {
            Vector2 vCurrentPos = m_pCharacter.GetPosition();
            Vector2 vDirection = m_vEndPoint - vCurrentPos;
            float fDirSqLength = vDirection.LengthSquared();
            
            float fDistFactor = 0.0f;
            if(fDirSqLength!=0)
            	fDistFactor = (float)Math.Sqrt(fDirSqLength/(fDirSqLength+vDirection.Y*vDirection.Y));
			
			// Speed is the character's own, scaled only by fDistFactor and fDt.
			float fMotionLength = fDistFactor * m_pCharacter.GetSpeed() * fDt;
            
            // A step that would overshoot snaps onto the target, and returning true hands the
            // character to the dying behavior.
            if (vDirection.LengthSquared() <= fMotionLength*fMotionLength)
            {
                m_pCharacter.SetPosition(m_vEndPoint);
                return true;
            }
            else
            {
                vDirection = vDirection.Normalize();
                m_pCharacter.SetPosition( vCurrentPos + fMotionLength *  vDirection );
            }
            return false;
        }

        public override void CharacterAnimationHasEnded(string sAnimationName)
        {
            // Loops the walk animation until the target is reached.
            PlayCharacterAnimation();
        }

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
	}

}
