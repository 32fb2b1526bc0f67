/*
 * Controls a tank drawn as a body plus a separate turret tile. The turret tile is reserved from
 * the bank in the constructor and released in Dispose. SetPosition places the turret at an offset
 * and picks a turret position index from the angle toward the bunker centre. PlayAnimation later
 * uses that index, together with the damage state and facing, to name the turret animation, which
 * always loops. The turret is drawn after the body and advanced only while the tank is not
 * stopped.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class TankController : CharacterController
    {
        private BaseAnimatedTile m_pTurretTile;
        private Vector2 m_vTurretOffset;
        private int m_iTurretPositionIndex;
        private bool m_bTurretRight;

        UnitClassProperties m_pTurretClassProperties;

        public TankController(WWIIMap pWWIIMap, TilesBank pTilesBank, TankTypeConfig pTankTypeConfig)
            : base(pWWIIMap, pTilesBank, pTankTypeConfig)
        {
            SetHittabletype(EHittable.E_HITTABLE_CHAR_TANK);

            // The as-cast yields null if the reserved tile is not a BaseAnimatedTile; Update,
            // Display and Dispose check for that.
            m_pTurretTile = m_pTilesBank.AcquireReservedTile(pTankTypeConfig.m_sTurretTileID) as BaseAnimatedTile;
            m_vTurretOffset = pTankTypeConfig.m_vTurretOffset;
            m_pTurretClassProperties = pTankTypeConfig.m_pTurretClassProperties;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The tile goes back to the bank after the base cleanup rather than being disposed.
            if (m_pTurretTile != null)
            {
                m_pTilesBank.ReleaseReservedTile(m_pTurretTile);
            }
        }

        public override bool Update(float fDt)
        {
            bool bIsDisplayed = base.Update(fDt);
            // While stopped, the turret animation freezes but Display still draws it.
            if (!m_bIsStopped)
            {
                if (m_pTurretTile != null)
                {
                    m_pTurretTile.Update();
                }
            }

            return bIsDisplayed;
        }

        public override void Display()
        {
            base.Display();
            if (m_pTurretTile != null)
            {
                m_pTurretTile.Display();
            }
        }

        public override void SetPosition(Vector2 vPos)
        {
            base.SetPosition(vPos);

            // set turret position and calc turret angle and position for animation
            m_pTurretTile.SetPosition(new Vector3(vPos.X+m_vTurretOffset.X, vPos.Y+m_vTurretOffset.Y, -vPos.Y));

            // Aims at the bunker centre: for a direction (0, 1) the angle is 0, for (1, 0) it is
            // π/2, and for (-1, 0) it is -π/2.
            Vector2 vCenter = m_pWWIIMap.GetBunkerController().GetCenterPosition();

            Vector2 vDir = vCenter - vPos;
            vDir = vDir.Normalize();

            // Atan2(X, Y) measures the angle from the +Y axis, so the sign tells which side of the
            // tank the centre lies on.
            float fAngle = (float)Math.Atan2(vDir.X, vDir.Y);

            // turret angle
            m_bTurretRight = fAngle > 0;

            // GetPositionIndex uses the absolute angle, so both sides share an index; only the
            // name's direction suffix tells them apart.
            int iPositionIndex = m_pTurretClassProperties.GetPositionIndex(fAngle);
            if (iPositionIndex != m_iTurretPositionIndex)
            {
                m_iTurretPositionIndex = iPositionIndex;
            }
        }

        public override void PlayAnimation(string sAnimationPrefix, ECharacterAnimationFlags eFlags, float fDuration)
        {
            base.PlayAnimation(sAnimationPrefix, eFlags, fDuration);

            int iPositionIndex;
            string sName = "";

            // The position flag forces the direction flag on, so positioned turret names always
            // end in "_Right" or "_Left".
            if ((eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION)
            {
                iPositionIndex = m_iTurretPositionIndex;
                eFlags |= ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION;
            }
            else
            {
                iPositionIndex = -1;
            }

            int iDamageStateIndex;
            if ((eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE)
            {
                iDamageStateIndex = m_iDamageStateIndex;
            }
            else
            {
                iDamageStateIndex = -1;
            }

            int iDirection;
            if ((eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION)
            {
                // Uses the body's facing, m_bRight; 1 maps to "_Right", 2 to "_Left" and 0 to no
                // suffix.
                iDirection = m_bRight ? 1 : 2;
            }
            else
            {
                iDirection = 0;
            }

            // For example, prefix "Fire" with damage index 0, position index 2 and facing right
            // gives "Fire_DamageState1_Position3_Right".
            m_pTurretClassProperties.GetAnimationName(ref sName, sAnimationPrefix, iDamageStateIndex, iPositionIndex, iDirection);
            BaseAnimatedTile.AnimationEndedCallback pCallback = null;

            // this tile is always looping
            eFlags &= ~ECharacterAnimationFlags.E_CHARACTER_ANIMATION_LOOP;
            // Replaces every incoming flag with LOOP alone, and passes no callback, so the end of
            // the turret animation never notifies this controller.
            eFlags = ECharacterAnimationFlags.E_CHARACTER_ANIMATION_LOOP;

            PlayTileAnimation(m_pTurretTile, sName, eFlags, pCallback, fDuration);
        }
    }
}
