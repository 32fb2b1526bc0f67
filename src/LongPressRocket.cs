/*
 * Runs a long-press rocket strike. A single long press accepted while idle stores its screen
 * point, and the strike happens at once. Running updates then launch one rocket toward that point
 * after the configured mortar delay. Finished projectiles are disposed and removed on each update.
 * The power ends once the rocket has launched and none remain in flight; no extra explosions are
 * tracked here.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D.SceneSystem;
namespace HillsOfGloryPSM
{
// Rocket power class: strikes the location pressed with a rocket.
public class LongPress_Rocket : LongPressPower
{

	/// <summary>
	/// The descriptor is filled in a static field shared by every instance, then copied, being a
	/// struct, into m_pProjectileDesc. Each constructor rewrites it with the same values.
	/// </summary>
	public LongPress_Rocket( List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager) : base ("LongPress_Mortar", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_FIRST, oScene, pPowerManager)
	{
		m_vProjectiles = new List<ProjectileBase>();
		m_pWWIIMap = pWWIIMap;
		m_iNbRocketLaunched = 0;
		// Two rockets are planned here, but OnStrike lowers this to one.
		m_iNbRocketToLaunch = 2;
		m_bAllRocketLaunched = false;
		m_fTimeSinceLastLaunch = 0.0f;
		 m_fTimeBeforeStrike = 0.0f;	
		
		
		 m_bWaitEndRunning = true;
		
		s_oNapalmProjectileDesc.eType = ProjectileType.E_PROJECTILE_TYPE_ROCKET;
		s_oNapalmProjectileDesc.fVelocity = ConfPowers.F_LONG_PRESS_MORTAR_PROJECTILE_VELOCITY;
		s_oNapalmProjectileDesc.fLifetime = 0.0f;
		
		s_oNapalmProjectileDesc.fMinScale = ConfPowers.F_LONG_PRESS_MORTAR_MIN_SCALE;
		s_oNapalmProjectileDesc.fMaxScale = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE;
		s_oNapalmProjectileDesc.fMaxScaleCoeff = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE_COEFF;


		s_oNapalmProjectileDesc.sTileNameProjectile = ConfPowers.S_LONG_PRESS_MORTAR_TILENAME_PROJECTILE;
		s_oNapalmProjectileDesc.sTileNameExplosion = ConfPowers.S_LONG_PRESS_MORTAR_TILENAME_EXPLOSION;
		s_oNapalmProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_LONG_PRESS_MORTAR_TILENAME_BUNKER_SHOOT;

		
		s_oNapalmProjectileDesc.bShowShadow = true;
		s_oNapalmProjectileDesc.sTileNameShadow = ConfPowers.S_LONG_PRESS_MORTAR_TILENAME_PROJECTILE_SHADOW;
		
		s_oNapalmProjectileDesc.sExplosionSound = ConfPowers.S_LONG_PRESS_FRAG_EXPLOSION_SOUND;
		
		m_pProjectileDesc = s_oNapalmProjectileDesc;
		
		
	}
	
	/// <summary>
	/// Disposes rockets still in flight and nulls the list, so no update may follow Dispose.
	/// </summary>
	public override void Dispose()
	{
		foreach(ProjectileBase oBase in m_vProjectiles)
		{
			oBase.Dispose();
		}
		m_vProjectiles.Clear();
		m_vProjectiles = null;
		
		base.Dispose();
	}
	
	public override void CreateAreaEffect()
	{
		m_pPowerAreaEffect = new MultipleAreaEffect();
	}
	
	public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
    {
        if (CheckGestureDetected(eState, pGesture))
        {
            // Gestures are ignored unless the power is idle, which keeps the impact point fixed
            // during a strike.
            if (GetState() == PowerState.E_POWER_STATE_IDLE)
            {
                SetState(eState);
				// With as, a gesture of another type gives null, and the next line then throws
				// NullReferenceException.
				SingleLongPressGesture oThisGesture = pGesture as SingleLongPressGesture;
				m_vGesturePosition = oThisGesture.GetGestureVector();
            }
        }
    }
	
	public override Vector2 GetImpactPosition()
	{
		return m_vGesturePosition;
	}
	
	protected override bool IsFinished()
	{
		// Only projectiles are tracked, so the power ends as soon as the last rocket is gone.
		return m_bAllRocketLaunched && (m_vProjectiles.Count == 0) ;
	}
	
	public override string GetHitAnimationName()
	{
		return "Explosion";
	}
	
	public override float GetHitAnimationDuration()
	{
		// Zero duration; the flags below ask for an end callback rather than a timed animation.
		return 0.0f;
	}
	
	public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
	{
		// Unlike the fire strike, this set includes the damage flag.
		return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE | 
					CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION | 
					CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION |
					CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
	}

	
	protected override void OnUpdateWaitingStrike()
    {
		// Just an immediate strike.
        Strike();
    }
	
	protected override void OnStrike()
    {		
		// Rocket particularity: still launch after strike-till impact
        m_fTimeSinceLastLaunch = 0.0f;
		m_iNbRocketLaunched = 0;
		m_bAllRocketLaunched = false;
		
		// One rocket per strike, overriding the constructor's two.
		m_iNbRocketToLaunch = 1;
    }
	
	
	protected override void OnUpdateRunning()
	{
		// Finished projectiles are collected first and removed afterwards, since changing
		// m_vProjectiles inside the foreach would throw.
		List<ProjectileBase> oToDelete = new List<ProjectileBase>();
		
		foreach(ProjectileBase oBase in m_vProjectiles)
		{
			bool bNeedDestroy = oBase.Update(m_oDeltaTime.GetTimeElapsedInSeconds());
			
			if (!bNeedDestroy)
			{
				continue;
			}
			
			oToDelete.Add(oBase);
		}
		
		foreach (ProjectileBase pProject in oToDelete)
		{
			pProject.Dispose();
			m_vProjectiles.Remove(pProject);
		}
		
		oToDelete.Clear();
		
		if (!m_bAllRocketLaunched)
        {
            m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
            // Strictly greater than, so the rocket leaves only after the full mortar delay has
            // built up since OnStrike reset the timer.
            if (m_fTimeSinceLastLaunch > ConfPowers.F_LONG_PRESS_MORTAR_TIME_BETWEEN_SHOTS)
            {
                m_fTimeSinceLastLaunch = 0;
                ProjectileRocket pProjectile = new ProjectileRocket(m_pWWIIMap, this, m_pProjectileDesc);
                m_vProjectiles.Add(pProjectile);
                pProjectile.Launch(m_vGesturePosition);
                m_iNbRocketLaunched++;
                // With one rocket planned, this turns true after the first launch and stops any
                // further launches.
                m_bAllRocketLaunched = (m_iNbRocketLaunched >= m_iNbRocketToLaunch);
            }
        }
	}
	
	protected override void PlayLaunchAudio()
	{
		// Started, recorded in m_vPlayedEffects and released to the sound engine at once; if the
		// lookup returns null, nothing plays.
		AbstractBasicSoundEffect oThisEffect = m_pSoundEngine.GetEffectByName("Rocket_Throw", SoundType.SOUND_TYPE_EFFECT, this);
		
		if(oThisEffect != null)
		{
			oThisEffect.Start();
			m_vPlayedEffects.Add(oThisEffect);
			
			m_pSoundEngine.ReleaseASoundEffect(oThisEffect, this);
		}
	}
	
	protected bool m_bAllRocketLaunched;
    protected int m_iNbRocketLaunched;
    protected int m_iNbRocketToLaunch;
    protected float m_fTimeSinceLastLaunch;
    protected List<ProjectileBase> m_vProjectiles;
	protected ProjectileDesc m_pProjectileDesc;
	
	protected WWIIMap m_pWWIIMap; 
	
	/// <summary>
	/// Static, so all instances share it; rockets receive only the copy held in m_pProjectileDesc.
	/// </summary>
	private static ProjectileDesc s_oNapalmProjectileDesc;
}
}
