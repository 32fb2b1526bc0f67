/*
 * A text widget that word-wraps a string to its width, shows only the last lines that fit its
 * height, and draws them as a glyph mesh tinted by its state. SetText looks up a resource string.
 * SetFormattedText stores the text, wraps it with Formatstrcat by inserting newlines, and calls
 * BuildFontMesh, which paginates the buffer and lays out each line through AddLineToMesh. Wrapping
 * reads the font, size and left border at the moment text is set; Invalidate only rebuilds the
 * mesh from the buffer already wrapped.
 */
using System;
using System.Text;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
	public class Label : Widget
	{
		private Geometry			m_pTextMesh;
		private Font				m_pFont;
		private string				m_sOriginalString;
		private string				m_sBuffer;
		/// <summary>
		/// Index in m_sBuffer where the shown page starts, set by Paginate.
		/// </summary>
		private int					m_iBufferPtr;
		private int					m_iLinePerPages;
		private int					m_iLinePosition;
		private AlignMode			m_eMode;
		private Vector4				m_vColor;
		private Vector4				m_vPressedColor;
		private Vector4				m_vOverColor;
		private bool				m_bIsClicked;
		private bool				m_bIsOver;
		private int					m_iLeftBorderPixelSize;
		private int					m_iTopBorderPixelSize;
		
		public override void Dispose()
		{
			if (m_pTextMesh != null)
				m_pTextMesh.Dispose();
		}
		
		public Label() : base()
		{
			m_iBufferPtr			= 0;
			m_iLinePerPages			= 0;
			m_iLinePosition			= 0;
			m_eMode					= AlignMode.eAlignModeLeft | AlignMode.eAlignModeVerticalBottom;
			m_DisplayBackground		= false;
			m_bIsOver				= false;
			m_bIsClicked			= false;
			m_pFont					= null;
			m_vColor				= Vector4.One;
			m_vPressedColor			= Vector4.One;
			m_vOverColor			= Vector4.One;
			m_iLeftBorderPixelSize	= 0;
			m_iTopBorderPixelSize	= 0;
			m_sBuffer				= string.Empty;
			m_sOriginalString		= string.Empty;
		}
		
		public string GetText()
		{
			return m_sOriginalString;
		}
		
		public void SetText(string sText)
		{
			try
			{
				// Any exception from the lookup or from formatting is discarded without being
				// reported.
				SetFormattedText( GetUIScene().GetResourceStringManager().GetString(sText));
			}
			catch (Exception)
			{
			}
		}

		public override void Invalidate()
		{
			if (m_pFont != null)
				BuildFontMesh();
			
			base.Invalidate();
		}
		public void SetFormattedText(string sText)
		{
			// With no font set, a default named font is taken.
			if (m_pFont == null)
				m_pFont = GetUIScene().GetFontTextManager().GetFontByName("KitLocalisation");
			m_sOriginalString	= sText;
			m_sBuffer			= Formatstrcat(sText);
			m_iBufferPtr		= 0;
			BuildFontMesh();
		}
		
		/// <summary>
		/// Walks back from the end counting newlines; when the count reaches m_iLinePerPages, the
		/// page starts just after that newline, so the last lines are the ones shown. With
		/// "a\nb\nc" and two lines per page, the second newline found is at index 1, so the page
		/// starts at 2 ("b\nc"). With fewer newlines, the whole buffer is shown.
		/// </summary>
		private void Paginate()
		{
			if (m_sBuffer == string.Empty)
				m_iBufferPtr = 0;
			else
			{
				int iPtr		= 0;
				int iCursor		= m_sBuffer.Length - 1;
				while (iCursor > 0)
				{
					if (m_sBuffer[iCursor] == '\n')
						iPtr++;
					if (iPtr == m_iLinePerPages)
					{
						iCursor++;
						break;
					}
					iCursor--;
				}
				m_iBufferPtr = iCursor;
			}
		}
		
		/// <summary>
		/// Sums the horizontal advance of each character that has a glyph; other characters add
		/// nothing.
		/// </summary>
		public int ComputeStringWidth(string sLine)
		{
			int iWidth	= 0;
			Glyph pGlyph;
			
			for (int i = 0; i < sLine.Length; ++i)
			{
				pGlyph = m_pFont.GetGlyphByID(sLine[i]);
				if (pGlyph != null)
					iWidth += pGlyph.GetAdvanceH();
			}

			return iWidth;
		}
		
		private void AddLineToMesh(string sLine, int iCursorY)
		{
			// An odd Y is raised to the next even value, so 31 becomes 32.
			if (iCursorY % 2 == 1)
				iCursorY++;
				
			int iCursorX;

			// Centered text starts at the left border plus half the space left: width 200, border
			// 10 and text 80 give 10 + 55 = 65. Right alignment uses width minus text and ignores
			// the border.
			if ((m_eMode & AlignMode.eAlignModeCenter) == AlignMode.eAlignModeCenter)
				iCursorX = m_iLeftBorderPixelSize + ((int)(GetSize().X - m_iLeftBorderPixelSize - ComputeStringWidth(sLine)) / 2);
			else if ((m_eMode & AlignMode.eAlignModeRight) == AlignMode.eAlignModeRight)
				iCursorX = (int)GetSize().X - ComputeStringWidth(sLine);
			else
				iCursorX = m_iLeftBorderPixelSize;
				
			Glyph pGlyph;
			for (int i = 0; i < sLine.Length; ++i)
			{
				pGlyph = m_pFont.GetGlyphByID(sLine[i]);
				if (pGlyph != null)
				{
					m_pFont.AddGlyphToGeometry(m_pTextMesh, pGlyph, new Vector3(iCursorX, iCursorY, 0.0f) );
					iCursorX += pGlyph.GetAdvanceH();
				}
				else if (sLine[i] == 6)
				{
					// Code 6 has no glyph to draw but moves the pen by a space's advance, which
					// needs a ' ' glyph in the font.
					Glyph pSpaceGlyph	= m_pFont.GetGlyphByID(' ');
					iCursorX += pSpaceGlyph.GetAdvanceH();
				}
			}
		}
		
		/// <summary>
		/// Greedy word wrap: widths are summed from the left border, and when they pass the widget
		/// width the text is split at the last space before that character, or at the character
		/// itself if there is none. A newline is inserted there and one leading space is dropped.
		/// With advances of 10 and width 100, "hello world" overflows at the final 'd' (110) and
		/// becomes "hello\nworld". If the first character alone is too wide, the text is returned
		/// as it stands.
		/// </summary>
		private string Formatstrcat(string sText)
		{
			string sBackwaredLine, sAtoB;
			
			int iWidthCursor	= m_iLeftBorderPixelSize;
			int iA = 0, iB		= 0;

			while (iA != sText.Length)
			{
				Glyph pCurrentGlyph = m_pFont.GetGlyphByID(sText[iA]);

				if (pCurrentGlyph != null)
					iWidthCursor += pCurrentGlyph.GetAdvanceH();
				else if (sText[iA] == 0xA)
					iWidthCursor	= m_iLeftBorderPixelSize;
				else if (sText[iA] == 6)
				{
					Glyph pCurrentSpaceGlyph	= m_pFont.GetGlyphByID(' ');
					iWidthCursor += pCurrentSpaceGlyph.GetAdvanceH();
				}

				if (iWidthCursor > GetSize().X)
				{
					int iXS	= iA;
					while (iA > 0 && sText[iA] != ' ')
						iA--;
					if (iA == 0)
						iA = iXS;
					if (iA <= 0)
					{
						return sText;
					}
					sBackwaredLine	= string.Empty;
					for (int i = iA; i != sText.Length; i++)
						sBackwaredLine += sText[i];
					sAtoB = string.Empty;
					for (int i = 0; i != iA; ++i)
						sAtoB += sText[i];
					sText = sAtoB;
					sText += (char)0xA;
					if (sBackwaredLine[0] == (char)0x20)
						iB = 1;
					else
						iB = 0;
					for (int i = iB; i != sBackwaredLine.Length; ++i)
						sText += sBackwaredLine[i];
					// iA is not advanced, so the next pass reads the inserted newline and resets
					// the width again.
					iWidthCursor		= m_iLeftBorderPixelSize;
				}
				else
					iA++;
			}

			return sText;
		}

		private void BuildFontMesh()
		{
			int iCursorY	= 0;
			int iPtr		= 0;
			int iX			= 0;
			int iNumberLine = 1;
			
			// Someone is messing with UI while we're trying to built a font mesh
			// First identified crash-source !
			if (GetUIScene() == null)
				return;
			
			if (m_pTextMesh != null)
				m_pTextMesh.Dispose();
			m_pTextMesh	= new Geometry(ePrimitiveType.ePrimitiveTypeTriangles);
			
			int	iLineSpace = m_pFont.GetFontInfo().m_iGlyphMaxHeight;

			// Something wrong with the UI file, iLineSpace may not be elevated to 0 !
			// Second identified crash-source !
			if (iLineSpace == 0)
				return;

			// Lines per page is height over line height: 100 and 24 give 4. A widget shorter than
			// one line still gets 1.
			m_iLinePerPages	= (int)(GetSize().Y / iLineSpace);
			if (m_iLinePerPages == 0)
				m_iLinePerPages = 1;
			Paginate();

			iPtr	= m_iBufferPtr;
			while (iPtr < m_sBuffer.Length)
			{
				if (m_sBuffer[iPtr] == 0xA)
					iNumberLine ++;
				iPtr++;
			}

			// The first line gets the highest Y and each later line one line height less. With
			// height 100, line height 24, no top border and 3 lines, top alignment gives 76,
			// center gives 76 − 14 = 62, and bottom gives 48, so the last line lands at 0. With
			// none of these flags set, Y stays 0.
			if ((m_eMode & AlignMode.eAlignModeVerticalTop) == AlignMode.eAlignModeVerticalTop)
				iCursorY = (int)GetSize().Y - m_iTopBorderPixelSize - iLineSpace;
			else if ((m_eMode & AlignMode.eAlignModeVerticalCenter) == AlignMode.eAlignModeVerticalCenter)
				iCursorY = (int)GetSize().Y - m_iTopBorderPixelSize - iLineSpace - (int)((GetSize().Y - m_iTopBorderPixelSize - (iLineSpace * iNumberLine)) / 2);
			else if ((m_eMode & AlignMode.eAlignModeVerticalBottom) == AlignMode.eAlignModeVerticalBottom)
				iCursorY = (int)GetSize().Y - iLineSpace - (int)(GetSize().Y - (iLineSpace * iNumberLine));

			iPtr	= iX = m_iBufferPtr;
			// Each newline closes a line running from iX up to it; that line is drawn before Y
			// steps down.
			while (iPtr < m_sBuffer.Length)
			{
				if (m_sBuffer[iPtr] == 0xA)
				{
					string sLine = string.Empty;
					
					for (int i = iX; i < iPtr;++i)
						sLine += m_sBuffer[i];
					AddLineToMesh(sLine, iCursorY);
					iCursorY -= iLineSpace;
					iX = iPtr + 1;
				}
				iPtr++;
			}

			// The text after the last newline, or the whole page if there is none, is the final
			// line.
			if (m_sBuffer != string.Empty)
			{
				string sLine = string.Empty;
				
				for (int i = iX; i < iPtr; ++i)
					sLine += m_sBuffer[i];
				AddLineToMesh(sLine, iCursorY);
			}

			m_pTextMesh.UpdatePtr();
		}

		/// <summary>
		/// Only the font changes here; text already set keeps its old wrapping and mesh until
		/// SetFormattedText runs again.
		/// </summary>
		public void SetFont(string sFontId)
		{
			m_pFont = GetUIScene().GetFontTextManager().GetFontByName(sFontId);
			
		}
		
		public void SetFont(string sFontId, int iFontSize)
		{
			m_pFont = GetUIScene().GetFontTextManager().GetFontByName(sFontId, iFontSize);
		
		}

		public void AppendText(string sText)
		{
			m_sOriginalString += sText;
			SetFormattedText(m_sOriginalString);
		}
		
		public void SetTextColor(Vector4 vColor)
		{
			m_vColor		= vColor;
			// Alpha is forced to 1; SetAlpha is what changes it.
			m_vColor.W		= 1;
		}
		
		public Vector4 GetTextColor()
		{
			return m_vColor;
		}

		public void SetPressedTextColor(Vector4 vColor)
		{
			m_vPressedColor		= vColor;
		}

		public void SetOverTextColor(Vector4 vColor)
		{
			m_vOverColor		= vColor;
		}

		public void SetLeftBorder(int iLeftBorderPixelSize)
		{
			m_iLeftBorderPixelSize	= iLeftBorderPixelSize;
		}
		
		public void SetTopBorder(int iTopBorderPixelSize)
		{
			m_iTopBorderPixelSize	= iTopBorderPixelSize;
		}

		public override void Draw()
		{
			Vector4		vColor = m_vColor;

			base.Draw();

			if (m_pTextMesh != null)
			{
				if (m_bIsClicked)
					vColor = m_vPressedColor;
				else if (m_bIsOver)
					vColor = m_vOverColor;
				
				// Glyph UVs are already mapped into the atlas by Font, so the texture matrix is
				// reset to identity.
				AppMain.application.Graphic.SetTextureMatrix(Matrix4.Identity);
				Matrix4		mOldModelViewMatrix	= AppMain.application.Graphic.GetModelViewMatrix();
				Matrix4		mModelViewMatrix	= mOldModelViewMatrix *	Matrix4.Translation(new Vector3(GetLocation(), 0.0f));
				AppMain.application.Graphic.SetModelViewMatrix(mModelViewMatrix);
				AppMain.application.Graphic.SetCurrentColor(vColor);
				AppMain.application.Graphic.SetActiveTexture(m_pFont.GetTexture());
				m_pTextMesh.Display();
				// The colour and the model-view matrix are restored so that later drawing is not
				// tinted or offset.
				AppMain.application.Graphic.SetCurrentColor(Vector4.One);
				AppMain.application.Graphic.SetModelViewMatrix(mOldModelViewMatrix);
			}
		}

		public void SetMode(AlignMode eMode)
		{
			m_eMode	= eMode;
		}
		
		public void SetIsOver(bool bIsOver)
		{
			m_bIsOver		= bIsOver;
		}

		public void SetIsClicked(bool bIsClicked)
		{
			m_bIsClicked		= bIsClicked;
		}

		public override void SetAlpha(float fValue)
		{
			m_vColor.W			= fValue;
			m_vOverColor.W		= fValue;
			m_vPressedColor.W	= fValue;
		}
	}
}
