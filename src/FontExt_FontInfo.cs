/*
 * Holds font-wide glyph metrics, all starting at zero; Label uses m_iGlyphMaxHeight as its line
 * height and builds no text mesh while that stays zero.
 */
namespace HillsOfGloryPSM
{
	//
	// Description des attributs de la fonte utilisée.
	//

	public class FontInfo
	{
		public int				m_iGlyphMaxWidth;
		public int				m_iGlyphMaxHeight;
		public int				m_iTopLeftCornerWidth;
		public int				m_iTopLeftCornerHeight;
		public int				m_iBottomRightCornerWidth;
		public int				m_iBottomRightCornerHeight;

		public FontInfo()
		{
			m_iGlyphMaxWidth			= 0;
			m_iGlyphMaxHeight			= 0;
			m_iTopLeftCornerWidth		= 0;
			m_iTopLeftCornerHeight		= 0;
			m_iBottomRightCornerWidth	= 0;
			m_iBottomRightCornerHeight	= 0;
		}
	}
}
