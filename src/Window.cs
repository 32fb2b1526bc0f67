/*
 * UI Container that keeps a foreground texture set through a setter; DispatchDraw only forwards to
 * the base container.
 */
namespace HillsOfGloryPSM
{
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;

public class Window : Container
{
	//! Overide foreground texture
	private Texture2D m_pForeGroundTexture;
	public Window()
	{
	}
	
	public void SetForegroundTexture(Texture2D pTexture)
	{
		m_pForeGroundTexture = pTexture;
	}
	
	public override void DispatchDraw()
	{
		base.DispatchDraw();
	}
}
}
