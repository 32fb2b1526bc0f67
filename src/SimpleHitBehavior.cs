/*
 * Plays a hit reaction on a character, sometimes after a short random stumble. The constructor
 * records the state to restore, then either delegates updates to a SimpleHitWalkingBehavior for
 * under 0.2 s or plays the hit animation at once. Any animation end then registers this object as
 * the next behavior, and CreateBehavior restores the saved state and picks the follow-up. Hit lets
 * a further power swap the animation.
 */
namespace HillsOfGloryPSM
{
	//! SimpleHitBehavior is a simple AbstractCharacterBehavior allowing
	//! to simulate a hit character. <br>
	//! It simply reads the hit animation data contain in a given power.
	//!
	//! When the hit animation ends, it pushes itself into the CharacterController
	//! as the next behavior to play, which restores the previous state.
	//!
	//! @ingroup aup_fw_anims_characters_behaviors
    public class SimpleHitBehavior : AbstractBehavior, BehaviorFactory
    {
        protected CharacterController m_pCharacter;
        protected CharacterController.CharacterState m_ePreviousState;

        protected string m_sAnimationName;
        protected CharacterController.ECharacterAnimationFlags m_iAnimationFlags;
        protected float m_fAnimationDuration;

        protected TimeManager m_oTimeManager;

        protected SimpleHitWalkingBehavior m_pWalkingBehavior;
        protected float m_fMaxWalkingTime;
        
        /// <summary>
        /// These are the categories Hit uses to compare the running hit animation with a new one;
        /// WALK marks the stumble phase.
        /// </summary>
        enum AnimTag {EXPLOSION,FIRE,TESLA,BULLET,WALK};

        public SimpleHitBehavior(CharacterController pCharacter, AbstractPower pPower) : base()
        {
            m_pCharacter = pCharacter;

            // The state is read before anything below sets HIT, including the walker's
            // constructor, so the state in force before the hit is kept.
            m_ePreviousState = pCharacter.GetState();

            m_sAnimationName = "Hit_" + pPower.GetHitAnimationName();
            
            // This power always uses the explosion animation, whatever its own hit animation name
            // is.
            if(pPower is Tap_CallOfNinja)
            	m_sAnimationName = "Hit_Explosion";
            
            m_iAnimationFlags = pPower.GetHitAnimationFlags();
            m_fAnimationDuration = pPower.GetHitAnimationDuration();
            
            bool bWalk = pPower.GetHitWalkABit();
            
            if(bWalk)
            {
            	System.Random rnd = new System.Random();
                m_pWalkingBehavior = new SimpleHitWalkingBehavior(pCharacter, this);
                m_oTimeManager = new TimeManager();
                // NextDouble is in [0, 1), so the stumble lasts under 0.2 s; for example, 0.5
                // gives 0.1 s.
                m_fMaxWalkingTime = (float)rnd.NextDouble()/5;
            }
            else
            {
            	m_pWalkingBehavior = null;
                // Without a stumble the hit animation starts now, so the name, flags and duration
                // must already be set above.
                FinishWalking();
            }
            
            pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_HIT);
        }
        
        public override void Dispose()
        {
        	if (m_pWalkingBehavior != null)
        		m_pWalkingBehavior = null;
        }
        
        public virtual AbstractBehavior CreateBehavior(CharacterController pCharacter)
        {
            pCharacter.SetState(m_ePreviousState);
            
            // A saved shooting state resumes as a looping shooter at the last waypoint and as a
            // one-shot shooter elsewhere; a saved HIT, DYING or any other state falls through to
            // looping shooting.
            switch(m_ePreviousState)
            {
            	case CharacterController.CharacterState.E_CHARACTER_STATE_WALKING:
            		return new WalkingBehavior(pCharacter);
            		
            	case CharacterController.CharacterState.E_CHARACTER_STATE_SHOOTING:
            		if(m_pCharacter.IsAimingLastWayPoint())
            		{
            			return new LoopingShootingBehavior (m_pCharacter);
            		}
            		return new ShootingBehavior(m_pCharacter);
            	case CharacterController.CharacterState.E_CHARACTER_STATE_HIT:
            	case CharacterController.CharacterState.E_CHARACTER_STATE_DYING:
            		break;
            		
            }
            return new LoopingShootingBehavior (m_pCharacter);
        }

        public override void CharacterAnimationHasEnded(string sAnimationName)
        {
            // Any animation end reported to this behavior completes the hit.
            m_pCharacter.SetNextBehavior(this);
        }
        
        public override bool UpdateCharacter(float fDt)
        {
            if (m_pWalkingBehavior != null)
            {
                // Until the random limit passes, the walker moves the character and its veto
                // result is passed on.
                if (m_oTimeManager.GetTimeElapsedInSeconds() > m_fMaxWalkingTime)
                {
                    FinishWalking();
                }
                else
                {
                    return m_pWalkingBehavior.UpdateCharacter(fDt);
                }
            }
            return false;
        }
        
        public void Hit(AbstractPower pPower)
        {
            string sCurrentAnimationName = m_pCharacter.GetCurrentAnimationName();
            string sNewAnimationName = pPower.GetHitAnimationName();

            AnimTag sCurrentTag;
            // If the walker is still set and no hit prefix matches, the stumble is running.
            if(StringTool.StartWith(sCurrentAnimationName,"Hit_Eplosion"))
            	sCurrentTag = AnimTag.EXPLOSION;
            else if(StringTool.StartWith(sCurrentAnimationName,"Hit_Fire"))
            	sCurrentTag = AnimTag.FIRE;
            else if(StringTool.StartWith(sCurrentAnimationName,"Hit_Electricity"))
            	sCurrentTag = AnimTag.TESLA;
            else if(m_pWalkingBehavior!=null)
            	sCurrentTag = AnimTag.WALK;
            else
            	sCurrentTag = AnimTag.BULLET;
            
            //String tag
            AnimTag sNewTag;
            if(StringTool.StartWith(sNewAnimationName,"Eplosion"))
            	sNewTag = AnimTag.EXPLOSION;
            else if(StringTool.StartWith(sNewAnimationName,"Fire"))
            	sNewTag = AnimTag.FIRE;
            else if(StringTool.StartWith(sNewAnimationName,"Electricity"))
            	sNewTag = AnimTag.TESLA;
            else
            	sNewTag = AnimTag.BULLET;
            
            // A new animation plays only if it isn't an explosion, differs in category from the
            // current one, and no stumble is running. For example, a current Hit_Fire with a new
            // Electricity plays Hit_Electricity, while two bullet hits in a row leave the first
            // one playing.
            bool bPlay = (sNewTag!=AnimTag.EXPLOSION &&
                            !(sNewTag==sCurrentTag));
            if(sCurrentTag == AnimTag.WALK)
            	bPlay = false;
            
            if(bPlay)
            {
                CharacterController.ECharacterAnimationFlags eFlags = pPower.GetHitAnimationFlags();
                float fDur = pPower.GetHitAnimationDuration();
                m_pCharacter.PlayAnimation("Hit_" + sNewAnimationName, eFlags, fDur);
            }
        }
        
        /// <summary>
        /// This is called from the constructor, from UpdateCharacter on timeout and from the
        /// walker's OnTargetReached; clearing the walker first stops UpdateCharacter from
        /// delegating again.
        /// </summary>
        public void FinishWalking()
        {
            if (m_pWalkingBehavior != null)
            {
                m_pWalkingBehavior = null;
            }
            m_pCharacter.PlayAnimation(m_sAnimationName, m_iAnimationFlags, m_fAnimationDuration);
        }
    }
}
