/*
 * Graphics device for a screen turned a quarter turn. The projection is rotated by pi/2, and the
 * reported device size swaps the screen's width and height. Point and scissor conversions swap x
 * and y and add the centring offset with its axes swapped as well.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class GraphicsDeviceRotated : BaseGraphicsDevice
	{
	
		public override void Set2DProjection(Vector2 vPosition, Vector2 vSize)
		{
			// Orthographic box with depth running from 60000 to -60000, which is then rotated 90
			// degrees about z.
			_viewProj = Matrix4.Ortho(-vPosition.X, -vPosition.X + vSize.X, vPosition.Y, vPosition.Y + vSize.Y, 60000.0f, -60000.0f);
			_viewProj = Sce.PlayStation.Core.Matrix4.RotationZ(1.5707964f) * _viewProj;
		}

		public override void SetViewport(Vector2 vSize)
		{
			// vSize is not used; the viewport always covers the whole physical screen.
			_graphicsContextUsed.SetViewport(0, 0, (int)_graphicsContextUsed.Screen.Width, (int)_graphicsContextUsed.Screen.Height);
		}

		public override Vector2	QueryDeviceSize()
		{
			return new Vector2((int)_graphicsContextUsed.Screen.Height, (int)_graphicsContextUsed.Screen.Width);
		}

		public override Vector2 GetDeviceDefaultOffset()
		{
			// Centres the logical display inside the rotated screen; for example, a screen height
			// of 960 with a display width of 800 gives an x offset of 80.
			return new Vector2((int)(_graphicsContextUsed.Screen.Height - Renderer.DisplayWidth) / 2 , (int)(_graphicsContextUsed.Screen.Width - Renderer.DisplayHeight) / 2);
		}
		
		public override Vector2 FromScreen(Vector2 oVector)
		{
			// Treats the input as fractions of the screen. For example, (0.25, 0.5) maps to x =
			// 0.5 times Height minus offset.X and y = 0.75 times Width plus offset.Y.
			return new Vector2((1.0f - oVector.Y) * AppMain.application.Graphic.Height - AppMain.application.Graphic.GetDeviceDefaultOffset().X, (1.0f - oVector.X) * AppMain.application.Graphic.Width + AppMain.application.Graphic.GetDeviceDefaultOffset().Y);
		}
		
		public override Vector2 ToScreen(Vector2 oVector)
		{
			return new Vector2(oVector.Y + AppMain.application.Graphic.GetDeviceDefaultOffset().Y, oVector.X + AppMain.application.Graphic.GetDeviceDefaultOffset().X);
		}

		public override void SetScissor(Vector2 vPos, Vector2 vSize)
		{
			_graphicsContextUsed.Enable(EnableMode.ScissorTest);		
			vPos = ToScreen(vPos);
			// The width and height are swapped to match the rotated axes.
			_graphicsContextUsed.SetScissor((int)vPos.X, (int)vPos.Y, (int)vSize.Y, (int)vSize.X);
		}
	};
}
