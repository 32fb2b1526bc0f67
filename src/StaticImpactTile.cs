/*
 * Creates the animated tiles for a static impact from the shared tile bank. Init creates one tile
 * by identifier, plus a second one held as m_pRightImpactTile when bFlipped is set. It also
 * records the animation name and marks the tile as not yet displayed.
 */
namespace HillsOfGloryPSM
{
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Graphics;
    using Sce.PlayStation.HighLevel.GameEngine2D;
    using Sce.PlayStation.HighLevel.GameEngine2D.Base;

    public class StaticImpactTile : AbstractImpactTile
    {
        public StaticImpactTile()
        {
        }

        public override void Dispose()
        {
            m_pImpactTile.Dispose();
            // Init creates the right tile only in flipped mode, so it may be null here.
            if (m_pRightImpactTile != null)
            {
                m_pRightImpactTile.Dispose();
            }
            base.Dispose();
        }

        public void Init(string sTileName, string sAnimationName, bool bFlipped = false)
        {
            m_bUseFlipped = bFlipped;

            if (m_bUseFlipped)
            {
                m_pImpactTile = s_pTilesBank.CreateTilesByIdentifier(sTileName, false) as BaseAnimatedTile;
                m_pRightImpactTile = s_pTilesBank.CreateTilesByIdentifier(sTileName, false) as BaseAnimatedTile;
            }
            else
            {
                m_pImpactTile = s_pTilesBank.CreateTilesByIdentifier(sTileName, false) as BaseAnimatedTile;
            }

            m_sAnimationName = sAnimationName;
            m_bDisplayed = false;
        }
    };
}
