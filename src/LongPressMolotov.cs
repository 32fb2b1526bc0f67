/*
 * Runs a long-press fire strike. A single long press accepted while idle stores its screen point,
 * and the strike follows at once. Running updates then launch a rocket-type projectile toward that
 * point after a configured delay. When a projectile reports it is done, three fire tiles appear
 * around the point. Each is wrapped in an InnerExplosion that adds a cloned area effect to the
 * power's MultipleAreaEffect and plays its tile through Appears, a level-dependent number of Loop
 * plays and Disappears. The power is finished only when every rocket is launched and no projectile
 * or fire remains.
 */
using System;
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
// Molotov power class: strikes the location pressed with fire.
public class LongPressMolotov : LongPressPower
{
	/// <summary>
	/// Size of the loop table; SetCurrentLevel clamps any higher level to this last entry.
	/// </summary>
	private const int iLevelCount = 18;
	/// <summary>
	/// Loop limit per level, read at level minus one. An entry of 0 still gives one Loop play,
	/// because LoopFinished ends the fire only once its count exceeds the limit; level 10 reads
	/// index 9, value 3, so the Loop plays 4 times.
	/// </summary>
	private int[] iLoopCount = { 0, 0, 0, 0, 0,
								 0, 2, 2, 2, 3,
								 4, 4, 4, 5, 5,
								 5, 6, 6 };
	/// <summary>
	/// Two rockets are planned here, but OnStrike resets the count to one. The descriptor is filled
	/// as a local struct and then copied into m_pProjectileDesc.
	/// </summary>
	public LongPressMolotov( List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager) : base ("LongPress_Molotov", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_FIRST, oScene, pPowerManager)
	{
		m_pCurrentExplosions = new List<InnerExplosion>();
		m_vProjectiles = new List<ProjectileBase>();
		m_pWWIIMap = pWWIIMap;
		m_iNbRocketLaunched = 0;
		m_iNbRocketToLaunch = 2;
		m_bAllRocketLaunched = false;
		m_fTimeSinceLastLaunch = 0.0f;
		 m_fTimeBeforeStrike = 0.0f;	
		
		
		 m_bWaitEndRunning = true;
		
		ProjectileDesc oProjectileDesc;
		
		oProjectileDesc.eType = ProjectileType.E_PROJECTILE_TYPE_ROCKET;
		oProjectileDesc.fVelocity = ConfPowers.F_LONG_PRESS_MOLOTOV_PROJECTILE_VELOCITY;
		oProjectileDesc.fLifetime = 0.0f;
		
		oProjectileDesc.fMinScale = ConfPowers.F_LONG_PRESS_MOLOTOV_MIN_SCALE;
		oProjectileDesc.fMaxScale = ConfPowers.F_LONG_PRESS_MOLOTOV_MAX_SCALE;
		oProjectileDesc.fMaxScaleCoeff = ConfPowers.F_LONG_PRESS_MOLOTOV_MAX_SCALE_COEFF;

		oProjectileDesc.sTileNameProjectile = ConfPowers.S_LONG_PRESS_MOLOTOV_TILENAME_PROJECTILE;
		oProjectileDesc.sTileNameExplosion = ConfPowers.S_LONG_PRESS_MOLOTOV_TILENAME_EXPLOSION;
		oProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_LONG_PRESS_MOLOTOV_TILENAME_BUNKER_SHOOT;

		oProjectileDesc.bShowShadow = true;
		oProjectileDesc.sTileNameShadow = ConfPowers.S_LONG_PRESS_MOLOTOV_TILENAME_PROJECTILE_SHADOW;
		
		oProjectileDesc.sExplosionSound = ConfPowers.S_LONG_PRESS_MOLOTOV_EXPLOSION_SOUND;

		m_pProjectileDesc = oProjectileDesc;
	}
	
	public override void Dispose()
	{
		// Rockets still in flight are disposed. The list is then nulled, so no update may run
		// after Dispose.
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
	
	public override Vector2 GetImpactPosition()
	{
		return m_vGesturePosition;
	}
	
	/// <summary>
	/// A gesture is taken only while the power is idle; in any other state it is ignored, so the
	/// impact point stays fixed for the whole strike.
	/// </summary>
	public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
    {
        if (CheckGestureDetected(eState, pGesture))
        {
            if (GetState() == PowerState.E_POWER_STATE_IDLE)
            {
                SetState(eState);
				// Direct cast: a gesture of another type throws InvalidCastException here.
				SingleLongPressGesture oThisGesture = (SingleLongPressGesture)pGesture;
				m_vGesturePosition = oThisGesture.GetGestureVector();
            }
        }
    }
	
	protected override bool IsFinished()
	{
		// Fires count too, so the power keeps running until the last Disappears animation has
		// called SetFinished.
		return m_bAllRocketLaunched && (m_vProjectiles.Count == 0) && (m_pCurrentExplosions.Count == 0);
	}
	
	protected override void OnUpdateWaitingStrike()
    {
		// Just an immediate strike.
        Strike();
    }
	
	/// <summary>
	/// Resets the launch counters so that OnUpdateRunning fires exactly one rocket once its timer
	/// passes the between-shots delay.
	/// </summary>
	protected override void OnStrike()
    {
        m_fTimeSinceLastLaunch = 0.0f;
		m_iNbRocketLaunched = 0;
		m_bAllRocketLaunched = false;
		m_iNbRocketToLaunch = 1;
    }
	
	protected override void OnUpdateRunning()
	{
		// Finished projectiles are gathered first and removed after the loop, since removing from
		// m_vProjectiles inside the foreach would throw.
		List<ProjectileBase> oToDelete = new List<ProjectileBase>();
		
		//Update bombs
		foreach(ProjectileBase oBase in m_vProjectiles)
		{
			bool bNeedDestroy = oBase.Update(m_oDeltaTime.GetTimeElapsedInSeconds());
			
			if (bNeedDestroy)
			{
				// Impact locations (local to the image)
				float[,] for_conversion = new float [3,2] { {  50.0f, -20.0f}, 
															{ -50.0f, -10.0f},
															{   0.0f,  20.0f}};
									
				// Launch explosions for collision
				for (int i = 0; i < 3; i++)
				{
					// The offset is added to the gesture point, so the first fire lands at the
					// press position plus (50, -20).
					Vector3 vImpactPosition = new Vector3(for_conversion[i, 0], for_conversion[i,1], 0.0f);
					vImpactPosition += new Vector3(m_vGesturePosition, 0.0f);
					vImpactPosition.Z = vImpactPosition.Y;
					InnerExplosion pExpl = new InnerExplosion(this, new Vector2(vImpactPosition.X, vImpactPosition.Y));
					BaseAnimatedTile pAnimTile = (BaseAnimatedTile)m_pScene.GetTilesBank().AcquireReservedTile("EXPLOSION_Fire");
					pAnimTile.SetPosition(vImpactPosition);
					// StartLoop reads pTile, so pTile is assigned just below, before the Appears
					// animation can end.
					pAnimTile.PlayAnimation("Appears", pExpl.StartLoop);
					m_pScene.GetRenderer().RegisterDisplayable(pAnimTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					pExpl.pTile = pAnimTile;
					// Replaces the constructor's default of 10 with the level's value, as set by
					// SetCurrentLevel.
					pExpl.m_iMaxLoop = m_iExplosionMaxLoop;
					m_pCurrentExplosions.Add(pExpl);
				}
				
				oToDelete.Add(oBase);
			}
		}
		
		foreach (ProjectileBase pProject in oToDelete)
		{
			pProject.Dispose();
			m_vProjectiles.Remove(pProject);
		}
		
		oToDelete.Clear();
		
		// Update explosions
		for (int i = 0; i < m_pCurrentExplosions.Count;)
		{
			// Updating the tile advances its animation, and that is what triggers StartLoop,
			// LoopFinished and SetFinished.
			m_pCurrentExplosions[i].pTile.Update();
			bool isFinished = m_pCurrentExplosions[i].m_bIsFinished;
			if(isFinished == true)
			{
				// A finished fire is unregistered before its tile goes back to the bank. i is not
				// advanced, because RemoveAt shifts the next entry into slot i.
				m_pScene.GetRenderer().UnregisterDisplayable(m_pCurrentExplosions[i].pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pScene.GetTilesBank().ReleaseReservedTile(m_pCurrentExplosions[i].pTile);
				m_pCurrentExplosions.RemoveAt(i);
			}
			else i++;
		}
		
		
		// Update on-going bombing
		if (!m_bAllRocketLaunched)
        {
            m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
            // Strictly greater than, so a rocket leaves only after the full delay has built up
            // since the last reset.
            if (m_fTimeSinceLastLaunch > ConfPowers.F_LONG_PRESS_FRAG_TIME_BETWEEN_SHOTS)
            {
                m_fTimeSinceLastLaunch = 0;
                ProjectileRocket pProjectile = new ProjectileRocket(m_pWWIIMap, this, m_pProjectileDesc);
				
				pProjectile.SetAngularRotationStep(ConfPowers.F_LONG_PRESS_FRAG_ANGULAR_ROTATION_STEP);
				
                m_vProjectiles.Add(pProjectile);
                pProjectile.Launch(m_vGesturePosition);
                m_iNbRocketLaunched++;
                // With one rocket planned, this turns true after the first launch and no further
                // rockets start.
                m_bAllRocketLaunched = (m_iNbRocketLaunched >= m_iNbRocketToLaunch);
            }
        }
	}
	
	public override string GetHitAnimationName()
	{
		return "Fire";
	}
	
	public override float GetHitAnimationDuration()
	{
		Random rand = new Random();
		return (rand.Next(0,1) * 2.0f + 1.0f);
	}
	
	public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
	{
		return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED;
	}
	
	protected override void PlayLaunchAudio()
	{
		// The effect is started, kept in m_vPlayedEffects and released back to the sound engine at
		// once; if the lookup returns null, nothing plays.
		AbstractBasicSoundEffect oThisEffect = m_pSoundEngine.GetEffectByName("Throw", SoundType.SOUND_TYPE_EFFECT, this);
		
		if(oThisEffect != null)
		{
			oThisEffect.Start();
			m_vPlayedEffects.Add(oThisEffect);
			
			m_pSoundEngine.ReleaseASoundEffect(oThisEffect, this);
		}
	}
	
	/// <summary>
	/// iLevel must be at least 1, since the table is read at iLevel-1; level 20, for example, is
	/// clamped to 18 and reads 6.
	/// </summary>
	public override void SetCurrentLevel (int iLevel)
	{
		base.SetCurrentLevel(iLevel);
		
		if (iLevel > iLevelCount) iLevel = iLevelCount;//Protection for debug
		
		m_iExplosionMaxLoop = iLoopCount[iLevel-1];
		
	}
	
	// Inner class to Molotov long press to represent explosions
	public class InnerExplosion
	{
		public BaseAnimatedTile pTile;
		public GlobalAreaEffect pArea;
		/// <summary>
		/// Set only by SetFinished; OnUpdateRunning polls it to release the tile.
		/// </summary>
		public bool m_bIsFinished;
		/// <summary>
		/// Counts completed Loop plays; the fire ends once this exceeds m_iMaxLoop.
		/// </summary>
		public int m_iLoopCount;
		public int m_iMaxLoop;
		
		/// <summary>
		/// The cloned area model is centred on the fire and added to the power's
		/// MultipleAreaEffect, so it can hit while the fire burns. The cast requires GetEffectArea
		/// to return a MultipleAreaEffect.
		/// </summary>
		public InnerExplosion (AbstractPower pPower, Vector2 pPosition)
		{
			m_pPower = pPower;
			pArea = new GlobalAreaEffect();
			m_pPowerAreaEffect = m_pPower.GetEffectAreaModel().Clone();
			m_pPowerAreaEffect.SetCenterPosition(pPosition);
			((MultipleAreaEffect)m_pPower.GetEffectArea()).AddAreaEffect(m_pPowerAreaEffect);
			m_bIsFinished = false;
			m_iLoopCount = 0;
			m_iMaxLoop = 10;
		}
		
		public void StartLoop(string sUnused)
		{
			pTile.PlayAnimation("Loop", LoopFinished);
		}
		
		public void LoopFinished(string sUnused)
		{
			m_iLoopCount++;
			// With m_iMaxLoop at 2, the third Loop end makes the count 3, which exceeds 2, so
			// Disappears starts.
			if (m_iLoopCount > m_iMaxLoop)
				pTile.PlayAnimation("Disappears", SetFinished);
			else
				pTile.PlayAnimation("Loop", LoopFinished);
		}
						
		/// <summary>
		/// Removes this fire's area from the power so it stops hitting, then flags the explosion
		/// for release by OnUpdateRunning.
		/// </summary>
		public void SetFinished(string sUnused)
		{
			((MultipleAreaEffect)m_pPower.GetEffectArea()).RemoveAreaEffect(m_pPowerAreaEffect);	
			m_bIsFinished = true;
		}
		
		private AbstractPower m_pPower;
		private GlobalAreaEffect m_pPowerAreaEffect;
	};
	
	protected bool m_bAllRocketLaunched;
    protected int m_iNbRocketLaunched;
    protected int m_iNbRocketToLaunch;
    protected float m_fTimeSinceLastLaunch;
	
    protected List<ProjectileBase> m_vProjectiles;
	protected ProjectileDesc m_pProjectileDesc;
    
	protected List<InnerExplosion> m_pCurrentExplosions;
	
	protected int m_iExplosionMaxLoop;
	
	protected WWIIMap m_pWWIIMap; 
}
}
