using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! LimitedTargetAreaEffect is a box that hits at most a given number of targets
	//! between two Resets: the targets already hit go on being hit, no new one once the limit is reached.
	public class LimitedTargetAreaEffect : BoxAreaEffect
	{
		protected int m_iMaxTargets;
		protected HashSet<HittableObject> m_oHitTargets;

		public LimitedTargetAreaEffect(int iMaxTargets)
		{
			m_iMaxTargets = iMaxTargets;
			m_oHitTargets = new HashSet<HittableObject>();
		}

		public override void Reset(Vector2 vCenter)
		{
			base.Reset(vCenter);
			// A fresh set per Reset, so the target limit is counted anew for each activation.
			m_oHitTargets = new HashSet<HittableObject>();
		}

		public override void Hit(HittableObject pObject, float fDamage, float fBaseDamage, bool bPropsOnlyIfCharacterHit)
		{
			base.Hit(pObject, fDamage, fBaseDamage, bPropsOnlyIfCharacterHit);
			m_oHitTargets.Add(pObject);
		}

		protected override float GetDamageOn(HittableObject pObject, float fDamage)
		{
			// Once the limit is reached, targets already hit keep their damage and any new one
			// gets 0. A limit of 0 blocks every target.
			if (m_oHitTargets.Count >= m_iMaxTargets && !m_oHitTargets.Contains(pObject))
				return 0.0f;

			return base.GetDamageOn(pObject, fDamage);
		}
	}
}
