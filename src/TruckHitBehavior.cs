namespace HillsOfGloryPSM
{
	//! TruckHitBehavior is a truck's reaction to a non-lethal hit: the truck does not stop,
	//! it takes up again what it was doing with its new damage state (walking, or waiting for its spawn wave).
	//! The truck's state is left unchanged, so each further hit comes back here.
	public class TruckHitBehavior : AbstractBehavior, BehaviorFactory
	{
		protected TruckController m_pTruck;

		public TruckHitBehavior(CharacterController pCharacter, AbstractPower pPower)
		{
			// Throws InvalidCastException unless the character is a TruckController.
			m_pTruck = (TruckController)pCharacter;
		}

		public virtual AbstractBehavior CreateBehavior(CharacterController pCharacter)
		{
			//! a spawning truck keeps its running wave (TruckSpawnBehavior does not launch another one)
			if (m_pTruck.m_eSpawnState == TruckController.SpawnState.E_SPAWN_STATE_SPAWNING)
				return new TruckSpawnBehavior(pCharacter, 0);

			return new TruckWalkingBehavior(pCharacter);
		}

		public override bool UpdateCharacter(float fDt)
		{
			// This behavior is handed over as the next one, so the choice between walking and
			// spawning is made from the truck's state when it is used.
			m_pTruck.SetNextBehavior(this);
			return false;
		}

		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
		}
	}
}
