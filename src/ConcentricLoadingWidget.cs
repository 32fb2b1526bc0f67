/*
 * A UI widget that shows a ring-shaped progress fill between an optional background tile and an
 * optional foreground tile. It owns one ConcentricCirclesShape and forwards radius, color, fill
 * direction and progress ratio to it. It keeps the ring's center at the middle of the widget's
 * rectangle plus an offset. Tiles are created by identifier from the UI scene's tile bank, and
 * only once the widget belongs to a scene, which is why Init reloads them.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class ConcentricLoadingWidget : Widget
    {
        public ConcentricLoadingWidget()
        {
            // Radii of 1 and 1 give a zero-width ring at the origin until the caller sets real
            // radii.
            m_pPower1Shape = new ConcentricCirclesShape(Vector3.Zero, 1.0f, 1.0f, 0);
            m_pBackgroundTile = null;
            m_pForegroundTile = null;
        }
        public override void Dispose()
        {
            m_pPower1Shape.Dispose();    
            base.Dispose();
        }
        public override void Init()
        {
            base.Init();
            ReloadTiles();
        }

        public void SetInverseFilling(bool bInverseFill)
        {
            m_pPower1Shape.SetInverseFilling(bInverseFill);
        }
        public void SetOuterRadius(float fRadius)
        {
            m_pPower1Shape.SetOuterRadius(fRadius);
        }
        public void SetInnterRadius(float fRadius)
        {
            m_pPower1Shape.SetInnerRadius(fRadius);
        }

        public void SetBackgroundTile(string sBackgroundTileName)
        {
            m_sBackgroundTileName = sBackgroundTileName;
            ReloadTiles();
        }
        public void SetForeGroundTile(string sForeGroundTileName)
        {
            m_sForeGroundTileName = sForeGroundTileName;
            ReloadTiles();
        }

        public override void SetLocation(Vector2 vLocation)
        {
            base.SetLocation(vLocation);
            // Every location or size change recenters the ring, and recentering rebuilds both of
            // its geometries.
            UpdateCenter();
        }
        public override void SetSize(Vector2 vSize)
        {
            base.SetSize(vSize);
            UpdateCenter();
        }
        public void UpdateCenter()
        {
            // For example, location (100,50) with size (40,40) and zero offset gives a center of
            // (120,70).
            Vector2 centerVec2 = GetLocation() + GetSize() * 0.5f + m_vOffset;
            m_pPower1Shape.SetCenter(new Vector3(centerVec2, 0.0f));
        }
        public void SetOffset(Vector2 vOffset)
        {
            // The new offset is applied only on the next SetLocation, SetSize or UpdateCenter
            // call.
            m_vOffset = vOffset;
        }
        public void ReloadTiles()
        {
            // With no scene yet, the names are kept and tile creation waits for Init.
            if (GetUIScene() == null)
                return;
            if (m_pBackgroundTile != null)
                m_pBackgroundTile.Dispose();
            if (m_pForegroundTile != null)
                m_pForegroundTile.Dispose();
            // An empty identifier, which is the default, creates no tile.
            if (m_sBackgroundTileName != "")
                m_pBackgroundTile = GetUIScene().GetUITileBank().CreateTilesByIdentifier(m_sBackgroundTileName, false);
            if (m_sForeGroundTileName != "")
                m_pForegroundTile = GetUIScene().GetUITileBank().CreateTilesByIdentifier(m_sForeGroundTileName, false);
        }

        public override void Draw()
        {
            // Drawing order is background tile, then ring, then foreground tile, all inside a
            // pushed modelview matrix that is popped at the end.
            AppMain.application.Graphic.PushModelviewMatrix();
            if (m_pBackgroundTile != null)
            {
                m_pBackgroundTile.Display();
            }

            m_pPower1Shape.Display();

            if (m_pForegroundTile != null)
            {
                m_pForegroundTile.Display();
            }
            AppMain.application.Graphic.PopModelviewMatrix();
        }
        public override void Update()
        {
        }
        public void SetConcentricCircleColor(Vector4 vColor)
        {
            m_pPower1Shape.SetColor(vColor);
        }
        public void SetParametricAngleValue(float fRatio)
        {
            m_pPower1Shape.SetParametricAngleValue(fRatio);
        }
        private ConcentricCirclesShape m_pPower1Shape;
        private BaseTile m_pBackgroundTile;
        private BaseTile m_pForegroundTile;
        private int m_iOuterRadius;
        private int m_iInnerRadius;
        private string m_sBackgroundTileName = string.Empty;
        private string m_sForeGroundTileName = string.Empty;
        private Vector2 m_vOffset;
    }
}
