/*
 * Fires rockets at the point where a completed long press was made. GestureDetected accepts the
 * gesture only if the base class confirms the press was held long enough and the power is idle,
 * and it stores the gesture's position. OnStrike then resets the launch counters. OnUpdateRunning
 * advances each flying projectile, disposes those that report completion and launches the next
 * rocket once the interval has passed. The power finishes when every planned rocket has been
 * launched and none is still flying.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class LongPressFrag : LongPressPower
	{
		public LongPressFrag (List<List<HittableObject > > oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base ("LongPress_Frag", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_FIRST, oScene, pPowerManager)
		{
			m_vProjectiles = new List<ProjectileBase >();
			m_pWWIIMap = pWWIIMap;
			m_iNbRocketLaunched = 0;
			// This value is overwritten by OnStrike, which plans one rocket per strike.
			m_iNbRocketToLaunch = 2;
			m_bAllRocketLaunched = false;
			m_fTimeSinceLastLaunch = 0.0f;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;

			// The static descriptor is shared by all instances, and each construction writes the
			// same values into it before m_pProjectileDesc takes it.
			s_oNapalmProjectileDesc.eType					= ProjectileType.E_PROJECTILE_TYPE_ROCKET;
			s_oNapalmProjectileDesc.fVelocity				= ConfPowers.F_LONG_PRESS_FRAG_PROJECTILE_VELOCITY;
			s_oNapalmProjectileDesc.fLifetime				= 0.0f;
			s_oNapalmProjectileDesc.fMinScale				= ConfPowers.F_LONG_PRESS_FRAG_MIN_SCALE;
			s_oNapalmProjectileDesc.fMaxScale				= ConfPowers.F_LONG_PRESS_FRAG_MAX_SCALE;
			s_oNapalmProjectileDesc.fMaxScaleCoeff			= ConfPowers.F_LONG_PRESS_FRAG_MAX_SCALE_COEFF;
			s_oNapalmProjectileDesc.sTileNameProjectile		= ConfPowers.S_LONG_PRESS_FRAG_TILENAME_PROJECTILE;
			s_oNapalmProjectileDesc.sTileNameExplosion		= ConfPowers.S_LONG_PRESS_FRAG_TILENAME_EXPLOSION;
			s_oNapalmProjectileDesc.sTileNameBunkerShoot	= ConfPowers.S_LONG_PRESS_FRAG_TILENAME_BUNKER_SHOOT;
			s_oNapalmProjectileDesc.bShowShadow				= true;
			s_oNapalmProjectileDesc.sTileNameShadow			= ConfPowers.S_LONG_PRESS_FRAG_TILENAME_PROJECTILE_SHADOW;
			s_oNapalmProjectileDesc.sExplosionSound			= ConfPowers.S_LONG_PRESS_FRAG_EXPLOSION_SOUND;
			m_pProjectileDesc = s_oNapalmProjectileDesc;
		}
		
		public override void Dispose ()
		{
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				pProjectile.Dispose ();
			}
			
			m_vProjectiles.Clear ();
			m_vProjectiles = null;
			
			base.Dispose ();
		}
		
		public override void CreateAreaEffect ()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect ();
		}

		public override void GestureDetected (PowerState eState, AbstractGesture pGesture)
		{
			if (CheckGestureDetected (eState, pGesture))
			{
				// check if not already in a running state
				if (GetState() == PowerState.E_POWER_STATE_IDLE)
				{
					base.SetState(eState);
					
					SingleLongPressGesture pSingleLongPressGesture = pGesture as SingleLongPressGesture;
					// The gesture's vector becomes the impact point for GetImpactPosition and for
					// every rocket launch.
					m_vGesturePosition = pSingleLongPressGesture.GetGestureVector();
				}
			}
		}

		public override Vector2 GetImpactPosition ()
		{
			return m_vGesturePosition;
		}
		
		protected override bool IsFinished ()
		{
			// Finished only when the last rocket has been launched and every projectile has been
			// removed, so a run lasts until the final rocket reports completion.
			return m_bAllRocketLaunched && m_vProjectiles.Count == 0;
		}
		
		public override string GetHitAnimationName ()
		{
			 return "Explosion";
		}
		
		protected override void PlayLaunchAudio ()
		{
			AbstractBasicSoundEffect pSoundEffect = m_pSoundEngine.GetEffectByName("Throw",SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				m_vPlayedEffects.Add(pSoundEffect);
				m_pSoundEngine.ReleaseASoundEffect(pSoundEffect, this);
			}
		}

		protected override void OnUpdateWaitingStrike ()
		{
			Strike ();
		}
		
		protected override void OnStrike ()
		{
			m_fTimeSinceLastLaunch = 0.0f;
			m_iNbRocketLaunched = 0;
			m_bAllRocketLaunched = false;
			// Each strike plans exactly one rocket.
			m_iNbRocketToLaunch = 1;
		}
		
		protected override void OnUpdateRunning ()
		{
			// Finished projectiles are collected first and removed afterwards, because removing
			// from m_vProjectiles inside its own foreach would throw.
			List< ProjectileBase > pToRemove = new List< ProjectileBase >();
			
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				bool bProjectileUpdateResult = pProjectile.Update (m_oDeltaTime.GetTimeElapsedInSeconds ());
				
				// A true result from Update marks the projectile as done.
				if (bProjectileUpdateResult)
					pToRemove.Add (pProjectile);
			}
			
			foreach (ProjectileBase pProjectile in pToRemove)
			{
				pProjectile.Dispose ();
				m_vProjectiles.Remove (pProjectile);
			}
			
			pToRemove.Clear ();
			
			if (!m_bAllRocketLaunched)
			{
				// Frame time accumulates here. Because OnStrike resets the counter to zero, the
				// first rocket also waits one full interval.
				m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds ();
				
				// The spacing between rockets uses the mortar interval constant.
				if (m_fTimeSinceLastLaunch > ConfPowers.F_LONG_PRESS_MORTAR_TIME_BETWEEN_SHOTS)
				{
					m_fTimeSinceLastLaunch = 0.0f;
					
					ProjectileRocket pRocket = new ProjectileRocket (m_pWWIIMap, this, m_pProjectileDesc);
					pRocket.SetAngularRotationStep (ConfPowers.F_LONG_PRESS_FRAG_ANGULAR_ROTATION_STEP);
					
					m_vProjectiles.Add (pRocket);
					pRocket.Launch (m_vGesturePosition);
					
					m_iNbRocketLaunched++;
					// With one rocket planned, this flag turns true after the first launch and
					// stops further launches.
					m_bAllRocketLaunched = m_iNbRocketLaunched >= m_iNbRocketToLaunch;
				}
			}
		}
		
		// static attributes
		private static ProjectileDesc s_oNapalmProjectileDesc = new ProjectileDesc ();
		
		// variables
		protected bool						m_bAllRocketLaunched;
		protected int						m_iNbRocketLaunched;
		protected int						m_iNbRocketToLaunch;
		protected float						m_fTimeSinceLastLaunch;

		protected ProjectileDesc			m_pProjectileDesc;
		protected WWIIMap					m_pWWIIMap;
		
		protected List<ProjectileBase >	m_vProjectiles = new List<ProjectileBase> ();
	}
}
