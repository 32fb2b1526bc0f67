/*
 * Extends the unit settings with the turret data that TankController reads: the turret's naming
 * properties, its reserved tile id and its offset from the tank position.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class TankTypeConfig : UnitTypeConfig
    {
        public UnitClassProperties m_pTurretClassProperties;
        public string m_sTurretTileID;
        public Vector2 m_vTurretOffset;
    }
}
