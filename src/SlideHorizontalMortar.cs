/*
 * Uses the same slide-driven target as SlideHorizontal_Mine, but fires rockets with a shadow and
 * an explosion sound, set from the mortar constants. Its OnUpdateRunning replaces the base one
 * without calling it. Each frame it first updates every live rocket and drops the finished ones.
 * Then, until the target leaves the screen, it places the target along the velocity by the power's
 * elapsed time. It launches a rocket from the target each time the firing interval is exceeded.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Horizontal slide: SlideHorizontal_Mine's moving target along the slide, shelled by mortar rockets instead of mines.
	public class SlideHorizontalMortar : SlideHorizontal_Mine
	{
		public SlideHorizontalMortar(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "SlideHorizontal_Mortar";
			// Speed is distance over time between shots, so consecutive rockets leave roughly one
			// configured distance apart.
			m_fVelocity = ConfPowers.F_HORIZONTAL_MORTAR_DISTANCE_BETWEEN_SHOTS / ConfPowers.F_HORIZONTAL_MORTAR_TIME_BETWEEN_SHOTS;
			m_pProjectileDesc.eType = ProjectileType.E_PROJECTILE_TYPE_ROCKET;
			m_pProjectileDesc.fVelocity = ConfPowers.F_HORIZONTAL_MORTAR_PROJECTILE_VELOCITY;
			m_pProjectileDesc.fMinScale = ConfPowers.F_HORIZONTAL_MORTAR_MIN_SCALE;
			m_pProjectileDesc.fMaxScale = ConfPowers.F_HORIZONTAL_MORTAR_MAX_SCALE;
			m_pProjectileDesc.fMaxScaleCoeff = ConfPowers.F_HORIZONTAL_MORTAR_MAX_SCALE_COEFF;
			m_pProjectileDesc.sTileNameProjectile = ConfPowers.S_HORIZONTAL_MORTAR_TILENAME_PROJECTILE;
			m_pProjectileDesc.sTileNameExplosion = ConfPowers.S_HORIZONTAL_MORTAR_TILENAME_EXPLOSION;
			m_pProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_HORIZONTAL_MORTAR_TILENAME_BUNKER_SHOOT;
			m_pProjectileDesc.bShowShadow = true;
			m_pProjectileDesc.sTileNameShadow = ConfPowers.S_HORIZONTAL_MORTAR_TILENAME_PROJECTILE_SHADOW;
			m_pProjectileDesc.sExplosionSound = ConfPowers.S_HORIZONTAL_MORTAR_EXPLOSION_SOUND;
		}

		protected override void OnUpdateRunning()
		{
			float fDeltaTime = m_oDeltaTime.GetTimeElapsedInSeconds();

			// The loop walks a copy, because removing from m_vProjectiles while enumerating it
			// would break the enumerator.
			foreach (ProjectileBase pProjectile in new List<ProjectileBase>(m_vProjectiles))
			{
				// A true result from Update ends the rocket: it is disposed and removed. Rockets
				// keep updating after the move completes.
				if (pProjectile.Update(fDeltaTime))
				{
					pProjectile.Dispose();
					m_vProjectiles.Remove(pProjectile);
				}
			}

			if (m_bMoveCompleted == false)
			{
				// The position is recomputed from the total elapsed time, not accumulated, so it
				// does not drift; for example, start (100,200), velocity (0,-300) and 0.5 s give
				// (100,50).
				m_vPosition = m_vStartPosition + (m_fPowerCurrentTime * m_vVelocity);
				// The move ends once the point leaves the screen widened by half the target size
				// on each side, lower bounds inclusive and upper bounds exclusive. With width 640
				// and half width 32, X stays inside from -32 up to just below 672.
				m_bMoveCompleted = !((-m_vTargetHalfSize.X <= m_vPosition.X) && (m_vPosition.X < m_vScreenSize.X + m_vTargetHalfSize.X) && (-m_vTargetHalfSize.Y <= m_vPosition.Y) && (m_vPosition.Y < m_vScreenSize.Y + m_vTargetHalfSize.Y));

				m_fTimeSinceLastLaunch += fDeltaTime;
				// The comparison is strict and the timer resets to zero instead of keeping the
				// overshoot, so the real spacing runs up to one frame longer; a 0.5 s interval at
				// 30 frames per second fires about every 16 frames.
				if (m_fTimeSinceLastLaunch > ConfPowers.F_HORIZONTAL_MORTAR_TIME_BETWEEN_SHOTS)
				{
					m_fTimeSinceLastLaunch = 0.0f;
					ProjectileBase pRocket = new ProjectileRocket(m_pWWIIMap, this, m_pProjectileDesc);
					m_vProjectiles.Add(pRocket);
					// The rocket joins the list before Launch, so the next frame's loop updates
					// it.
					pRocket.Launch(m_vPosition);

					AbstractBasicSoundEffect pSound = m_pSoundEngine.GetEffectByName("Mortar_Throw", SoundType.SOUND_TYPE_EFFECT, this);
					if (pSound != null)
					{
						pSound.Start();
						m_vPlayedEffects.Add(pSound);
						m_pSoundEngine.ReleaseASoundEffect(pSound, this);
					}
				}
			}
		}
	}
}
