/*
 * Implements a single-tap shot. GestureDetected stores the tap point. After 0.15 s, OnStrike
 * places the shot tile at the bunker's power start point, and the base strike logic runs. Each
 * CreateBehavior call counts a hit, and CanHit returns true only while no hit has been counted. If
 * nothing was hit, OnHitEnd plays an impact explosion at the tap point. The kill sound is
 * Rifle_Shot when something was hit and Impact_Solo otherwise.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

namespace HillsOfGloryPSM
{
	public class Tap_Rifle : AbstractPower
	{
		protected int m_iHitPeoples;
		
		protected Vector2 m_vHitPos;

		protected WWIIMap m_pWWIIMap;

		public Tap_Rifle(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("Tap_Rifle", oScreenCharacter, PowerType.E_POWER_GUNMAN_FIRST, oScene, pPowerManager)
		{
			m_pWWIIMap = pWWIIMap;

			m_fTimeBeforeStrike = 0.15f;

			m_pDamage.SetBaseValue(30.0f);
		}

		public override void Dispose()
		{
		}

		public override void Display()
		{
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				// A direct cast gives null only when pGesture is null; a gesture of another type
				// throws InvalidCastException instead.
				SingleTapGesture pTapGesture = (SingleTapGesture)pGesture;

				if (pTapGesture != null)
				{
					SetState(eState);

					m_vGesturePosition = pTapGesture.GetGestureVector();
					m_vHitPos = m_vGesturePosition;

					// Resetting the counter on each new tap lets CanHit allow a hit again.
					m_iHitPeoples = 0;
				}
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vHitPos;
		}

		protected override bool CanHit(HittableObject oObject)
		{
			return m_iHitPeoples == 0;
		}

		protected override void OnHitEnd()
		{
			if (m_iHitPeoples == 0)
			{
				m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_TAP_RIFLE_EXPLOSION_TILENAME, m_vHitPos, false);
			}
		}

		public override AbstractBehavior CreateBehavior(CharacterController pCharacter)
		{
			m_iHitPeoples++;
			return base.CreateBehavior(pCharacter);
		}

		protected override void PlayLaunchAudio()
		{
		}

		protected override void PlayKillAudio()
		{
			AbstractBasicSoundEffect pEffect = null; 
			if (m_bHasHitSomething)
				pEffect = m_pSoundEngine.GetEffectByName("Rifle_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			else
				pEffect = m_pSoundEngine.GetEffectByName("Impact_Solo", SoundType.SOUND_TYPE_EFFECT, this);

			if (pEffect != null)
			{
				pEffect.Start();

				m_pSoundEngine.ReleaseASoundEffect(pEffect, this);
			}
			
			base.PlayKillAudio();
		}

		protected override void OnLaunch()
		{
			base.OnLaunch();
		}

		protected override void OnUpdateWaitingStrike()
		{
			OnUpdateWaitingStrike_CheckTime();
		}

		protected override void OnStrike()
		{
			Vector2 vBunkerPos = m_pWWIIMap.GetBunkerController().GetPosStartPower();
			m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_TAP_RIFLE_SHOOT_TILENAME, vBunkerPos, false);

			base.OnStrike();
		}
	}
}
