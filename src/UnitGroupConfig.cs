/*
 * Plain data record for a group of units, pairing a unit type name and a count with timing values
 * and a path controller; it has no behaviour of its own.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class UnitGroupConfig
    {
        public int m_iNumber;
        public string m_sUnitType;
        public float m_fDelay;
        public float m_fDuration;
        public int m_iWayDifficulty;
        public WayController m_pWayController;
    } 
}
