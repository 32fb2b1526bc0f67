using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! MultipleAreaEffect gathers the areas of a power with several impacts (projectiles, explosions, ninjas...).
	//! A target takes the sum of the damage of the areas it is in, and each of these areas records the hit.
	//! Reset empties it: the power adds its areas again as they appear.
	public class MultipleAreaEffect : GlobalAreaEffect
	{
		/// <summary>
		/// Sub-areas currently able to hit. The power adds each one when it appears and removes it
		/// when it ends.
		/// </summary>
		protected List<GlobalAreaEffect> m_oAreaEffects = new List<GlobalAreaEffect>();

		public void AddAreaEffect(GlobalAreaEffect pAreaEffect)
		{
			m_oAreaEffects.Add(pAreaEffect);
		}

		public void RemoveAreaEffect(GlobalAreaEffect pAreaEffect)
		{
			m_oAreaEffects.Remove(pAreaEffect);
		}

		public override void Reset(Vector2 vCenter)
		{
			base.Reset(vCenter);
			// A new list replaces the old one, so no area from before the reset stays in the set.
			m_oAreaEffects = new List<GlobalAreaEffect>();
		}

		public override float IsHitByPower(HittableObject pObject, float fDamage, bool bPropsOnlyIfCharacterHit)
		{
			// Sum of every sub-area's damage on the target. An empty set gives 0, which counts as
			// no hit.
			float fTotal = 0.0f;
			foreach (GlobalAreaEffect pAreaEffect in m_oAreaEffects)
				fTotal += pAreaEffect.IsHitByPower(pObject, fDamage, bPropsOnlyIfCharacterHit);

			return fTotal;
		}

		public override void Hit(HittableObject pObject, float fDamage, float fBaseDamage, bool bPropsOnlyIfCharacterHit)
		{
			base.Hit(pObject, fDamage, fBaseDamage, bPropsOnlyIfCharacterHit);

			foreach (GlobalAreaEffect pAreaEffect in m_oAreaEffects)
			{
				// Each sub-area is asked again with the base damage, not the summed fDamage, so it
				// records only its own share. Areas that give 0 record nothing.
				float fAreaDamage = pAreaEffect.IsHitByPower(pObject, fBaseDamage, bPropsOnlyIfCharacterHit);
				if (fAreaDamage > 0.0f)
					pAreaEffect.Hit(pObject, fAreaDamage, fBaseDamage, bPropsOnlyIfCharacterHit);
			}
		}

		public override GlobalAreaEffect Clone()
		{
			MultipleAreaEffect pClone = new MultipleAreaEffect();
			pClone.SetCenterPosition(m_vCenter);
			// Each sub-area is cloned too, so the clone and the original never share area objects.
			foreach (GlobalAreaEffect pAreaEffect in m_oAreaEffects)
				pClone.AddAreaEffect(pAreaEffect.Clone());

			return pClone;
		}

		public override void DisplayDebug()
		{
			foreach (GlobalAreaEffect pAreaEffect in m_oAreaEffects)
				pAreaEffect.DisplayDebug();
		}

		public override void Dispose()
		{
			base.Dispose();
			m_oAreaEffects.Clear();
		}
	}
}
