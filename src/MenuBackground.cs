/*
 * Draws a single textured square behind a menu. The constructor builds a 1024-unit quad as a
 * triangle strip and fetches its texture from the scene's texture bank, and Display binds that
 * texture and draws the geometry. Update, Stop and Start do nothing, and Dispose frees only the
 * geometry.
 */
namespace HillsOfGloryPSM
{     
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Input;
    using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.HighLevel.GameEngine2D;

	public class MenuBackground
	{
        private Scene m_pScene;

        private int m_iSequence;
        private bool m_bLightVisible;

        Geometry m_pGeometry;
        Texture2D m_pTexture;
        public MenuBackground(Scene pScene)
		{
            m_pScene = pScene;
           
            m_iSequence = 0;
            m_bLightVisible = false;
            m_pGeometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
            #region background
            Matrix4 oTransform = Matrix4.Identity;

            // Corners run from (-64,-32) to (960,992), and the identity transform leaves them
            // unchanged. V is 1 on the bottom edge and 0 on the top edge.
            Vector4 vPos = new Vector4(-64.0f, -32.0f, 0.0f, 0.0f);
            ushort id0 = m_pGeometry.AddVertex(new VertexEntry((oTransform * vPos).Xyz, new Vector2(0.0f, 1.0f)));

            vPos.X += 1024;
            ushort id1 = m_pGeometry.AddVertex(new VertexEntry((oTransform * vPos).Xyz, new Vector2(1.0f, 1.0f)));

            vPos.Y += 1024;
            ushort id2 = m_pGeometry.AddVertex(new VertexEntry((oTransform * vPos).Xyz, new Vector2(1.0f, 0.0f)));

            vPos.X -= 1024;
            ushort id3 = m_pGeometry.AddVertex(new VertexEntry((oTransform * vPos).Xyz, new Vector2(0.0f, 0.0f)));

            // Strip order 1,0,2,3 gives triangles (1,0,2) and (0,2,3), which together cover the
            // quad.
            m_pGeometry.AddTriangleStripIndice(id1);
            m_pGeometry.AddTriangleStripIndice(id0);
            m_pGeometry.AddTriangleStripIndice(id2);
            m_pGeometry.AddTriangleStripIndice(id3);
            

            m_pGeometry.UpdatePtr();
            #endregion

            m_pTexture = pScene.TextureBank.GetTexture(new ResourceInfo("MenuSoldierBackground"));
		}

		public void Update()
		{
		}

		public void Display()
		{
			AppMain.application.Graphic.SetActiveTexture(m_pTexture);
			m_pGeometry.Display();
		}

		public void Stop()
		{
		}

		public void Start()
		{
		}

        public void Dispose()
        {
            // The texture came from the scene's texture bank and is not disposed here.
            m_pGeometry.Dispose();
        }
        
    };
}
