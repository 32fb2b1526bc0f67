/*
 * Base for impact-tile pools: it stores the rendering layer for their tiles and whether a tile
 * that is still displayed may be handed out again, while subclasses supply GetImpactTile and
 * GetSize.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
	public abstract class AbstractImpactStorage : IDisposable
	{
		protected eRenderingPoolOperationType	m_eLayer;
		protected bool							m_bReplayTile;

		public AbstractImpactStorage(eRenderingPoolOperationType eLayer, bool bReplayTile)
		{
			m_eLayer = eLayer;
			m_bReplayTile = bReplayTile;
		}

		/// <summary>
		/// Does nothing here; subclasses override it to dispose the tiles they own.
		/// </summary>
		public virtual void Dispose()
		{}

		public eRenderingPoolOperationType GetLayer()
		{
			return m_eLayer;
		}

		public abstract AbstractImpactTile GetImpactTile();
		public abstract Vector2 GetSize();
	};
};
