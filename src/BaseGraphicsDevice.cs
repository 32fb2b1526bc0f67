/*
 * Drawing state is kept on the CPU side: view-projection, a model-view matrix with a push/pop
 * stack, texture matrix, colour, alpha threshold and the textures of two units. Each Render call
 * sends all of it as uniforms of the one Simple shader. Initialize must run before anything else:
 * it binds the context, looks up the uniform slots, sets the viewport and a 2D orthographic
 * projection over the whole screen, and turns on alpha blending. Subclasses change the projection
 * and the touch/screen conversions through the virtual methods.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	// Immediate-mode drawing over the GraphicsContext: projection, model-view stack, current colour,
	// textures and texture matrix, then Render(Geometry) draws with one shader.
	public class BaseGraphicsDevice
	{
		protected GraphicsContext	_graphicsContextUsed	= null;
		protected Matrix4			_viewProj				= Matrix4.Identity;

		private ShaderProgram		m_pShader				= null;
		private int					m_iUniformWorldViewProj;
		private int					m_iUniformTextureMatrix;
		private int					m_iUniformColor;
		private int					m_iUniformAlphaThreshold;
		private Stack<Matrix4>		m_oModelViewStack		= new Stack<Matrix4>();
		private Matrix4				m_mModelView			= Matrix4.Identity;
		private Matrix4				m_mTexture				= Matrix4.Identity;
		private Vector4				m_vColor				= Vector4.One;
		// Texture units are numbered from 1 (Lightning sets unit 1 then 2 for a two-texture geometry)
		private Texture2D[]			m_oTextures				= new Texture2D[2];
		/// <summary>
		/// Starts at unit 1, so SetActiveTexture with no earlier SetActiveTextureUnit fills slot 0,
		/// the one bound as texture 0 in Render; the only units that fit the array are 1 and 2.
		/// </summary>
		private int					m_iActiveTextureUnit	= 1;
		/// <summary>
		/// Sent as-is to the shader's AlphaThreshold on every draw; EnableAlphatest raises it to
		/// 0.5 and DisableAlphatest puts it back to 0.
		/// </summary>
		private float				m_fAlphaThreshold		= 0.0f;

		public BaseGraphicsDevice()
		{
		}

		public int Width
		{
			get { return _graphicsContextUsed.Screen.Width; }
		}

		public int Height
		{
			get { return _graphicsContextUsed.Screen.Height; }
		}

		public virtual void Initialize(GraphicsContext pContext)
		{
			_graphicsContextUsed = pContext;
			m_pShader = new ShaderProgram("/Application/shaders/Simple.cgx");
			m_iUniformWorldViewProj = m_pShader.FindUniform("WorldViewProj");
			m_iUniformTextureMatrix = m_pShader.FindUniform("TextureMatrix");
			m_iUniformColor = m_pShader.FindUniform("MaterialColor");
			m_iUniformAlphaThreshold = m_pShader.FindUniform("AlphaThreshold");

			SetViewport(QueryDeviceSize());
			Set2DProjection(GetDeviceDefaultOffset(), QueryDeviceSize());
			pContext.Enable(EnableMode.Blend);
			pContext.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
		}

		public virtual void Set2DProjection(Vector2 vPosition, Vector2 vSize)
		{
			// The X offset is negated but the Y offset is not. With offset (0,0) on a 960x544
			// screen, x runs 0..960 left to right and y 0..544 bottom to top, which matches the
			// y-up space of FromScreen.
			_viewProj = Matrix4.Ortho(-vPosition.X, -vPosition.X + vSize.X, vPosition.Y, vPosition.Y + vSize.Y, 60000.0f, -60000.0f);
		}

		public virtual void SetViewport(Vector2 vSize)
		{
			_graphicsContextUsed.SetViewport(0, 0, (int)vSize.X, (int)vSize.Y);
		}

		public virtual Vector2 QueryDeviceSize()
		{
			return new Vector2(_graphicsContextUsed.Screen.Width, _graphicsContextUsed.Screen.Height);
		}

		public virtual Vector2 GetDeviceDefaultOffset()
		{
			return Vector2.Zero;
		}

		// From touch space (0..1, y down) to game space (y up)
		public virtual Vector2 FromScreen(Vector2 oVector)
		{
			// A touch at (0.25, 0.1) on a 960x544 screen gives (240, 489.6).
			return new Vector2(oVector.X * Width, (1.0f - oVector.Y) * Height);
		}

		public virtual Vector2 ToScreen(Vector2 oVector)
		{
			return oVector;
		}

		public virtual void SetScissor(Vector2 vPos, Vector2 vSize)
		{
			_graphicsContextUsed.Enable(EnableMode.ScissorTest);
			// The test stays on for every later draw until ResetScissor is called; coordinates are
			// truncated to whole pixels.
			_graphicsContextUsed.SetScissor((int)vPos.X, (int)vPos.Y, (int)vSize.X, (int)vSize.Y);
		}

		public void ResetScissor()
		{
			_graphicsContextUsed.Disable(EnableMode.ScissorTest);
		}

		public void PushModelviewMatrix()
		{
			// Pushing saves the current matrix and leaves it in place; every push needs a matching
			// pop, since Stack.Pop throws on an empty stack.
			m_oModelViewStack.Push(m_mModelView);
		}

		public void PopModelviewMatrix()
		{
			m_mModelView = m_oModelViewStack.Pop();
		}

		public void SetModelViewMatrix(Matrix4 mMatrix)
		{
			m_mModelView = mMatrix;
		}

		public Matrix4 GetModelViewMatrix()
		{
			return m_mModelView;
		}

		public void SetTextureMatrix(Matrix4 mMatrix)
		{
			m_mTexture = mMatrix;
		}

		public void SetCurrentColor(Vector4 vColor)
		{
			m_vColor = vColor;
		}

		public void SetActiveTextureUnit(int iUnit)
		{
			m_iActiveTextureUnit = iUnit;
		}

		public void SetActiveTexture(Texture2D pTexture)
		{
			// Only records the texture; nothing is bound on the context until the next Render.
			m_oTextures[m_iActiveTextureUnit - 1] = pTexture;
		}

		public void EnableZBuffer()
		{
			_graphicsContextUsed.Enable(EnableMode.DepthTest);
		}

		public void DisableZBuffer()
		{
			_graphicsContextUsed.Disable(EnableMode.DepthTest);
		}

		public void EnableAlphatest()
		{
			m_fAlphaThreshold = 0.5f;
		}

		public void DisableAlphatest()
		{
			m_fAlphaThreshold = 0.0f;
		}

		public void Render(Geometry pGeometry)
		{
			Render(pGeometry, 0, pGeometry.GetPrimitiveCount());
		}

		public void Render(Geometry pGeometry, int iPrimitiveCount)
		{
			Render(pGeometry, 0, iPrimitiveCount);
		}

		public void Render(Geometry pGeometry, int iOffset, int iPrimitiveCount)
		{
			// A geometry built on the loading thread has no vertex buffer until its delayed update
			VertexBuffer pBuffer = pGeometry.GetVertexBuffer();
			if (pBuffer == null)
				return;

			// The model-view is applied before the projection, so translations set by callers are
			// in 2D game units.
			Matrix4 mWorldViewProj = _viewProj * m_mModelView;
			_graphicsContextUsed.SetShaderProgram(m_pShader);
			m_pShader.SetUniformValue(m_iUniformWorldViewProj, ref mWorldViewProj);
			m_pShader.SetUniformValue(m_iUniformTextureMatrix, ref m_mTexture);
			m_pShader.SetUniformValue(m_iUniformColor, ref m_vColor);
			m_pShader.SetUniformValue(m_iUniformAlphaThreshold, m_fAlphaThreshold);
			// Unit 0 is bound on every draw, even with a null texture; unit 1 is bound only for
			// multitextured geometry.
			_graphicsContextUsed.SetTexture(0, m_oTextures[0]);
			if (pGeometry.Multitextured)
				_graphicsContextUsed.SetTexture(1, m_oTextures[1]);
			_graphicsContextUsed.SetVertexBuffer(0, pBuffer);

			// Counts are in primitives. A strip of n triangles needs n+2 vertices, and its offset
			// is taken as a vertex index. A list's offset and count are both multiplied by 3:
			// offset 2 with count 4 draws vertices 6 to 17.
			if (pGeometry.GeometryPrimitiveType == ePrimitiveType.ePrimitiveTypeTriangleStrip)
				_graphicsContextUsed.DrawArrays(DrawMode.TriangleStrip, iOffset, iPrimitiveCount + 2);
			else
				_graphicsContextUsed.DrawArrays(DrawMode.Triangles, iOffset * 3, iPrimitiveCount * 3);
		}
	}
}
