/*
 * Draws a block of colored text lines inside a widget, word-wrapped to the widget width.
 * AppendLine stores a line and rewraps every stored line. The font is looked up by name from the
 * UI scene on the first append, so the widget needs a scene by then. UpdateGeom rebuilds one
 * geometry per stored line, and Draw renders them with each line's color, so text appended after
 * the last UpdateGeom stays invisible until it runs again.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM {
  public struct CreditLine {
  public string			    sLineText;
	public Vector4			vColor;

		public CreditLine(string sLineText, Vector4 vColor)
		{
  	this.vColor = vColor;
  	this.sLineText = sLineText;
		}
  }

  public class Credits : Widget {
  	private string	      m_sFontName;
  	private int			      m_iBufferPtr;
  	private int			      m_iLinePosition;
  	private CreditsAlignMode m_eMode;
  	private Vector4	      m_vColor;

  	/// <summary>
  	/// One geometry per appended line, in append order; Draw uses the same index into the original
  	/// lines to pick each color.
  	/// </summary>
  	List<Geometry>		    m_pLinesGeometries;
  	List<CreditLine>		  oCreditsLinesOriginals;
  	/// <summary>
  	/// Wrapped copies of the originals, rebuilt in full on each append so both lists keep the same
  	/// count and order.
  	/// </summary>
  	List<CreditLine>		  oCreditsLinesFormated;
  	Font    		          m_pFont;

    public Credits()
    {
      m_pLinesGeometries = new List<Geometry>();
      oCreditsLinesOriginals = new List<CreditLine>();
      oCreditsLinesFormated = new List<CreditLine>();
      m_iBufferPtr = 0;
      m_iLinePosition = 0;
      m_eMode = CreditsAlignMode.CreditAlignModeLeft;
      m_sFontName = "KitLocalisation";
      m_vColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
  	}

    public override void Dispose()
  	{
      foreach (Geometry pGeom in m_pLinesGeometries) {
        pGeom.Dispose();
      }
  	}

  	public void AppendLine(string sText, Vector4 vColor)
  	{
      AppendLine(new CreditLine(sText, vColor));
  	}

  	/// <summary>
  	/// The font is fetched only while none is cached, so changing the font name after the first
  	/// append has no effect.
  	/// </summary>
  	private void AppendLine(CreditLine oLine)
  	{
  		if(m_pFont == null)
  			m_pFont = GetUIScene().GetFontTextManager().GetFontByName(m_sFontName);

    	oCreditsLinesOriginals.Add(oLine);

  		oCreditsLinesFormated.Clear();
  		for(int i=0;i<oCreditsLinesOriginals.Count;i++){
        CreditLine oTmp = oCreditsLinesOriginals[i];
      	oCreditsLinesFormated.Add(new CreditLine(Formatstrcat(oTmp.sLineText), oTmp.vColor));
      }
  	}

    public void UpdateGeom() {
		  BuildFontMesh();
    }

  	private void Setfont(string sFontID)
  	{
  		m_sFontName = sFontID;
  	}

    public override void Draw()
  	{
  		Vector4 vConvertedColor = m_vColor;

  		if((m_pLinesGeometries.Count > 0) && (m_pFont != null))
  		{
        AppMain.application.Graphic.SetScissor(new Vector2(-70, 170), new Vector2(650, 650));

        AppMain.application.Graphic.SetTextureMatrix(Matrix4.Identity);
    		Matrix4 vOldMat = AppMain.application.Graphic.GetModelViewMatrix();
    		Matrix4 vNewMat = vOldMat * Matrix4.Translation(new Vector3(GetLocation(),0));

        AppMain.application.Graphic.SetModelViewMatrix(vNewMat);
        AppMain.application.Graphic.SetActiveTexture(m_pFont.GetTexture());

        for(int i=0; i<m_pLinesGeometries.Count; i++)
  			{
          AppMain.application.Graphic.SetCurrentColor(oCreditsLinesOriginals[i].vColor);
  				m_pLinesGeometries[i].Display();
  			}

        // Restores white, the previous model-view matrix and the scissor so later drawing is
        // unaffected.
        AppMain.application.Graphic.SetCurrentColor(Vector4.One);
        AppMain.application.Graphic.SetModelViewMatrix(vOldMat);
        AppMain.application.Graphic.ResetScissor();
  		}
  	}

  	public void SetMode(CreditsAlignMode eMode)
  	{
  		m_eMode = eMode;
  	}


  	public int ComputeStringWidth(string sLine)
  	{
      int iWidth = 0;
  		for(int j=0;j<sLine.Length;j++)
  		{
  			Glyph pTmp = m_pFont.GetGlyphByID(sLine[j]);
  			if(pTmp != null){
  				iWidth += pTmp.GetAdvanceH() + 0;
  			}
  		}
      return iWidth;
  	}

  	private void AddLineToMesh(Geometry oCurrentGeom, string sLine, int iCursorY)
  	{
  		if(iCursorY % 2 == 1)
  			iCursorY += 1;//eviter les decalage de fontes

  		// Mode is tested as bit flags and center wins over right. With width 400 and text width
  		// 100, center gives x 150, right gives x 300, and anything else gives 0.
  		int iCursorX = 0;
  		if( (m_eMode & CreditsAlignMode.CreditAlignModeCenter) == CreditsAlignMode.CreditAlignModeCenter){
  			iCursorX = (int)((GetSize().X-ComputeStringWidth(sLine))/2);
  	  }
  	  else if((m_eMode & CreditsAlignMode.CreditAlignModeRight) == CreditsAlignMode.CreditAlignModeRight){
  			iCursorX = (int)GetSize().X - ComputeStringWidth(sLine);
  	  }
  	  else
  		  iCursorX	= 0;

  		for (int j=0;j<sLine.Length;j++)
  	  {
  			Glyph oGlyph = m_pFont.GetGlyphByID(sLine[j]);
  			if(oGlyph != null)
  			{
          m_pFont.AddGlyphToGeometry(oCurrentGeom, oGlyph, new Vector3(iCursorX,iCursorY, 0));
  				iCursorX += oGlyph.GetAdvanceH() + 0;
  		  }else if(sLine[j] == 6){
  			  Glyph oGlyph2 = m_pFont.GetGlyphByID(' ');
  				iCursorX += oGlyph2.GetAdvanceH() + 0;
  	  }
  	  }
  	}

  	/// <summary>
  	/// Once the summed glyph advances pass the widget width, backs up to the previous space and
  	/// turns it into a line break, or breaks before the overflowing character if no space precedes
  	/// it. With width 100 and every advance 10, "hello world foo" overflows at 'd' (sum 110) and
  	/// becomes "hello\nworld foo".
  	/// </summary>
  	string Formatstrcat(string sText) //gerer le retour a la ligne
  	{
  		int iY = 0;
      int first_part;

  		for(int i=0; i<sText.Length;)
  		{
  			Glyph pTmp = m_pFont.GetGlyphByID(sText[i]);

  			if(pTmp != null){
  				iY += pTmp.GetAdvanceH() + 0;
  			}else if(sText[i] == '\n'){
  				iY = 0;
  			}else if(sText[i] == 6){
  				Glyph pSpace = m_pFont.GetGlyphByID(' ');
  				iY += pSpace.GetAdvanceH() + 0;
  			}

  			// i is left on the inserted break, so the next pass reads that '\n' and, when the font
  			// has no glyph for it, resets the width sum.
  			if(iY > GetSize().X)
  			{
  				int iTempStart = i;
  				while(i>0 && sText[i]!= ' ')
  					i--;

  				if(i==0)
  					i = iTempStart;

  				if(i==0)
  					return sText;

  				string sSepare = string.Empty;
  				for(int j= i;j<sText.Length;j++)
  					sSepare += sText[j];

  				string sNext = string.Empty;
  				for(int j=0;j<i;j++)
  					sNext += sText[j];

  				sText = sNext;
  				sText += '\n';
          if(sSepare[0] == ' ')
            first_part = 1;
          else
            first_part = 0;
    			for(int j=first_part; j<sSepare.Length; j++)
            sText += sSepare[j];

          iY = 0;
  			}
  			else
  				i++;
  		}
  		return sText;
  	}

  	/// <summary>
  	/// A zero glyph height returns after the old geometries are freed and cleared, leaving nothing
  	/// to draw.
  	/// </summary>
  	private void BuildFontMesh()
  	{
  		int iCursorY = 0;
  		int iLineID = 0;
  		int iPrevIndex = 0;
  		int iCountLines = 1;

  		if(GetUIScene() == null)
  			return;

  		foreach (Geometry pGeom in m_pLinesGeometries) {
        pGeom.Dispose() ;
  		}

  		m_pLinesGeometries.Clear();

  		var pFontInfo = m_pFont.GetFontInfo();

  		int iLineSpace = pFontInfo.m_iGlyphMaxHeight;
  		if(iLineSpace == 0)
  			return;

  		for(int j=0; j<oCreditsLinesFormated.Count; j++)
  		{
  			for(int i=0; i<oCreditsLinesFormated[j].sLineText.Length; i++)
  			{
  				if(oCreditsLinesFormated[j].sLineText[i] == '\n')
  					iCountLines += 1;
  			}
  		}

  		// The first row sits at the widget height minus one line height, and each row after it,
  		// across all lines, is one line height lower.
  		iCursorY = (int)GetSize().Y - iLineSpace;

  		for(int j=0; j<oCreditsLinesFormated.Count; j++)
  		{
  	  	Geometry oCurrentGeom = new Geometry(ePrimitiveType.ePrimitiveTypeTriangles);

  			iPrevIndex = 0;
  			iLineID = 0;
  			// Each '\n' closes a row, and the text after the last break is added after the loop,
  			// so a line with k breaks gives k+1 rows in one geometry.
  			while (iLineID < oCreditsLinesFormated[j].sLineText.Length)
  			{
  				if(oCreditsLinesFormated[j].sLineText[iLineID] == '\n')
  				{
  					AddLineToMesh(oCurrentGeom, oCreditsLinesFormated[j].sLineText.Substring(iPrevIndex, iLineID - iPrevIndex), iCursorY);
  					iCursorY -= iLineSpace;
  					iPrevIndex = iLineID + 1;
  				}
  				iLineID++;
  			}

  			AddLineToMesh(oCurrentGeom, oCreditsLinesFormated[j].sLineText.Substring(iPrevIndex, iLineID - iPrevIndex), iCursorY);
  			iCursorY -= iLineSpace;

  			oCurrentGeom.UpdatePtr();
  			m_pLinesGeometries.Add(oCurrentGeom);
  		}
  	}

  }
}
