using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! CircleAttenuatedAreaEffect hits the targets whose collision box meets the circle.
	//! The damage falls off linearly with the distance of the target's center, from full damage
	//! at the center to the attenuation ratio (PowersSettings' DPSPercentageOnCircle) on the circle and beyond.
	public class CircleAttenuatedAreaEffect : GlobalAreaEffect
	{
		protected float m_fRadius;
		protected float m_fAttenuation;

		public CircleAttenuatedAreaEffect(float fRadius, float fAttenuation)
		{
			m_fRadius = fRadius;
			m_fAttenuation = fAttenuation;
		}

		public void SetRadius(float fRadius)
		{
			m_fRadius = fRadius;
		}

		public override void DisplayDebug()
		{
			new CircleCollisionElement(m_vCenter, m_fRadius).DebugDisplay(new Vector4(1.0f, 1.0f, 0.0f, 1.0f));
		}

		protected override float GetDamageOn(HittableObject pObject, float fDamage)
		{
			OBB2DCollisionElement pBox = pObject.GetCollisionBox();
			if (!new CircleCollisionElement(m_vCenter, m_fRadius).Overlaps(pBox))
				return 0.0f;

			// The box center is taken as the midpoint of corners 0 and 2, so distance is measured
			// from the center, not the nearest edge.
			float fDistance = ((pBox.GetCorner(0) + pBox.GetCorner(2)) * 0.5f - m_vCenter).Length();
			// Clamped to 1 because a box can meet the circle while its center lies outside it;
			// such a target still gets the attenuation ratio, never less.
			float fRatio = Math.Min(fDistance / m_fRadius, 1.0f);

			// Linear blend from full damage to m_fAttenuation: radius 4, distance 2, attenuation
			// 0.5 gives ratio 0.5 and 75% of fDamage.
			return fDamage * (1.0f + (m_fAttenuation - 1.0f) * fRatio);
		}
	}
}
