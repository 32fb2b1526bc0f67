/*
 * Walks a truck between waypoints and, at each waypoint reached, picks a truck-specific successor.
 */
using Sce.PlayStation.Core;



namespace HillsOfGloryPSM
{
	public class TruckWalkingBehavior : WalkingBehavior
	{
		public TruckWalkingBehavior(CharacterController pCharacter) : base(pCharacter)
		{
			
		}
		
		public override void Dispose()
		{
			
		}
		
		public override AbstractBehavior CreateBehavior(CharacterController pCharacter)
		{
			int iShootingType = m_pWayController.GetShootingType(m_iAimedWayPointInd);
			// With 5 waypoints, index 4 gives 5 >= 5, so the truck stops.
			if(m_iAimedWayPointInd + 1 >= m_pWayController.GetNumberOfWayPoints ()) //Last
				return new UnPopTruckBehavior (pCharacter);
			else if(iShootingType > 0) //Shoot
				return new TruckSpawnBehavior(pCharacter, iShootingType);
			else //DefaultLoop
				return new TruckWalkingBehavior(m_pCharacter);
		}
	}
}
