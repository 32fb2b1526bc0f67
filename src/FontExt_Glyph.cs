/*
 * Stores one character's glyph metrics: where it sits in the font atlas, how it is anchored and
 * sized on screen, and how far the pen moves after it. Font keys its glyph table by GetChar, and
 * AddGlyphToGeometry reads the other values to build a quad.
 */
namespace HillsOfGloryPSM
{
	//
	// Un Glyph représente un caractère.
	//
	public class Glyph
	{
		/// <summary>
		/// Pixel position of the glyph in the atlas; Font.GetTextureMatrix divides it by the
		/// texture size.
		/// </summary>
		private int				m_iTopLeftUVX;
		private int				m_iTopLeftUVY;
		/// <summary>
		/// Font.AddGlyphToGeometry passes this pair as the tile's UV size, so it acts as a width
		/// and height in atlas pixels rather than as a second corner.
		/// </summary>
		private int				m_iBottomRightUVX;
		private int				m_iBottomRightUVY;
		/// <summary>
		/// Subtracted from the pen position to get the quad's corner.
		/// </summary>
		private int				m_iAnchoringX;
		private int				m_iAnchoringY;
		private int				m_iWidth;
		private int				m_iHeight;
		/// <summary>
		/// Label adds this after each drawn glyph and sums it when measuring or wrapping a line.
		/// </summary>
		private int				m_iHAdvance;
		private int				m_iVAdvance;
		private char			m_sCharName;
		
		/// <summary>
		/// Values are stored as given, with no checks.
		/// </summary>
		public Glyph(char	sCharName, 
					 int	iTopLeftUVX,
					 int		iTopLeftUVY,
					 int		iBottomRightUVX,
					 int		iBottomRightUVY,
					 int		iAnchoringX,
					 int		iAnchoringY,
					 int		iWidth,
					 int		iHeight,
					 int		iHAdvance,
					 int		iVAdvance)
		{
			m_sCharName			= sCharName;
			m_iTopLeftUVX		= iTopLeftUVX;
			m_iTopLeftUVY		= iTopLeftUVY;
			m_iBottomRightUVX	= iBottomRightUVX;
			m_iBottomRightUVY	= iBottomRightUVY;
			m_iAnchoringX		= iAnchoringX;
			m_iAnchoringY		= iAnchoringY;
			m_iWidth			= iWidth;
			m_iHeight			= iHeight;
			m_iHAdvance			= iHAdvance;
			m_iVAdvance			= iVAdvance;
		}
		
		public char GetChar()
		{
			return m_sCharName;
		}
		
		public int	GetTopLeftUVX()
		{
			return m_iTopLeftUVX;
		}
		
		public void	SetTopLeftUVX(int iValue)
		{
			m_iTopLeftUVX		= iValue;
		}
		
		public int	GetTopLeftUVY()
		{
			return m_iTopLeftUVY;
		}
		
		public void	SetTopLeftUVY(int iValue)
		{
			m_iTopLeftUVY		= iValue;
		}
		
		public int	GetBottomRightUVX()
		{
			return m_iBottomRightUVX;
		}
		
		public void	SetBottomRightUVX(int iValue)
		{
			m_iBottomRightUVX		= iValue;
		}
		
		public int	GetBottomRightUVY()
		{
			return m_iBottomRightUVY;
		}
		
		public void	SetBottomRightUVY(int iValue)
		{
			m_iBottomRightUVY		= iValue;
		}
		
		public int	GetAnchoringX()
		{
			return m_iAnchoringX;
		}
		
		public void	SetAnchoringX(int iValue)
		{
			m_iAnchoringX		= iValue;
		}
		
		public int	GetAnchoringY()
		{
			return m_iAnchoringY;
		}
		
		public void	SetAnchoringY(int iValue)
		{
			m_iAnchoringY		= iValue;
		}
		
		public int	GetWidth()
		{
			return m_iWidth;
		}
		
		public void	SetWidth(int iValue)
		{
			m_iWidth		= iValue;
		}
		
		public int	GetHeight()
		{
			return m_iHeight;
		}
		
		public void	SetHeight(int iValue)
		{
			m_iHeight		= iValue;
		}
		
		public int	GetAdvanceH()
		{
			return m_iHAdvance;
		}
		
		public void	SetAdvanceH(int iValue)
		{
			m_iHAdvance		= iValue;
		}
		
		public int	GetAdvanceV()
		{
			return m_iVAdvance;
		}
		
		public void	SetAdvanceV(int iValue)
		{
			m_iVAdvance		= iValue;
		}
	}
}
