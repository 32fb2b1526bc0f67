/*
 * Holds a truck in place while a spawn wave runs, then lets it walk on. The constructor launches
 * the wave and stores its controller and a spawning flag on the TruckController. UpdateCharacter
 * polls that controller; once the wave is finished, it clears both and registers this object as
 * next behavior, so CreateBehavior yields a TruckWalkingBehavior.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class TruckSpawnBehavior : AbstractBehavior, BehaviorFactory
	{
		protected CharacterController m_pCharacter;
		
		protected bool m_bFrozen;
		
		public TruckSpawnBehavior(CharacterController pCharacter, int iShootingType)
		{
			m_pCharacter = pCharacter;
			m_bFrozen = false;
			
			// The character must be a TruckController; if it is already spawning, the running wave
			// is kept and no second wave starts.
			if(((TruckController)m_pCharacter).m_eSpawnState != TruckController.SpawnState.E_SPAWN_STATE_SPAWNING)
			{
				((TruckController)m_pCharacter).m_eSpawnState = TruckController.SpawnState.E_SPAWN_STATE_SPAWNING;
				m_pCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_SHOOTING);
				SpawnWaveTriggerConfig m_sStartWaveController;
				// The wave difficulty comes from the truck's base shoot damage, and the way
				// difficulty comes from the waypoint's shooting type.
				m_sStartWaveController.m_iWaveDifficulty = pCharacter.GetShootDamageBase();
				m_sStartWaveController.m_iWayDifficulty = iShootingType;
				((TruckController)m_pCharacter).m_pWaveController = m_pCharacter.GetWWIIMap().GetWavesManager().LaunchSpawnWave(m_sStartWaveController);
			}
		}
		
		public override void Dispose()
		{
			this.UnFreeze();
		}
		
		protected void Spawn()
		{
			
		}
		
		public AbstractBehavior CreateBehavior(CharacterController pCharacter)
		{
			return new TruckWalkingBehavior(pCharacter);
		}
		
		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
			
		}
		
		public override bool UpdateCharacter(float fDt)
		{
			// While frozen, a finished wave goes unnoticed, so the truck keeps waiting until it is
			// unfrozen.
			if(m_bFrozen)
				return false;
			
			if(((TruckController)m_pCharacter).m_eSpawnState == TruckController.SpawnState.E_SPAWN_STATE_SPAWNING 
				&& ((TruckController)m_pCharacter).m_pWaveController != null 
				&& ((TruckController)m_pCharacter).m_pWaveController.IsFinished() )//If Spawn is finished
			{
				((TruckController)m_pCharacter).m_eSpawnState = TruckController.SpawnState.E_SPAWN_STATE_NOT_SPAWNING;
				((TruckController)m_pCharacter).m_pWaveController = null;
				m_pCharacter.SetNextBehavior(this);
			}
			return false;
		}
		
		public override void Pause()
		{
		}
		
		public override void Restart()
		{
		}
		
		public override void Freeze()
		{
			m_bFrozen = true;
			m_pCharacter.FreezeAnimation();
			this.Pause();
		}
		
		public override void UnFreeze()
		{
			m_bFrozen = false;
			m_pCharacter.UnFreezeAnimation();
			this.Restart();
		}
	}
}
