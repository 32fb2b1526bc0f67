/*
 * Holds the two tile entries and the geometry built from them; BaseMultitexturedTile fills it
 * through Compose, and its subclasses draw and dispose that geometry.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class MultitexturedTileBase
	{
		public TilesEntry tile1 = null;
		public TilesEntry tile2 = null;
		
		public Geometry geometry = null;
	}
}
