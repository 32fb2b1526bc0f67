/*
 * Fires one tilting bomb at a fixed screen point and steps it until it arrives. NukeBomb wraps the
 * rocket's own update and turns its tile from a start angle to an end angle in step with how much
 * of the flight is done. OnStrike creates, stores and launches the bomb and plays the throw sound.
 * OnUpdateRunning then updates each stored projectile and drops those whose update returns true.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Double slide down: DoubleSlideDownMortar firing a single bomb at the middle of the field, tilting as it falls.
	public class DoubleSlideDown_Nuke : DoubleSlideDownMortar
	{
		public class NukeBomb : ProjectileRocket
		{
			public NukeBomb(WWIIMap pWWIIMap, AbstractPower pPower, ProjectileDesc oDesc) : base(pWWIIMap, pPower, oDesc)
			{
			}

			protected override bool UpdateProjectile()
			{
				bool bHasArrived = base.UpdateProjectile();
				// t is the share of the flight covered: time times speed, over the total distance,
				// capped at 1 so the angle holds its end value after arrival. Example: velocity
				// 200, distance 400, 1 s elapsed gives t = 0.5, halfway between the two angles.
				float t = Math.Min(m_fCurrentTime * m_fVelocity / m_fDistance, 1.0f);
				float fAngle = ConfPowers.F_DOUBLESLIDEDOWN_NUKE_ANGLE_START + t * (ConfPowers.F_DOUBLESLIDEDOWN_NUKE_ANGLE_END - ConfPowers.F_DOUBLESLIDEDOWN_NUKE_ANGLE_START);
				// The interpolated angle is in radians and is turned into degrees before it goes
				// to the tile.
				m_pTile.SetZAxisRotation(fAngle * MathExtension.ConvertRadToDeg);
				return bHasArrived;
			}
		}

		public DoubleSlideDown_Nuke(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "DoubleSlide_Nuke";
		}

		public override Vector2 GetImpactPosition()
		{
			// x = 320 is half of Renderer.DisplayWidth (640), the horizontal middle of the screen.
			return new Vector2(320.0f, ConfPowers.F_DOUBLESLIDEDOWN_NUKE_BOMB_POSITION_Y);
		}

		protected override void OnStrike()
		{
			NukeBomb pBomb = new NukeBomb(m_pWWIIMap, this, m_pProjectileDesc);
			m_vProjectiles.Add(pBomb);
			pBomb.Launch(GetImpactPosition());
			m_bTimeElapsed = true;

			AbstractBasicSoundEffect pLaunchEffect = m_pSoundEngine.GetEffectByName("Mortar_Throw", SoundType.SOUND_TYPE_EFFECT, this);
			if (pLaunchEffect != null)
			{
				pLaunchEffect.Start();
				m_vPlayedEffects.Add(pLaunchEffect);
				m_pSoundEngine.ReleaseASoundEffect(pLaunchEffect, this);
			}
		}

		protected override void OnUpdateRunning()
		{
			// Iterating over a copy lets finished projectiles be removed from m_vProjectiles
			// inside the loop.
			foreach (ProjectileBase pProjectile in new List<ProjectileBase>(m_vProjectiles))
			{
				if (pProjectile.Update(m_oDeltaTime.GetTimeElapsedInSeconds()))
					m_vProjectiles.Remove(pProjectile);
			}
		}
	}
}
