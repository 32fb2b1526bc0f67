using System.Collections.Generic;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM.Resources
{
	// Cache of the loaded textures, keyed by resource file: a texture is loaded once and kept until RemoveTexture.
	// Locked because levels load on the "LoadingThread" while the loading screen runs.
	public class TextureBank
	{
		private Dictionary<string, Texture2D>	m_oTextures	= new Dictionary<string, Texture2D>();

		public Texture2D GetTexture(ResourceInfo oInfo, PixelFormat eFormat = PixelFormat.Rgba)
		{
			// Keyed by full path, so two names indexed to the same file share one texture.
			string sPath = oInfo.GetFullPath();
			Texture2D pTexture;
			lock (m_oTextures)
			{
				if (!m_oTextures.TryGetValue(sPath, out pTexture))
				{
					// eFormat only counts on the first load. Later calls get the cached texture
					// whatever format they ask for.
					pTexture = new Texture2D(sPath, false, eFormat);
					m_oTextures.Add(sPath, pTexture);
				}
			}
			return pTexture;
		}

		public void RemoveTexture(ResourceInfo oInfo)
		{
			string sPath = oInfo.GetFullPath();
			lock (m_oTextures)
			{
				Texture2D pTexture;
				if (m_oTextures.TryGetValue(sPath, out pTexture))
				{
					// Callers that got this texture from GetTexture still hold it after it is
					// disposed here.
					pTexture.Dispose();
					m_oTextures.Remove(sPath);
				}
			}
		}
	}
}
