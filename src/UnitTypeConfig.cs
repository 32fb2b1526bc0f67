/*
 * Holds per-unit-type settings: class properties, movement and combat values, hittable type, and
 * tile and sound ids; TankTypeConfig extends it with turret data.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class UnitTypeConfig
    {
        public UnitClassProperties m_pClassProperties;

        public float m_fSpeed;
        public int m_iHitPoint;
        public int m_iShootDamage;
        public float m_fLastSpotShootFrequency;
        public EHittable m_eUnitType;
        public string m_sName;
        public string m_sTileID;
        public string m_sSoundID;

        /// <summary>
        /// Sets the four numeric fields to -1 rather than zero; reference and string fields stay
        /// null until assigned.
        /// </summary>
        public UnitTypeConfig()
        {
            m_fSpeed = -1.0f;
            m_iHitPoint = -1;
            m_iShootDamage = -1;
            m_fLastSpotShootFrequency = -1.0f;
        }
    }
}
