using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	// A texture atlas. The atlas resource is the PNG itself (TilesBank's <Atlas FileName> and the font
	// "...PNG" names are texture resources); the TilesEntry rectangles are in pixels of that texture.
	public class Atlas
	{
		private Scene		m_pScene;
		private Texture2D	m_pTexture		= null;
		private PixelFormat	m_eTextureType	= PixelFormat.Rgba;

		public string Name { get; set; }

		public Atlas(Scene pScene)
		{
			m_pScene = pScene;
		}

		public void SetTextureType(PixelFormat eFormat)
		{
			m_eTextureType = eFormat;
		}

		/// <summary>
		/// A format set by SetTextureType must come first; false means the bank returned no
		/// texture.
		/// </summary>
		public bool LoadAtlas(ResourceInfo oInfo)
		{
			m_pTexture = m_pScene.GetTextureBank().GetTexture(oInfo, m_eTextureType);
			return m_pTexture != null;
		}

		public Texture2D GetTexture()
		{
			return m_pTexture;
		}

		public void ActivateAtlas()
		{
			AppMain.application.Graphic.SetActiveTexture(m_pTexture);
		}

		// Maps the unit square to the entry's rectangle in texture coordinates. XFlip is not applied here:
		// the tiles flip by swapping their unit u coordinates.
		public Matrix4 GetTextureMatrix(TilesEntry oEntry)
		{
			// For a 64x32 entry at (128,0) in a 256x256 texture: scale (0.25,0.125), offset
			// (0.5,0).
			Vector3 vScale = new Vector3(oEntry.UVSize.X / m_pTexture.Width, oEntry.UVSize.Y / m_pTexture.Height, 1.0f);
			Vector3 vPos = new Vector3(oEntry.UVPosition.X / m_pTexture.Width, oEntry.UVPosition.Y / m_pTexture.Height, 0.0f);
			// Scale applies before the translation, so u maps to 0.5 + 0.25u.
			return Matrix4.Translation(vPos) * Matrix4.Scale(vScale);
		}
	}
}
