using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	/*!
	 * The UnPopTruckBehavior stops the truck
	 * by vetoing any further character update
	 */
	public class UnPopTruckBehavior : AbstractBehavior
	{
		/// <summary>
		/// The character is not stored, so Pause, Freeze and their counterparts have nothing to act
		/// on.
		/// </summary>
		public UnPopTruckBehavior (CharacterController pCharacter)
		{

		}
		
		public override void Dispose()
		{
			
		}
		
		/*!
		 * Updates this behavior
		 * \param fDt Delta Time for updates.
		 * \return should stop the updating, return true if you veto updating charac.
		 */
		public override bool UpdateCharacter(float fDt)
		{
			// Always vetoes, and nothing here calls SetNextBehavior, so the truck stays stopped.
			return true;
		}
		
		/*!
		 * Notification of animation ends.
		 * \param sAnimatioName Name of the finishing animation
		 */
		public override void CharacterAnimationHasEnded(string sAnimationName)
		{
		}
		
		/*!
		 * Pause updating
		 */
		public override void Pause()
		{
		}
		
		/*!
		 * Restart updating
		 */
		public override void Restart()
		{
		}
		
		/*
		 * Freeze updating
		 */
		public override void Freeze()
		{
		}
		
		/*!
		 * Unfreeze updating
		 */
		public override void UnFreeze()
		{
		}
	}
}
