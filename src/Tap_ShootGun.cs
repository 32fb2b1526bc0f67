/*
 * Implements an instant shotgun tap power with no projectiles. A tap while idle stores the target,
 * OnLaunch shows a muzzle tile at the bunker's firing point, and OnStrike, called right away from
 * the waiting state, shows the explosion tile at the tap point after the base strike logic runs.
 * Only a fire-and-forget sound and two impact tiles are started, so Dispose has nothing to
 * release.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using PostIt = Sce.PlayStation.HighLevel.GameEngine2D.PostIt;

namespace HillsOfGloryPSM
{
	public class Tap_ShootGun : AbstractPower
	{
		protected float m_fTimeSinceLastLaunch;
		protected WWIIMap m_pWWIIMap;

		public Tap_ShootGun(List<List<HittableObject> > oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
		: base("Tap_ShotGun", oScreenCharacter, PowerType.E_POWER_GUNMAN_FIRST, oScene, pPowerManager)
		{
			m_pWWIIMap = pWWIIMap;
			m_fTimeSinceLastLaunch = 0.0f;
			m_fTimeBeforeStrike = 0.0f;
			m_fTimeBeforeStrike = 0.15f;
			
		}
		
		public override void Dispose()
		{

		}
				
		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}
		
		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			// Taps are ignored unless the power is idle, so a second tap cannot retarget a shot in
			// progress.
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SingleTapGesture pTapGesture = (SingleTapGesture)pGesture;
				if (pTapGesture != null)
				{
					SetState(eState);
					m_vGesturePosition = pTapGesture.GetGestureVector();
				}
			}
		}

		protected override void OnLaunch()
		{
			base.OnLaunch();
			
			Vector2 v2BunkerPos = m_pWWIIMap.GetBunkerController().GetPosStartPower();
			// The muzzle tile plays once at the bunker's firing point, not at the target.
			m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_TAP_SHOOTGUN_SHOOT_TILENAME, v2BunkerPos, false);
		}
				
		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		protected override void OnStrike()
		{
			base.OnStrike();
			m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_TAP_SHOOTGUN_EXPLOSION_TILENAME, m_vGesturePosition, false);
		}
		
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pSoundEffect = m_pSoundEngine.GetEffectByName("Shotgun_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				m_pSoundEngine.ReleaseASoundEffect(pSoundEffect, this);
			}
		}
	}
}
