using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! GlobalAreaEffect is the area of a power that hits every target with its full damage.
	//! It is also the base of the other areas: it keeps what it hit since its last Reset
	//! (number of hits, total damage dealt, last target).
	public class GlobalAreaEffect
	{
		protected Vector2 m_vCenter;
		protected float m_fTotalDamage;
		protected int m_iNbHit;
		protected HittableObject m_pLastHittedObject;

		/// <summary>
		/// Counters add up over Hit calls until the next Reset.
		/// </summary>
		public virtual void Reset(Vector2 vCenter)
		{
			SetCenterPosition(vCenter);
			m_fTotalDamage = 0.0f;
			m_iNbHit = 0;
			m_pLastHittedObject = null;
		}

		public virtual void SetCenterPosition(Vector2 vCenter)
		{
			m_vCenter = vCenter;
		}

		//! Returns the damage pObject takes from this area, 0 if it is not hit.
		//! With bPropsOnlyIfCharacterHit, nothing is hit until the area has hit a character.
		public virtual float IsHitByPower(HittableObject pObject, float fDamage, bool bPropsOnlyIfCharacterHit)
		{
			if (bPropsOnlyIfCharacterHit && m_iNbHit == 0)
				return 0.0f;

			return GetDamageOn(pObject, fDamage);
		}

		//! Records a hit of pObject with the damage IsHitByPower gave.
		public virtual void Hit(HittableObject pObject, float fDamage, float fBaseDamage, bool bPropsOnlyIfCharacterHit)
		{
			// No check on fDamage: a hit worth 0 still counts in m_iNbHit and can unlock
			// bPropsOnlyIfCharacterHit.
			m_fTotalDamage += fDamage;
			m_iNbHit++;
			m_pLastHittedObject = pObject;
		}

		public float GetTotalDamage()
		{
			return m_fTotalDamage;
		}

		public int GetNbHit()
		{
			return m_iNbHit;
		}

		public HittableObject LastHittedObject()
		{
			return m_pLastHittedObject;
		}

		//! A copy of the area with the same shape and center, and nothing hit yet.
		public virtual GlobalAreaEffect Clone()
		{
			// MemberwiseClone is shallow. Reset is virtual, so a subclass also clears its own hit
			// state on the clone.
			GlobalAreaEffect pClone = (GlobalAreaEffect)MemberwiseClone();
			pClone.Reset(m_vCenter);
			return pClone;
		}

		public virtual void DisplayDebug()
		{
		}

		public virtual void Dispose()
		{
			m_pLastHittedObject = null;
		}

		/// <summary>
		/// Every target takes the full damage here; an override can make damage depend on the
		/// target.
		/// </summary>
		protected virtual float GetDamageOn(HittableObject pObject, float fDamage)
		{
			return fDamage;
		}
	}
}
