/*
 * Sets a blinking mine tile at the pinch point on launch and waits F_PINCH_TRAP_BLINK_DURATION
 * before striking. At strike it centres the area effect on that point. At finish it stops the mine
 * tile and starts an explosion and its sound in the same place. Dead characters of hittable type
 * E_HITTABLE_FIRST get a WalkingToTrapBehavior heading to the point, and any other character gets
 * the base behaviour.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Pinch: a trap set at the centre of the pinch; once it has blinked it strikes the units around it, and the soldiers it kills walk into it.
	public class Pinch_Trap : AbstractPower
	{
		public static readonly string S_PINCH_TRAP_TILENAME_TRAP = "POWER_Mine";
		public static readonly string S_PINCH_TRAP_TILENAME_EXPLOSION = "EXPLOSION_Mortier";
		public static readonly string S_PINCH_TRAP_EXPLOSION_SOUND = "Explosion_Frag";

		protected WWIIMap m_pWWIIMap;
		protected AbstractImpactTile m_pTrapTile;

		public Pinch_Trap(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("Pinch_Trap", oScreenCharacter, PowerType.E_POWER_LOGISTICIAN_FIRST, oScene, pPowerManager)
		{
			m_pWWIIMap = pWWIIMap;
			m_pTrapTile = null;
			// Waited out by OnUpdateWaitingStrike_CheckTime before OnStrike runs.
			m_fTimeBeforeStrike = ConfPowers.F_PINCH_TRAP_BLINK_DURATION;
			m_bWaitEndRunning = true;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				m_vGesturePosition = (pGesture as PinchGesture).GetEndingPoint();
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}

		protected override void OnLaunch()
		{
			// The returned tile is kept so that OnFinish can stop it.
			m_pTrapTile = m_pWWIIMap.GetExplosionsManager().StartImpact(S_PINCH_TRAP_TILENAME_TRAP, m_vGesturePosition, true);
			m_pTrapTile.PlayAnimation("BLINK");
			PlaySound("Mine_Set");
		}

		protected override void OnUpdateWaitingStrike()
		{
			OnUpdateWaitingStrike_CheckTime();
		}

		protected override void OnStrike()
		{
			// The area only moves to the trap at strike, after the blink delay.
			m_pPowerAreaEffect.SetCenterPosition(m_vGesturePosition);
		}

		protected override void OnFinish()
		{
			// Relies on OnLaunch having stored the tile. The field is cleared once the tile is
			// stopped.
			m_pTrapTile.StopImpact();
			m_pTrapTile = null;
			m_pWWIIMap.GetExplosionsManager().StartImpact(S_PINCH_TRAP_TILENAME_EXPLOSION, m_vGesturePosition);
			PlaySound(S_PINCH_TRAP_EXPLOSION_SOUND);
		}

		protected void PlaySound(string sSoundName)
		{
			// Shared by the set sound and the explosion sound. Each started effect is recorded in
			// m_vPlayedEffects.
			AbstractBasicSoundEffect pSound = m_pSoundEngine.GetEffectByName(sSoundName, SoundType.SOUND_TYPE_EFFECT, this);
			if (pSound != null)
			{
				pSound.Start();
				m_vPlayedEffects.Add(pSound);
				m_pSoundEngine.ReleaseASoundEffect(pSound, this);
			}
		}

		public override AbstractBehavior CreateBehavior(CharacterController pCharacter)
		{
			// Only dead characters of this type walk into the trap; living ones and other types
			// fall through to the base behaviour.
			if (pCharacter.IsDead() && pCharacter.GetHittableType() == EHittable.E_HITTABLE_FIRST)
				return new WalkingToTrapBehavior(pCharacter, this, m_vGesturePosition);
			return base.CreateBehavior(pCharacter);
		}

		public override string GetHitAnimationName()
		{
			return "Explosion";
		}

		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			// END_CALLBACK is among the flags, unlike the timed fire animation of Pinch_Napalm.
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
	}
}
