/*
 * Implements a tap power that fires rockets at the tapped point. GestureDetected stores the tap
 * while the power is idle, with its Y capped at the bunker's Y. OnStrike resets the launch
 * counters, and OnUpdateRunning updates each live rocket, removes those whose Update returns true,
 * and launches a new ProjectileRocket each time F_TAP_ROCKET_TIME_BETWEEN_SHOTS elapses until the
 * count is reached. The power reports finished only when all rockets are launched and the list is
 * empty. Its MultipleAreaEffect collects the area effects that each rocket adds and removes.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using PostIt = Sce.PlayStation.HighLevel.GameEngine2D.PostIt;

namespace HillsOfGloryPSM
{
	public class Tap_Rocket : AbstractPower
	{
		protected bool m_bAllRocketLaunched;
		protected int m_iNbRocketLaunched;
		protected int m_iNbRocketToLaunch;
		protected float m_fTimeSinceLastLaunch;
		
		protected List<ProjectileBase> m_vProjectiles;
		protected ProjectileDesc m_pProjectileDesc;

		/// <summary>
		/// Shared by all instances: each constructor refills the same static descriptor, and every
		/// rocket reads its settings from it.
		/// </summary>
		private static ProjectileDesc s_oRocketProjectileDesc = new ProjectileDesc();
		protected WWIIMap m_pWWIIMap;

		public Tap_Rocket(List<List<HittableObject> > oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
		: base("Tap_Rocket", oScreenCharacter, PowerType.E_POWER_GUNMAN_FIRST, oScene, pPowerManager)
		{
			m_vProjectiles = new List<ProjectileBase>();
			m_pWWIIMap = pWWIIMap;
			m_iNbRocketLaunched = 0;
			// OnStrike replaces this with 1.
			m_iNbRocketToLaunch = 2;
			m_bAllRocketLaunched = false;
			m_fTimeSinceLastLaunch = 0.0f;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			s_oRocketProjectileDesc.eType                       = ProjectileType.E_PROJECTILE_TYPE_ROCKET;
			s_oRocketProjectileDesc.fVelocity                   = ConfPowers.F_TAP_ROCKET_PROJECTILE_VELOCITY;
			s_oRocketProjectileDesc.fLifetime                   = 0.0f;
			s_oRocketProjectileDesc.fMinScale                   = ConfPowers.F_TAP_ROCKET_MIN_SCALE;
			s_oRocketProjectileDesc.fMaxScale                   = ConfPowers.F_TAP_ROCKET_MAX_SCALE;
			s_oRocketProjectileDesc.fMaxScaleCoeff              = ConfPowers.F_TAP_ROCKET_MAX_SCALE_COEFF;
			s_oRocketProjectileDesc.sTileNameProjectile         = ConfPowers.S_TAP_ROCKET_TILENAME_PROJECTILE;
			s_oRocketProjectileDesc.sTileNameExplosion          = ConfPowers.S_TAP_ROCKET_TILENAME_EXPLOSION;
			s_oRocketProjectileDesc.sTileNameBunkerShoot        = ConfPowers.S_TAP_ROCKET_TILENAME_BUNKER_SHOOT;
			s_oRocketProjectileDesc.sExplosionSound             = ConfPowers.S_TAP_ROCKET_EXPLOSION_SOUND;
			s_oRocketProjectileDesc.bShowShadow                 = true;
			s_oRocketProjectileDesc.sTileNameShadow             = ConfPowers.S_LONG_PRESS_MORTAR_TILENAME_PROJECTILE_SHADOW;
			
			m_pProjectileDesc = s_oRocketProjectileDesc;
		}
		
		public override void Dispose()
		{
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				pProjectile.Dispose();
			}
			m_vProjectiles.Clear();
			m_vProjectiles = null;
			
			base.Dispose();
		}
		
		/// <summary>
		/// Rockets add and remove their own cloned effects here, so the area effect holds an entry
		/// only for a rocket in its impact frame.
		/// </summary>
		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}
		
		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}
		
		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				SingleTapGesture pSingleTapGesture = pGesture as SingleTapGesture;
				m_vGesturePosition = pSingleTapGesture.GetGestureVector();
				Vector3 v3BunkerPos = m_pWWIIMap.GetBunkerController().GetPosition();
				// A tap beyond the bunker's Y is pulled back to the bunker's Y before it is used
				// as the target.
				if(m_vGesturePosition.Y > v3BunkerPos.Y)
				{
					m_vGesturePosition.Y = v3BunkerPos.Y;
				}
			}
		}
		
		protected override bool IsFinished()
		{
			// A strike that has launched everything still waits for the last rocket to explode and
			// be removed.
			return m_bAllRocketLaunched && (m_vProjectiles.Count == 0);
		}
		
		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		protected override void OnStrike()
		{
			// Because the timer restarts at 0, the first rocket leaves only after one full shot
			// interval.
			m_fTimeSinceLastLaunch = 0.0f;
			m_iNbRocketLaunched = 0;
			m_bAllRocketLaunched = false;
			
			m_iNbRocketToLaunch = 1;
		}
		
		protected override void OnUpdateRunning()
		{
			// Update all projectiles
			for (int i = 0; i < m_vProjectiles.Count; )
			{
				// The same elapsed time drives every rocket and the launch timer.
				bool bRemove = m_vProjectiles[i].Update(m_oDeltaTime.GetTimeElapsedInSeconds());
				if (!bRemove)
				{
					++i;
				}
				else
				{
					// i is not advanced after a removal, because the next rocket shifts into slot
					// i.
					m_vProjectiles[i].Dispose();
					m_vProjectiles.Remove(m_vProjectiles[i]);
				}
			}
			if (!m_bAllRocketLaunched)
			{
				m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
				if (m_fTimeSinceLastLaunch > ConfPowers.F_TAP_ROCKET_TIME_BETWEEN_SHOTS)
				{
					m_fTimeSinceLastLaunch = 0.0f;
					// Launch rocket
					ProjectileRocket pRocket = new ProjectileRocket(m_pWWIIMap, this, m_pProjectileDesc);
					m_vProjectiles.Add(pRocket);
					pRocket.Launch(m_vGesturePosition);

					// Update launched rocket count
					++m_iNbRocketLaunched;
					// With a count of 1 the first launch ends the launching phase; with 2, the
					// second launch does.
					m_bAllRocketLaunched = (m_iNbRocketLaunched >= m_iNbRocketToLaunch);
				}
			}
		}
		
		public override String GetHitAnimationName()
		{
			return "Explosion";
		}
		
		public override float GetHitAnimationDuration()
		{
			return 0.0f;
		}
		
		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			// This hit includes the DAMAGE flag and an end callback, which the Tesla power's flags
			// do not.
			return   CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE
			              | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
			              | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
			              | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
		
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pSoundEffect = null;
			pSoundEffect = m_pSoundEngine.GetEffectByName("Rocket_Throw", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				// The effect is kept in m_vPlayedEffects as well as released to the sound engine.
				m_vPlayedEffects.Add(pSoundEffect);
				m_pSoundEngine.ReleaseASoundEffect(pSoundEffect, this);
			}
		}
	}
}
