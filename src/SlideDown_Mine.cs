/*
 * Reuses the mine-laying behaviour of SlideHorizontal_Mine with the slide-down constants and the
 * gunman's second power type. A gesture is taken only while the power is idle; gestures in any
 * other state are ignored. On such a gesture it records where the slide began and turns the slide
 * direction into the travel velocity. It also sets each mine's lifetime to the power's current
 * duration.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Slide down: SlideHorizontal_Mine's mine layer, laying its mines from the bunker along the slide.
	public class SlideDown_Mine : SlideHorizontal_Mine
	{
		public SlideDown_Mine(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "SlideDown_Mine";
			m_ePower = PowerType.E_POWER_GUNMAN_SECOND;
			// Speed is the distance between shots divided by the time between shots, so the point
			// moves one shot spacing per firing interval; for example, 100 units every 0.5 s gives
			// 200 units per second.
			m_fVelocity = ConfPowers.F_SLIDEDOWN_MINES_DISTANCE_BETWEEN_SHOTS / ConfPowers.F_SLIDEDOWN_MINES_TIME_BETWEEN_SHOTS;
			m_pProjectileDesc.fVelocity = ConfPowers.F_SLIDEDOWN_MINES_PROJECTILE_VELOCITY;
			m_pProjectileDesc.fMinScale = ConfPowers.F_SLIDEDOWN_MINES_MIN_SCALE;
			m_pProjectileDesc.fMaxScale = ConfPowers.F_SLIDEDOWN_MINES_MAX_SCALE;
			m_pProjectileDesc.fMaxScaleCoeff = ConfPowers.F_SLIDEDOWN_MINES_MAX_SCALE_COEFF;
			m_pProjectileDesc.sTileNameProjectile = ConfPowers.S_SLIDEDOWN_MINES_TILENAME_PROJECTILE;
			m_pProjectileDesc.sTileNameExplosion = ConfPowers.S_SLIDEDOWN_MINES_TILENAME_EXPLOSION;
			m_pProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_SLIDEDOWN_MINES_TILENAME_BUNKER_SHOOT;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				// The gesture must be a SingleSlideDownGesture. The "as" cast gives null for any
				// other type, and the next line would then throw.
				SingleSlideDownGesture pSlideDownGesture = pGesture as SingleSlideDownGesture;

				m_vStartPosition = pSlideDownGesture.GetStartingPoint();
				// Normalize keeps only the slide's direction, so the speed is m_fVelocity however
				// long or fast the finger moved.
				m_vVelocity = pSlideDownGesture.GetGestureVector().Normalize() * m_fVelocity;
				// The lifetime is read from the power duration at the moment of the gesture.
				m_pProjectileDesc.fLifetime = m_pPowerDuration.GetValue();
			}
		}
	}
}
