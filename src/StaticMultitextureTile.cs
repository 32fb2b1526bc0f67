/*
 * Concrete two-texture tile that owns its MultitexturedTileBase, rebuilds the quad from its
 * current Size on Invalidate, and disposes the geometry on Dispose.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class StaticMultitextureTile : BaseMultitexturedTile, IDisposable
	{
		MultitexturedTileBase _geometry;
		
		public StaticMultitextureTile(Vector2 size) : base(size)
		{
			_geometry = new MultitexturedTileBase();
		}
		
		public StaticMultitextureTile(Vector2 size, TilesEntry tileEntry1, TilesEntry tileEntry2) : base(size)
		{
			// _geometry must exist before Compose runs, because Compose reaches it through
			// GetBase.
			_geometry = new MultitexturedTileBase();
			Compose(tileEntry1, tileEntry2);
		}
		
		public StaticMultitextureTile(StaticMultitextureTile copy) : base(copy)
		{
			// The copy composes from the source's entries and builds its own geometry instead of
			// sharing the source's.
			_geometry = new MultitexturedTileBase();

			Compose(copy._geometry.tile1, copy._geometry.tile2);
		}
		
		public override void Dispose()
		{
			if (_geometry != null) 
			{
				if (_geometry.geometry != null)
					_geometry.geometry.Dispose();
				_geometry.geometry = null;
			}
			_geometry = null;
		}
		
		public override BaseTile Clone()
		{
			return  new StaticMultitextureTile(this);
		}
		
		public override BaseTile DynamicClone()
		{
			// This tile has no dynamic form, so callers get null.
			return null;
		}
		
		public override void Display()
		{
			// Nothing is drawn until a build has succeeded with both atlases set.
			if (_geometry.geometry == null) return;

			Atlas.ActivateAtlas();
			
			_geometry.geometry.Display();
		}
		
		public override void Invalidate()
		{
			// Sizes the quad from the tile's Size, whereas Compose uses tile1's frame size.
			_geometry.geometry = BuildGeometry(Size);
		}
		
		protected override MultitexturedTileBase GetBase()
		{
			return _geometry;
		}
	}
}
