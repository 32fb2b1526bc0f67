/*
 * Impact pool that holds a single tile built at construction. With replay on, every request
 * returns that same tile; otherwise the tile is returned only while it is not displayed, and null
 * is returned meanwhile.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
	public class StaticImpactStorage : AbstractImpactStorage
	{
		protected StaticImpactTile		m_pStaticImpactTile;

		public StaticImpactStorage(eRenderingPoolOperationType eLayer, bool bReplayTile, bool bUseFlip, string sName, string sAnimName)
			:base (eLayer, bReplayTile)
		{
			m_pStaticImpactTile = new StaticImpactTile();
			m_pStaticImpactTile.Init(sName, sAnimName, bUseFlip);
		}

		public override void Dispose()
		{
			m_pStaticImpactTile.Dispose();
		}

		public override AbstractImpactTile GetImpactTile()
		{
			if (m_bReplayTile || m_pStaticImpactTile.IsDisplayed() == false)
			{
				return m_pStaticImpactTile;
			}

			return null;
		}

		public override Vector2	GetSize()
		{
			return m_pStaticImpactTile.GetSize();
		}
	};
};
