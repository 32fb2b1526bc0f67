/*
 * Turns thresholds given in degrees and percent into radians and fractions. It then maps an angle
 * to a position index and a damage value to a damage state index. GetAnimationName combines such
 * indices with a prefix and a direction into a tile animation name; TankController uses this for
 * its turret.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class UnitClassPropertiesDesc
    {
        /// <summary>
        /// Must be ascending, with the first entry no larger than any absolute angle passed in, or
        /// GetPositionIndex steps below index 0 and throws.
        /// </summary>
        public List<float> vAnglesThresholdDeg = new List<float>();
        /// <summary>
        /// Percentages, for example 50 becomes 0.5.
        /// </summary>
        public List<float> vDamagesThreshold = new List<float>();
    }

    public class UnitClassProperties
    {
        private TilesBank m_pTilesBank;
        private List<float> m_vAnglesThreshold = new List<float>();
        private List<float> m_vDamagesThreshold = new List<float>();

        public UnitClassProperties(TilesBank pTilesBank, UnitClassPropertiesDesc oDesc)
        {
            m_pTilesBank = pTilesBank;

            for (int i = 0; i < oDesc.vAnglesThresholdDeg.Count; i++ )
            {
                m_vAnglesThreshold.Add(oDesc.vAnglesThresholdDeg[i] * (float)Math.PI / 180.0f);
            }
            for (int i = 0; i < oDesc.vDamagesThreshold.Count; i++)
            {
                m_vDamagesThreshold.Add(oDesc.vDamagesThreshold[i] * 0.01f);
            }
        }

        /// <summary>
        /// Walks down from the highest threshold and returns the first one the absolute angle
        /// reaches; with thresholds 0, 30 and 60 degrees, 45 degrees gives index 1.
        /// </summary>
        public int GetPositionIndex(float fAngleRad)
        {
            int iPositionIndex = m_vAnglesThreshold.Count - 1;
            while (Math.Abs(fAngleRad) < m_vAnglesThreshold[iPositionIndex])
            {
                --iPositionIndex;
            }
            return iPositionIndex;
        }

        /// <summary>
        /// Returns the first index whose threshold the damage reaches, or Count when none does;
        /// with 75, 50 and 25 percent, 0.6 gives 1 and 0.1 gives 3.
        /// </summary>
        public int GetDamageStateIndex(float fDamage)
        {
            int iDamageState;
            for (iDamageState = 0; iDamageState < m_vDamagesThreshold.Count; ++iDamageState)
            {
                if (fDamage >= m_vDamagesThreshold[iDamageState])
                {
                    break;
                }
            }
            return iDamageState;
        }

        /// <summary>
        /// An index of -1 leaves that part out, and indices appear 1-based in the name; direction 1
        /// adds "_Right", 2 adds "_Left" and anything else adds nothing.
        /// </summary>
        public void GetAnimationName( ref string sTileName, string sAnimationPrefix, int iDamageStateIndex, int iPositionIndex, int eDirection )
        {
            // tile/animation name
            string sName = "";
            sName += sAnimationPrefix;
            if(iDamageStateIndex != -1)
            {
                sName += "_DamageState" + (iDamageStateIndex+1);
            }
            if (iPositionIndex != -1)
            {
                sName += "_Position" + ( iPositionIndex + 1 );
            }

            if (eDirection == 1)
            {
                sName += "_Right";
            }
            else if (eDirection == 2)
            {
                sName += "_Left";
            }

            sTileName = sName;
        }
    }
}
