using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	// Base of the studio UI: a quad placed by its bottom-left corner (y up) in its parent's space,
	// drawn with a back colour and an optional background texture, touched through its UIScene.
	public class Widget
	{
		protected Vector2		m_vLocation;
		protected Vector2		m_UVTopLeftCorner;
		protected Vector2		m_UVBottomRightCorner;
		protected Vector4		m_BackColor;
		protected Geometry		m_Geometry;
		protected bool			m_DisplayBackground;

		private Vector2			m_vSize;
		private bool			m_bVisible;
		private bool			m_bEnabled;
		private Texture2D		m_pBackgroundTexture;
		private string			m_sName;
		private Container		m_pParent;
		private UIScene			m_pUIScene;

		public Widget()
		{
			m_vLocation				= Vector2.Zero;
			m_vSize					= Vector2.Zero;
			m_UVTopLeftCorner		= Vector2.Zero;
			m_UVBottomRightCorner	= Vector2.One;
			m_BackColor				= Vector4.One;
			m_DisplayBackground		= true;
			m_bVisible				= true;
			m_bEnabled				= true;
			m_sName					= string.Empty;
		}

		public virtual void Init()
		{
			Invalidate();
		}

		public virtual void Update()
		{
		}

		public virtual void Draw()
		{
			// With no background nothing is drawn, and no geometry is built.
			if (!m_DisplayBackground)
				return;
			// Built lazily when Draw comes before Init or after Dispose.
			if (m_Geometry == null)
				BuildGeometry();

			BaseGraphicsDevice pGraphic = AppMain.application.Graphic;
			// The old matrix is put back at the end, so siblings drawn afterwards are not shifted
			// by this location; nested widgets add up their locations this way.
			Matrix4 mOldModelViewMatrix = pGraphic.GetModelViewMatrix();
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix * Matrix4.Translation(new Vector3(m_vLocation, 0.0f)));
			pGraphic.SetTextureMatrix(Matrix4.Identity);
			pGraphic.SetCurrentColor(m_BackColor);
			pGraphic.SetActiveTexture(m_pBackgroundTexture);
			m_Geometry.Display();
			// Reset to white so whatever draws next is not tinted by this back colour.
			pGraphic.SetCurrentColor(Vector4.One);
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix);
		}

		public virtual void Dispose()
		{
			if (m_Geometry != null)
				m_Geometry.Dispose();
			m_Geometry = null;
		}

		public virtual void Invalidate()
		{
			BuildGeometry();
		}

		// The background quad, from (0,0) to the size, in the widget's own space
		protected virtual void BuildGeometry()
		{
			if (m_Geometry != null)
				m_Geometry.Dispose();
			// The previous geometry is disposed before it is replaced.
			m_Geometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);

			// Y grows up in position, but texture rows run from the top-left UV corner. The bottom
			// vertices therefore take UVBottomRightCorner.Y, which keeps the image upright.
			ushort iBottomLeft	= m_Geometry.AddVertex(new VertexEntry(new Vector3(0.0f, 0.0f, 0.0f), new Vector2(m_UVTopLeftCorner.X, m_UVBottomRightCorner.Y)));
			ushort iBottomRight	= m_Geometry.AddVertex(new VertexEntry(new Vector3(m_vSize.X, 0.0f, 0.0f), new Vector2(m_UVBottomRightCorner.X, m_UVBottomRightCorner.Y)));
			ushort iTopRight	= m_Geometry.AddVertex(new VertexEntry(new Vector3(m_vSize.X, m_vSize.Y, 0.0f), new Vector2(m_UVBottomRightCorner.X, m_UVTopLeftCorner.Y)));
			ushort iTopLeft		= m_Geometry.AddVertex(new VertexEntry(new Vector3(0.0f, m_vSize.Y, 0.0f), new Vector2(m_UVTopLeftCorner.X, m_UVTopLeftCorner.Y)));

			// The strip order bottom-right, bottom-left, top-right, top-left gives two triangles
			// that cover the quad.
			m_Geometry.AddTriangleStripIndice(iBottomRight);
			m_Geometry.AddTriangleStripIndice(iBottomLeft);
			m_Geometry.AddTriangleStripIndice(iTopRight);
			m_Geometry.AddTriangleStripIndice(iTopLeft);
			m_Geometry.UpdatePtr();
		}

		// Touch handlers: the UIScene sends the press to the widget under the finger, then the drags and the release to that same widget.
		// Positions are in the 640x960 UI space.
		protected virtual void OnClickDown(MouseButtons eMouseButtons, Vector2 vPosition)
		{
		}

		protected virtual void OnClickUp(MouseButtons eMouseButtons, Vector2 vPosition)
		{
		}

		protected virtual void OnMouseDrag(MouseButtons eMouseButtons, Vector2 vLastMousePosition, Vector2 vNewMousePosition)
		{
		}

		internal void ClickDown(Vector2 vPosition)
		{
			OnClickDown(MouseButtons.eMouseButton1, vPosition);
		}

		internal void ClickUp(Vector2 vPosition)
		{
			OnClickUp(MouseButtons.eMouseButton1, vPosition);
		}

		internal void MouseDrag(Vector2 vLastPosition, Vector2 vNewPosition)
		{
			OnMouseDrag(MouseButtons.eMouseButton1, vLastPosition, vNewPosition);
		}

		// The topmost enabled and visible widget of this subtree under the position
		internal virtual Widget GetWidgetAt(Vector2 vPosition)
		{
			if (m_bEnabled && m_bVisible && IsMouseOver(vPosition))
				return this;
			return null;
		}

		public bool IsMouseOver(Vector2 vPosition)
		{
			Vector2 vOrigin = GetScreenLocation();
			// Edges count as inside; a zero size matches only the exact corner.
			return vPosition.X >= vOrigin.X && vPosition.X <= vOrigin.X + m_vSize.X
				&& vPosition.Y >= vOrigin.Y && vPosition.Y <= vOrigin.Y + m_vSize.Y;
		}

		// Location in the UI space: the parents' locations and scroll offsets added up
		private Vector2 GetScreenLocation()
		{
			Vector2 vLocation = m_vLocation;
			for (Container pParent = m_pParent; pParent != null; pParent = pParent.m_pParent)
				vLocation += pParent.m_vLocation + pParent.GetOffset();
			return vLocation;
		}

		// Gives the widget its scene (and builds it) if it is not already in that scene
		internal void JoinUIScene(UIScene pUIScene)
		{
			// Init runs once per scene change, not on every join.
			if (m_pUIScene == pUIScene)
				return;
			SetUIScene(pUIScene);
			Init();
		}

		internal void SetParent(Container pParent)
		{
			m_pParent = pParent;
		}

		public Widget GetParent()
		{
			return m_pParent;
		}

		public virtual void SetUIScene(UIScene pUIScene)
		{
			m_pUIScene = pUIScene;
		}

		public UIScene GetUIScene()
		{
			return m_pUIScene;
		}

		public virtual void SetLocation(Vector2 vLocation)
		{
			// No rebuild is needed because the location is applied as a translation in Draw.
			m_vLocation = vLocation;
		}

		public Vector2 GetLocation()
		{
			return m_vLocation;
		}

		public virtual void SetSize(Vector2 vSize)
		{
			m_vSize = vSize;
			// The quad's corners depend on the size, so it is rebuilt.
			Invalidate();
		}

		public Vector2 GetSize()
		{
			return m_vSize;
		}

		public virtual void SetAlpha(float fAlpha)
		{
			// Only the alpha changes. The colour is applied at draw time, so no rebuild is needed.
			m_BackColor.W = fAlpha;
		}

		public void SetBackColor(Vector4 vColor)
		{
			m_BackColor = vColor;
		}

		public void SetBackgroundTexture(Texture2D pTexture)
		{
			m_pBackgroundTexture = pTexture;
		}

		public void SetUVBottomRightCorner(Vector2 vCorner)
		{
			m_UVBottomRightCorner = vCorner;
			// UVs are baked into the vertices, so the quad is rebuilt.
			Invalidate();
		}

		public void SetVisible(bool bVisible)
		{
			m_bVisible = bVisible;
		}

		public bool IsVisible()
		{
			return m_bVisible;
		}

		public void SetEnabled(bool bEnabled)
		{
			m_bEnabled = bEnabled;
		}

		public bool IsEnabled()
		{
			return m_bEnabled;
		}

		public void SetName(string sName)
		{
			m_sName = sName;
		}

		public string GetName()
		{
			return m_sName;
		}
	}
}
