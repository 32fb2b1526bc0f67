/*
 * Loads a binary font description into a Font. After a fixed-size header it reads six 32-bit glyph
 * and corner metrics into a FontInfo. It then reads a glyph count, followed by that many
 * fixed-layout glyph records, and turns each record into a Glyph that is added to the font. Read
 * is the only public entry point and reports success as a bool.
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
	public class FontDescriptionReader
	{				
		public FontDescriptionReader()
		{
		}
		
		public bool Read(ResourceInfo oInputDecsriptionFile, Font pFont)
		{
			return ReadFontDescription(oInputDecsriptionFile, pFont);
		}
		
		
		/// <summary>
		/// Each record is 50 bytes: 6 skipped bytes, a 16-bit character code, ten 32-bit integers
		/// and 2 trailing skipped bytes, all read by BinaryReader as little-endian. Getting this
		/// size wrong shifts every following record.
		/// </summary>
		private void ReadFontGlyph(Font pFont, System.IO.BinaryReader oReader)
		{
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;
			int offsetXL = 0;
			int offsetYL = 0;
			int xAdvance = 0;
			int yAdvance = 0;
			int offsetXR = 0;
			int offsetYR = 0;
			int qIndex = 0;
			
			oReader.ReadBytes(6);
			qIndex = oReader.ReadUInt16();
			x = oReader.ReadInt32();
			y = oReader.ReadInt32();
			width = oReader.ReadInt32();
			height = oReader.ReadInt32();
			offsetYR = width;
			offsetXR = height;
			offsetXL = oReader.ReadInt32();
			offsetYL = oReader.ReadInt32();
			offsetYR = oReader.ReadInt32();
			offsetXR = oReader.ReadInt32();
			xAdvance = oReader.ReadInt32();
			yAdvance = oReader.ReadInt32();
			oReader.ReadBytes(2);
			
			// The four offsets are passed in the order they were read.
			Glyph oGlyph = new Glyph((char)System.Convert.ToChar(qIndex), x, y, width, height, offsetXL, offsetYL, offsetYR, offsetXR, xAdvance, yAdvance);
			
			pFont.AddGlyph(oGlyph);
		}
		
		private bool ReadFontDescription(ResourceInfo oInput, Font pFont)
		{
			FontInfo oFontInfo = new FontInfo();
			
			// Any exception, such as a missing file or data ending before the declared glyph
			// count, yields false. The info and any glyphs already added to the font stay there.
			try
			{
				System.IO.FileStream fs = System.IO.File.Open(oInput.GetFullPath(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
				System.IO.BinaryReader reader =  new System.IO.BinaryReader(fs);
				
				reader.ReadBytes(39);
				
				oFontInfo.m_iGlyphMaxWidth = reader.ReadInt32();
				oFontInfo.m_iGlyphMaxHeight = reader.ReadInt32();
				oFontInfo.m_iTopLeftCornerWidth = reader.ReadInt32();
				oFontInfo.m_iTopLeftCornerHeight = reader.ReadInt32();
				oFontInfo.m_iBottomRightCornerWidth = reader.ReadInt32();
				oFontInfo.m_iBottomRightCornerHeight = reader.ReadInt32();
				pFont.SetFontInfo(oFontInfo);
				
				// The count is used exactly as read; a zero or negative value adds no glyphs.
				int iNumGlyphs = reader.ReadInt32();
				for( int i = 0; i < iNumGlyphs; ++i )
				{
					ReadFontGlyph(pFont, reader);
				}
				
				reader.Close();
				fs.Close();
				
				reader.Dispose();
				fs.Dispose();
				
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}
		
	};
}
