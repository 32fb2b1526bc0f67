using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! BoxAreaEffect hits, with full damage, the targets whose collision box meets
	//! the axis-aligned box of the given size around the center (touching counts).
	public class BoxAreaEffect : GlobalAreaEffect
	{
		protected Vector2 m_vBoxSize;

		public void SetBoxSize(Vector2 vSize)
		{
			m_vBoxSize = vSize;
		}

		public Vector2 GetSize()
		{
			return m_vBoxSize;
		}

		public override void DisplayDebug()
		{
			GetBox().DebugDisplay(new Vector4(1.0f, 1.0f, 0.0f, 1.0f));
		}

		/// <summary>
		/// The effect is all or nothing. There is no falloff with distance from the centre.
		/// </summary>
		protected override float GetDamageOn(HittableObject pObject, float fDamage)
		{
			return GetBox().Overlaps(pObject.GetCollisionBox()) ? fDamage : 0.0f;
		}

		/// <summary>
		/// The box is rebuilt from the current centre on each call, so moving m_vCenter needs no
		/// other update. Angle 0 keeps it axis-aligned.
		/// </summary>
		protected OBB2DCollisionElement GetBox()
		{
			return new OBB2DCollisionElement(m_vCenter, m_vBoxSize.X, m_vBoxSize.Y, 0.0f);
		}
	}
}
