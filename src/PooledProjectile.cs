using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{	
	/// <summary>
	/// IDLE is the first entry (0), so an unset state field reads as idle.
	/// </summary>
	public enum ProjectileUpdateStates
	{
		E_PROJECTILE_UPDATE_STATE_IDLE,
		E_PROJECTILE_UPDATE_STATE_MOVING, // weapon shot : bullet or missile
		E_PROJECTILE_UPDATE_STATE_MINE_ARMED, // mine deposited
		E_PROJECTILE_UPDATE_STATE_BOMB_ARMED, // timed bomb armed : countdown started
		E_PROJECTILE_UPDATE_STATE_EXPLODED, // something was shot
		E_PROJECTILE_UPDATE_STATE_DONE,
	}
	/// <summary>
	/// MINE is 0, so an unset type field reads as a mine, not a rocket.
	/// </summary>
	public enum ProjectileType
	{
		E_PROJECTILE_TYPE_MINE, // mine deposit
		E_PROJECTILE_TYPE_TIMED_BOMB, // timed bomb
		E_PROJECTILE_TYPE_ROCKET,
	}
}
