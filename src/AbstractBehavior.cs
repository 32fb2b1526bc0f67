namespace HillsOfGloryPSM
{
	//! AbstractBehavior is what a CharacterController runs each frame: its walk, shoot, hit or death.
	//! A behavior hands over to the next one through CharacterController.SetNextBehavior.
	public abstract class AbstractBehavior
	{
		//! Updates the character; returns true when the character leaves play (it is then disposed and removed).
		public abstract bool UpdateCharacter(float fDt);

		//! Notification of the end of the character's current animation.
		public abstract void CharacterAnimationHasEnded(string sAnimationName);

		/// <summary>
		/// Nothing is held by default, so there is nothing to release.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Freeze, UnFreeze and Restart do nothing by default; a behavior overrides only the ones
		/// it needs.
		/// </summary>
		public virtual void Freeze()
		{
		}

		public virtual void UnFreeze()
		{
		}

		//! The controller stops calling UpdateCharacter while paused: nothing more to hold by default.
		public virtual void Pause()
		{
		}

		public virtual void Restart()
		{
		}
	}
}
