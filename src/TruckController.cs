/*
 * Controls a truck that starts in TruckWalkingBehavior and can be linked to a wave while spawning.
 * Die stops and drops that wave, but only when the spawn state is spawning.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class TruckController : CharacterController
    {
        public enum SpawnState
        {
            E_SPAWN_STATE_SPAWNING,
            E_SPAWN_STATE_NOT_SPAWNING
        };

        /// <summary>
        /// Assigned from outside; it must be non-null whenever the spawn state is spawning, or Die
        /// throws.
        /// </summary>
        public WaveController m_pWaveController;
        public SpawnState m_eSpawnState;


        public TruckController(WWIIMap pWWIIMap, TilesBank pTilesBank, UnitTypeConfig pSoldierTypeConfig)
            : base(pWWIIMap, pTilesBank, pSoldierTypeConfig)
        {
            m_eSpawnState = SpawnState.E_SPAWN_STATE_NOT_SPAWNING;
            SetHittabletype(EHittable.E_HITTABLE_CHAR_TRUCK);
        }

        public override void CreateStartBehaviour()
        {
            m_pBehavior = new TruckWalkingBehavior(this);
        }


        /// <summary>
        /// Acts only while spawning: it stops the linked wave and clears the reference.
        /// </summary>
        public void Die()
        {
            if (m_eSpawnState == SpawnState.E_SPAWN_STATE_SPAWNING)
            {
                m_pWaveController.Stop();
                m_pWaveController = null;
            }
        }
    }
}
