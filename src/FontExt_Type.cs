/*
 * Loads a bitmap font from a named resource, made of an atlas texture plus a description file, and
 * keeps its glyphs in a table keyed by character. LoadFromResourceName creates the atlas and then
 * hands this object to FontDescriptionReader to fill in. Label then looks glyphs up with
 * GetGlyphByID and calls AddGlyphToGeometry to append one textured quad per character. m_pAtlas is
 * set only by LoadFromResourceName, so GetTexture and AddGlyphToGeometry need it to have run
 * first.
 */
using System;
using System.Collections;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public class Font : IDisposable
	{
		private string					m_sName;
		private int						m_iSize;
		private Atlas					m_pAtlas;
		private Scene					m_pScene;
		private Hashtable				m_oGlyphs;
		private FontInfo				m_oFontInfo;
		
		public Font(Scene pScene, string sFontName, int iSize)
		{
			m_sName		= sFontName;
			m_iSize		= iSize;
			m_pScene	= pScene;
			m_oGlyphs	= new Hashtable();
			m_oFontInfo	= new FontInfo();
		}

		public void Dispose()
		{
		}

		public bool AddGlyph(Glyph oGlyph)
		{
			// Hashtable.Add throws ArgumentException for a character already in the table, so each
			// character can be added only once.
			m_oGlyphs.Add(oGlyph.GetChar(), oGlyph);
			return true;
		}

		public bool LoadFromResourceName(string sResourceName)
		{
			// Both resources share a base name plus a suffix: "Title" gives "TitleFONT" and
			// "TitlePNG".
			ResourceInfo kHeader	= new ResourceInfo(sResourceName + "FONT");
			ResourceInfo kPNGInfo	= new ResourceInfo(sResourceName + "PNG");
			
			m_pAtlas				= new Atlas(m_pScene);
			m_pAtlas.SetTextureType(Sce.PlayStation.Core.Graphics.PixelFormat.Alpha);
			m_pAtlas.Name			= kPNGInfo.GetFileName();

			// If the atlas fails to load, the description is never read.
			if (!m_pAtlas.LoadAtlas(kPNGInfo))
				return false;

			FontDescriptionReader fdr	= new FontDescriptionReader();
			bool bRead					= fdr.Read(kHeader, this);

			return bRead;
		}
		
		public Glyph GetGlyphByID(char c)
		{
			if (m_oGlyphs.ContainsKey(c))
				return m_oGlyphs[c] as Glyph;
			return null;
		}
		
		public void AddGlyphToGeometry(Geometry pGeometry, Glyph pGlyph, Sce.PlayStation.Core.Vector3 vPosition)
		{
			if (pGeometry == null || pGlyph == null)
				return;
			Sce.PlayStation.Core.Vector2 vUV_Pos	= new Sce.PlayStation.Core.Vector2(pGlyph.GetTopLeftUVX(),
					pGlyph.GetTopLeftUVY());
			Sce.PlayStation.Core.Vector2 vUV_Size	= new Sce.PlayStation.Core.Vector2(pGlyph.GetBottomRightUVX(),
					pGlyph.GetBottomRightUVY());
			// Pen position minus the anchor gives the quad's corner: pen (100, 40) with anchor (2,
			// 10) gives (98, 30).
			Sce.PlayStation.Core.Vector3 vPosition2	= vPosition - new Sce.PlayStation.Core.Vector3(pGlyph.GetAnchoringX(), pGlyph.GetAnchoringY(), 0.0f);
			Sce.PlayStation.Core.Vector2 vFrameSize	= new Sce.PlayStation.Core.Vector2(pGlyph.GetWidth(), pGlyph.GetHeight());

			TilesEntry oEntry						= new TilesEntry(vUV_Pos, vUV_Size, vFrameSize);
			Sce.PlayStation.Core.Matrix4 mMatrix	= GetTextureMatrix(oEntry, m_pAtlas.GetTexture());

			// The corner with the smaller Y takes unit V = 1 and the corner at Y plus height takes
			// V = 0, so the atlas rectangle's V axis runs against the quad's Y axis.
			VertexEntry oNewVertex1					= new VertexEntry(
					new Sce.PlayStation.Core.Vector3(vPosition2.X, vPosition2.Y, 0.0f),
					(mMatrix * new Sce.PlayStation.Core.Vector4(0.0f, 1.0f, 0.0f, 1.0f)).Xy
					);
				
			VertexEntry oNewVertex2					= new VertexEntry(
					new Sce.PlayStation.Core.Vector3(vPosition2.X, vPosition2.Y + vFrameSize.Y, 0.0f),
					(mMatrix * new Sce.PlayStation.Core.Vector4(0.0f, 0.0f, 0.0f, 1.0f)).Xy
					);
				
			VertexEntry oNewVertex3					= new VertexEntry(
					new Sce.PlayStation.Core.Vector3(vPosition2.X + vFrameSize.X, vPosition2.Y + vFrameSize.Y, 0.0f),
					(mMatrix * new Sce.PlayStation.Core.Vector4(1.0f, 0.0f, 0.0f, 1.0f)).Xy
					);
				
			VertexEntry oNewVertex4					= new VertexEntry(
					new Sce.PlayStation.Core.Vector3(vPosition2.X + vFrameSize.X, vPosition2.Y, 0.0f),
					(mMatrix * new Sce.PlayStation.Core.Vector4(1.0f, 1.0f, 0.0f, 1.0f)).Xy
					);
				
			ushort i1								= pGeometry.AddVertex(oNewVertex1);
			ushort i2								= pGeometry.AddVertex(oNewVertex2);
			ushort i3								= pGeometry.AddVertex(oNewVertex3);
			ushort i4								= pGeometry.AddVertex(oNewVertex4);
			// Two triangles, (1, 2, 4) and (2, 4, 3), share the 2–4 diagonal and together cover
			// the quad.
			pGeometry.AddTriangleIndice(i1);
			pGeometry.AddTriangleIndice(i2);
			pGeometry.AddTriangleIndice(i4);
			pGeometry.AddTriangleIndice(i2);
			pGeometry.AddTriangleIndice(i4);
			pGeometry.AddTriangleIndice(i3);
		}

		public void SetFontInfo(FontInfo oFontInfo)
		{
			m_oFontInfo = oFontInfo;
		}

		public FontInfo GetFontInfo()
		{
			return m_oFontInfo;
		}
		
		public string GetName()
		{
			return m_sName;
		}
		
		public int GetSize()
		{
			return m_iSize;
		}
		
		public Texture2D GetTexture()
		{
			return m_pAtlas.GetTexture();
		}

		/// <summary>
		/// Maps the unit square onto the entry's atlas rectangle in normalized texture coordinates,
		/// scaling first and then translating. With a 256-pixel texture, position (64, 32) and size
		/// (16, 15), unit (1, 1) becomes (0.3125, 0.1875); the height gets one extra pixel. A null
		/// texture gives the identity, which leaves unit UVs unchanged.
		/// </summary>
		public Sce.PlayStation.Core.Matrix4 GetTextureMatrix(TilesEntry entry, Texture2D pTexture)
		{
			if (pTexture == null)
				return Sce.PlayStation.Core.Matrix4.Identity;

			Sce.PlayStation.Core.Vector3 scale	= new Sce.PlayStation.Core.Vector3(entry.UVSize.X / pTexture.Width, (entry.UVSize.Y + 1.0f) / pTexture.Height, 1.0f);
			Sce.PlayStation.Core.Vector3 pos	= new Sce.PlayStation.Core.Vector3(entry.UVPosition.X / pTexture.Width, entry.UVPosition.Y / pTexture.Height, 0.0f);

			Sce.PlayStation.Core.Matrix4 ret	= Sce.PlayStation.Core.Matrix4.Translation(pos) * Sce.PlayStation.Core.Matrix4.Scale(scale);
			
			return  ret;
		}
	}
}
