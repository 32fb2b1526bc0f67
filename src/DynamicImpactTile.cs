/*
 * Lends animated impact tiles from the shared tiles bank. The static Reserve sets tiles aside once
 * per tile name, Init takes one tile for this instance (or two when flipped), and Dispose gives
 * them back.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;
using System.Collections.Generic;
using Sce.PlayStation.Core.Environment;

namespace HillsOfGloryPSM {
  public class DynamicImpactTile : AbstractImpactTile {
    /// <summary>
    /// Tile names already reserved, with their flipped flag; it makes Reserve do nothing for a name
    /// until the dictionary is cleared.
    /// </summary>
    private static Dictionary<string,bool> s_oTilesReserved = new Dictionary<string, bool>();

    public DynamicImpactTile() : base() { }

    /// <summary>
    /// Clearing drops every name, not just this tile's, so the next Reserve call for any name
    /// reserves again.
    /// </summary>
    override public void Dispose() {
      // Give the reserved tiles back to the tiles bank
      AbstractImpactTile.s_pTilesBank.ReleaseReservedTile(m_pImpactTile);
      if (m_bUseFlipped) {
        AbstractImpactTile.s_pTilesBank.ReleaseReservedTile(m_pRightImpactTile);
      }

      // Clean the dictionary.
      s_oTilesReserved.Clear();

      base.Dispose();
    }

    public void Init(string sTileName, string sAnimationName, bool bFlipped = false) {
      m_bUseFlipped = bFlipped;

      if (m_bUseFlipped) {
        m_pImpactTile = AbstractImpactTile.s_pTilesBank.AcquireReservedTile(sTileName) as BaseAnimatedTile;
        m_pRightImpactTile = AbstractImpactTile.s_pTilesBank.AcquireReservedTile(sTileName) as BaseAnimatedTile;
      } else {
        m_pImpactTile = AbstractImpactTile.s_pTilesBank.AcquireReservedTile(sTileName) as BaseAnimatedTile;
      }

      m_sAnimationName = sAnimationName;
      m_bDisplayed = false;
    }

    public static void Reserve(string sTileName, int iNbTiles, bool bFlipped) {
      if (!s_oTilesReserved.ContainsKey(sTileName)) {
        if (bFlipped) {
          // Doubled because each flipped instance acquires two tiles in Init, one per side.
          AbstractImpactTile.s_pTilesBank.ReserveTilesByIdentifier(sTileName, iNbTiles * 2, true);
        } else {
          AbstractImpactTile.s_pTilesBank.ReserveTilesByIdentifier(sTileName, iNbTiles, true);
        }

        s_oTilesReserved.Add(sTileName, bFlipped);
      }
    }
  }
}
