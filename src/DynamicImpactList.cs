/*
 * Keeps a fixed ring of pre-built impact tiles and hands them out in order, wrapping at the end.
 * With replay off, it refuses the next tile while that tile is still displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
	public class DynamicImpactList : AbstractImpactStorage
	{
		protected int							m_iNumberReserved;
		protected List<DynamicImpactTile>		m_oTilesList = new List<DynamicImpactTile>();
		protected int							m_itNextImpact;

		public DynamicImpactList(eRenderingPoolOperationType eLayer, bool bReplayTile, bool bUseFlip, string sName, string sAnimName, int iNbReserved)
			:base (eLayer, bReplayTile)
		{
			m_iNumberReserved = iNbReserved;

			// Reserves tile resources for the whole batch before the tiles themselves are created
			// and initialised.
			DynamicImpactTile.Reserve(sName, m_iNumberReserved, bUseFlip);

			for (int i = 0; i < m_iNumberReserved; ++i)
			{
				DynamicImpactTile pTile = new DynamicImpactTile();
				pTile.Init(sName, sAnimName, bUseFlip);
				m_oTilesList.Add(pTile);
			}

			m_itNextImpact = 0;
		}

		public override void Dispose()
		{
			foreach (DynamicImpactTile pTile in m_oTilesList)
			{
				pTile.Dispose();
			}
		}

		public override AbstractImpactTile GetImpactTile()
		{
			AbstractImpactTile pTile = m_oTilesList[m_itNextImpact];

			// With replay off and the next tile still on screen, the cursor stays put and null is
			// returned. Example: with three tiles and the cursor at 2, tile 2 is returned and the
			// cursor wraps to 0.
			if (m_bReplayTile || pTile.IsDisplayed() == false)
			{
				m_itNextImpact++;
				if (m_itNextImpact >= m_oTilesList.Count)
				{
					m_itNextImpact = 0;
				}
				return pTile;
			}

			return null;
		}

		public override Vector2	GetSize()
		{
			// Reports the size of the tile next in line. With zero reserved tiles the list is
			// empty, and this index throws, as GetImpactTile does.
			return m_oTilesList[m_itNextImpact].GetSize();
		}
	};
};
