using System;
using System.Linq;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! WalkingBehavior allows character to walk through way points from way controller.
	//! When the character has reached the last way point, it starts shooting in a loop.
	//! On a shoot spot, the character stops to shoot once before walking on.
	//!
	//! @ingroup aup_fw_anims_characters_behaviors
	public class WalkingBehavior : AbstractBehavior, BehaviorFactory
	{


        public enum WalkingState
        {
          E_CHARACTER_STATE_IDLE = -1 /** Character is idle */, 
          E_CHARACTER_STATE_WALKING_FLOOR = 0 /** Character is walking on a classical floor */, 
          E_CHARACTER_STATE_WALKING_FLOOR_TO_BLOCK /** WConnection between floor and stairs is ... crappy :D */, 
          E_CHARACTER_STATE_WALKING_STAIRS_STRAIGHT_20PX, 
          E_CHARACTER_STATE_WALKING_STAIRS /** Character is walking on stairs */
          
        };

        protected CharacterController m_pCharacter;
        protected float m_fSpeedCoeff;
        protected bool m_bFrozen;
        protected WalkingBehavior.WalkingState m_eWalkingState;
        
        protected WayController m_pWayController;
		protected int m_iAimedWayPointInd;
        protected Sce.PlayStation.Core.Vector2 m_vEndPoint;
        protected bool m_bMoving;

        public WalkingBehavior(CharacterController pCharacter, float fSpeedCoeff = 1.0f)
        {
            m_pCharacter = pCharacter;
            m_fSpeedCoeff = fSpeedCoeff;
            m_pWayController = pCharacter.GetWayController();
			m_iAimedWayPointInd = pCharacter.GetAimedWayPointIndex();
            m_bMoving = false;
            m_bFrozen = false;

            Init();
            
            m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_WALKING);
        }
        
        /// <summary>
        /// Unfreezes on dispose so the character's animation is not left frozen.
        /// </summary>
        public override void Dispose()
        {
            this.UnFreeze();
        }

        protected void PlayCharacterAnimation()
        {
            m_pCharacter.PlayAnimation("Walk",
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
                                       CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK);
        }

        protected virtual void OnTargetReached()
        {
			// The index is advanced on the character, but this instance keeps the old one, so
			// CreateBehavior decides based on the point just reached.
			m_pCharacter.SetAimedWayPointIndex(m_iAimedWayPointInd + 1);
            m_pCharacter.SetNextBehavior(this);
        }

        protected void Init()
        {
        	// Clamps to the last way point, so an index past the end keeps aiming at the final
        	// point.
        	m_iAimedWayPointInd = Math.Min(m_pCharacter.GetAimedWayPointIndex(), m_pWayController.GetNumberOfWayPoints() - 1);
            // A false result means there is nothing to walk toward, and the point counts as
            // reached at once.
            m_bMoving = m_pWayController.InitTargetPosition(ref m_vEndPoint, m_iAimedWayPointInd, m_pCharacter.GetPosition());
            if (m_bMoving)
            {
                //! Update angle                
                Vector2 vDirection = m_vEndPoint - m_pCharacter.GetPosition();
                vDirection = vDirection.Normalize();
                if(vDirection.Length() == 0)
                	OnTargetReached();
                
                // The angle is measured from +Y and signed by X. For example, (0,1) gives 0, (1,0)
                // gives +pi/2 and (-1,0) gives -pi/2.
                float fAngle = (float)(Math.Acos(vDirection.Y) * (vDirection.X < 0 ? -1.0f : 1.0f));
                m_pCharacter.SetAngle(fAngle);
                
                //! Update animation
                PlayCharacterAnimation();
            }
            else
            {
                OnTargetReached();
            }
        }

        public virtual AbstractBehavior CreateBehavior(CharacterController pCharacter)
        {

			// The last point leads to looping fire and a shoot spot leads to a single shot.
			// Otherwise a new WalkingBehavior picks up the advanced index from the character.
			if(m_iAimedWayPointInd + 1 >= m_pWayController.GetNumberOfWayPoints ()) //Last
            {
				return new LoopingShootingBehavior (pCharacter);
            }
			else if(m_pWayController.IsShootSpot(m_iAimedWayPointInd))
			{
				return new ShootingBehavior (pCharacter);
			}
			else
			{
				return new WalkingBehavior (m_pCharacter);
            }
        }

        //! UpdateCharacter computes character movement according to the
        //! way controller set to this character behavior.
        public override bool UpdateCharacter(float fDt)
        {
            // When frozen, or when Init found no target, the position is left unchanged.
            if (!m_bFrozen && m_bMoving)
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
			{
            	// The factor equals |d| / sqrt(x^2 + 2y^2), so vertical motion is slower. For
            	// example, d=(3,4) gives sqrt(25/41) = 0.78, a horizontal d gives 1 and a vertical
            	// d gives 0.707. The guard avoids 0/0 when already at the target.
            	fDistFactor = (float)Math.Sqrt(fDirSqLength/(fDirSqLength+vDirection.Y*vDirection.Y));
			}
			
			float fMotionLength = fDistFactor * m_pCharacter.GetSpeed()
                                    * m_fSpeedCoeff * fDt;
            
           // A step that would reach or pass the target snaps to it instead. At zero distance the
           // step is 0 and 0 <= 0 holds, so this counts as reached.
           if (vDirection.LengthSquared() <= fMotionLength*fMotionLength)
            {
                m_pCharacter.SetPosition(m_vEndPoint);
                return true;
            }
            else
            {
                vDirection = vDirection.Normalize();
                Vector2 rNewPosition = vCurrentPos + fMotionLength *  vDirection;
                m_pCharacter.SetPosition(rNewPosition);
            }
            return false;
        }

        /// <summary>
        /// Restarts the walk animation each time it ends, so walking loops until the behavior
        /// changes.
        /// </summary>
        public override void CharacterAnimationHasEnded(string sAnimationName)
        {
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
