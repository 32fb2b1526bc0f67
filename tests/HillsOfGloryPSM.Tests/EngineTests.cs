/*
 * Checks two engine parts on their own. The renderer test registers callback renderables in
 * several pools, unregisters one, renders once, and compares the order in which the callbacks
 * wrote into a list. The atlas test loads a texture resource through a hosted application and
 * checks where one tile entry's texture matrix sends the unit square's corners.
 */
using System.Collections.Generic;
using HillsOfGloryPSM;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class EngineTests
	{
		/// <summary>
		/// A lighter setup than TestGame.Start: it hosts the application with false and starts the
		/// logger before the atlas loads anything.
		/// </summary>
		private static void Host()
		{
			TestGame.Host(false);
			SLogger.Init();
		}

		[Fact]
		public void RendererDrawsPoolsInEnumOrderEachByIncreasingSortValue()
		{
			TestGame.Start();
			List<string> oDrawn = new List<string>();
			Renderer pRenderer = new Renderer();
			CallBackRenderable pRemoved = new CallBackRenderable(0f, () => oDrawn.Add("removed"));
			pRenderer.RegisterDisplayable(new CallBackRenderable(5f, () => oDrawn.Add("projector")), eRenderingPoolOperationType.ePoolOperationsProjector);
			pRenderer.RegisterDisplayable(new CallBackRenderable(300f, () => oDrawn.Add("opaque 300")), eRenderingPoolOperationType.ePoolOperationsOpaque);
			pRenderer.RegisterDisplayable(new CallBackRenderable(100f, () => oDrawn.Add("opaque 100 first")), eRenderingPoolOperationType.ePoolOperationsOpaque);
			pRenderer.RegisterDisplayable(pRemoved, eRenderingPoolOperationType.ePoolOperationsOpaque);
			pRenderer.RegisterDisplayable(new CallBackRenderable(100f, () => oDrawn.Add("opaque 100 second")), eRenderingPoolOperationType.ePoolOperationsOpaque);
			pRenderer.RegisterDisplayable(new CallBackRenderable(-1500f, () => oDrawn.Add("ground")), eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
			pRenderer.RegisterDisplayable(new CallBackRenderable(0f, () => oDrawn.Add("explosion")), eRenderingPoolOperationType.ePoolOperationsTransparent);
			pRenderer.UnregisterDisplayable(pRemoved, eRenderingPoolOperationType.ePoolOperationsOpaque);

			pRenderer.Render();

			// The pools come out as background projector, opaque, transparent, then projector,
			// whatever the registration order. In the opaque pool 100 comes before 300 even though
			// 300 was registered first, the two 100s keep their registration order, and the
			// unregistered one never draws.
			Assert.Equal(new[] { "ground", "opaque 100 first", "opaque 100 second", "opaque 300", "explosion", "projector" }, oDrawn);
		}

		[Fact]
		public void AtlasMapsTheUnitSquareToTheTileEntryRectangleOfItsTexture()
		{
			Host();
			Atlas oAtlas = new Atlas(new Scene());
			Assert.True(oAtlas.LoadAtlas(new ResourceInfo("MOTORIZED_UNIT")));
			Texture2D pTexture = oAtlas.GetTexture();
			// The atlas's texture must be the same instance that a second Scene's texture bank
			// returns for this resource.
			Assert.Same(new Scene().GetTextureBank().GetTexture(new ResourceInfo("MOTORIZED_UNIT")), pTexture);

			Matrix4 mMatrix = oAtlas.GetTextureMatrix(new TilesEntry(new Vector2(128, 256), new Vector2(64, 32), new Vector2(64, 32)));
			Vector4 vTopLeft = mMatrix * new Vector4(0, 0, 0, 1);
			Vector4 vBottomRight = mMatrix * new Vector4(1, 1, 0, 1);
			// The tile sits at (128, 256) with size 64 x 32 in a W x H texture, so (0, 0) maps to
			// (128/W, 256/H) and (1, 1) to (192/W, 288/H), checked to 5 decimals.
			Assert.Equal(128f / pTexture.Width, vTopLeft.X, 5);
			Assert.Equal(256f / pTexture.Height, vTopLeft.Y, 5);
			Assert.Equal(192f / pTexture.Width, vBottomRight.X, 5);
			Assert.Equal(288f / pTexture.Height, vBottomRight.Y, 5);
		}
	}
}
