/*
 * Runs a mortar power that lobs rockets on a fixed interval while the base timer runs, then waits
 * for every rocket in flight to land before reporting completion. OnStrike resets the launch
 * timer. Each OnUpdateRunning frame advances all projectiles, drops those that have landed, and,
 * once the interval passes, launches a new rocket at either a random screen point or a random
 * on-screen character. Launches alternate between these two modes, but the random mode applies
 * only while fewer than 15 characters are present, and targeting applies only when more than 2
 * are.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	/// <summary>
	///  Class describing mortar power
	/// </summary>
	public class DoubleSlideDownMortar : AbstractPower
	{
		/// <summary>
		/// Horizontal speed as configured distance between shots divided by configured time between
		/// shots.
		/// </summary>
		private static readonly float F_HORIZONTAL_MORTAR_VELOCITY = ConfPowers.F_DOUBLE_SLIDE_MORTAR_DISTANCE_BETWEEN_SHOTS/ConfPowers.F_DOUBLE_SLIDE_MORTAR_TIME_BETWEEN_SHOTS;
		
		protected Vector2 m_vScreenSize;
		protected Vector2 m_vTargetHalfSize;
		
		protected WWIIMap m_pWWIIMap;
		
		protected float m_fVelocity;		// Used both for bunker and ennemies
		
		protected bool  m_bTimeElapsed;
		
		/// <summary>
		/// Flipped before every launch, so consecutive rockets alternate between the random and the
		/// targeted branch.
		/// </summary>
		protected bool  m_bLaunchSpecificRocket;	// Toggle between randomized impact/targeted character
		
		protected float m_fTimeSinceLastLaunch;
		
		protected List<ProjectileBase> m_vProjectiles;
		
		/// <summary>
		/// Static, so one descriptor is shared by every instance; each constructor rewrites all of
		/// its fields with the same configuration values.
		/// </summary>
		private static ProjectileDesc s_oMineProjectileDesc = new ProjectileDesc();
		
		protected ProjectileDesc m_pProjectileDesc;

		/// <summary>
		///  Constructor.
		/// </summary>
		public DoubleSlideDownMortar(List<List<HittableObject>> oScreenCharacter, 
			Scene oScene,
			WWIIMap pWWIIMap,
			PowerManager pPowerManager
		 	) : base("DoubleSlide_Mortar", oScreenCharacter, PowerType.E_POWER_LOGISTICIAN_SECOND, oScene, pPowerManager)
		{
			m_vProjectiles = new List<ProjectileBase>();
			
			m_pWWIIMap = pWWIIMap;
			m_fVelocity = ConfPowers.F_DOUBLE_SLIDE_MORTAR_PROJECTILE_VELOCITY;
			m_vTargetHalfSize = new Vector2(10,10);
			
			m_fTimeSinceLastLaunch = 0.0F;
			
			// Override base values
			m_fTimeBeforeStrike = 0.0F;
			m_bWaitEndRunning = true;
			// Sets the base-class flag from the constant true; the base class reads it, and this
			// class never does.
			m_bHitPropsOnlyIfCharacterHit = true;
			
			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();
			
			s_oMineProjectileDesc.eType = ProjectileType.E_PROJECTILE_TYPE_ROCKET;
			s_oMineProjectileDesc.fVelocity = ConfPowers.F_DOUBLE_SLIDE_MORTAR_PROJECTILE_VELOCITY;
			s_oMineProjectileDesc.fLifetime = ConfPowers.F_DOUBLE_SLIDE_MORTAR_PROJECTILE_LIFETIME;
			s_oMineProjectileDesc.fMinScale = ConfPowers.F_DOUBLE_SLIDE_MORTAR_MIN_SCALE;
			s_oMineProjectileDesc.fMaxScale = ConfPowers.F_DOUBLE_SLIDE_MORTAR_MAX_SCALE;
			s_oMineProjectileDesc.fMaxScaleCoeff = ConfPowers.F_DOUBLE_SLIDE_MORTAR_MAX_SCALE_COEFF;
			s_oMineProjectileDesc.sTileNameProjectile = ConfPowers.S_DOUBLE_SLIDE_MORTAR_TILENAME_PROJECTILE;
			s_oMineProjectileDesc.sTileNameExplosion = ConfPowers.S_DOUBLE_SLIDE_MORTAR_TILENAME_EXPLOSION;
			s_oMineProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_DOUBLE_SLIDE_MORTAR_TILENAME_BUNKER_SHOOT;
			s_oMineProjectileDesc.bShowShadow = true;
			s_oMineProjectileDesc.sTileNameShadow = ConfPowers.S_DOUBLE_SLIDE_MORTAR_TILENAME_PROJECTILE_SHADOW;
			s_oMineProjectileDesc.sExplosionSound = ConfPowers.S_DOUBLE_SLIDE_MORTAR_EXPLOSION_SOUND;
			
			// Each rocket receives this shared descriptor for its velocity, lifetime, scale range,
			// tile names and explosion sound.
			m_pProjectileDesc = s_oMineProjectileDesc;
			
			m_bTimeElapsed = false;
		}

		/// <summary>
		///  Free memory.
		/// </summary>
		public override void Dispose()
		{
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				pProjectile.Dispose();
			}
			
			m_vProjectiles.Clear();
			m_vProjectiles = null;
			
			base.Dispose();
		}
		
		/// <summary>
		///  Create Area effect.
		/// </summary>
		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}
		
		/// <summary>
		///  Whether power is finished or not.
		/// </summary>
		protected override bool IsFinished()
		{
			// Completion needs both the base timer expired and an empty projectile list, so
			// rockets already launched still land and explode.
			return m_bTimeElapsed && (m_vProjectiles.Count == 0);
		}
		
		/// <summary>
		///  Intercept a gesture on screen device.
		/// </summary>
		public override void GestureDetected(PowerState eState,  AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				// Clears the expiry flag from any previous run before the state change, so
				// IsFinished cannot report done at once.
				m_bTimeElapsed = false;
				SetState(eState);
			}
		}
		
		/// <summary>
		///  Get the animation name to play when being attacked by this power.
		/// </summary>
		public override string GetHitAnimationName()
		{
			return "Explosion";
		}
		
		/// <summary>
		///  Get the animation name to play when being attacked by this power.
		/// </summary>
		/// <returns>
		///  The duration of the hit animation position.
		/// </returns>
		public override float GetHitAnimationDuration()
		{
			// A zero duration paired with the flags below, which include an end callback, for
			// characters hit by this power.
			return 0.0F;
		}
		
		/// <summary>
		///  Get the animation flags.
		/// </summary>
		/// <returns>
		///  The animation flags.
		/// </returns>
		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
		
		/// <summary>
		///  Called while WAITING_STRIKE, test power finished / strike / anim.
		/// </summary>
		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		/// <summary>
		///  Called once upon entering WAITING_<strike myName=""></strike> for strike.
		/// </summary>	
		protected override void OnStrike()
		{
			m_fTimeSinceLastLaunch = 0.0F;
		}
		
		/// <summary>
		///  Called while RUNNING_EFFECT, test expiration, update projectiles.
		/// </summary>
		protected override void OnUpdateRunning()
		{
			// Cached each frame; it stops new launches while the update loop below still lets
			// airborne rockets finish.
			m_bTimeElapsed = base.IsFinished();
			
			List<ProjectileBase> vProjectilesToRemove = new List<ProjectileBase>();
			
			bool bHasReachedTarget;
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				bHasReachedTarget = pProjectile.Update(m_oDeltaTime.GetTimeElapsedInSeconds());
				
				if (bHasReachedTarget)
				{
					// Landed rockets are collected and removed after the loop, because removing
					// from a List while enumerating it throws.
					vProjectilesToRemove.Add(pProjectile);
				}
			}
			
			foreach (ProjectileBase pProjectile in vProjectilesToRemove)
			{
				m_vProjectiles.Remove(pProjectile);
			}
	
			vProjectilesToRemove.Clear();
			
			// The timer resets to zero on launch rather than keeping the remainder, so actual
			// spacing is slightly longer than the interval.
			m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
			
			// Rocket launch
			if (!m_bTimeElapsed && (m_fTimeSinceLastLaunch > ConfPowers.F_DOUBLE_SLIDE_MORTAR_TIME_BETWEEN_SHOTS))
			{
				Random pRandomGenerator = new Random();
				
				m_fTimeSinceLastLaunch = 0.0F;
				
				m_bLaunchSpecificRocket = !m_bLaunchSpecificRocket;
				
				ProjectileBase pNextProjectile = new ProjectileRocket(
					m_pWWIIMap,
					this, 
					m_pProjectileDesc);
				
				m_vProjectiles.Add(pNextProjectile);
				
				int nSoldierCount = m_oScreenCharacter[0].Count;
				int nBrigadierCount = m_oScreenCharacter[1].Count;
				int nMedicCount = m_oScreenCharacter[2].Count;
				
				Vector2 vPosition;
				
				// With fewer than 15 characters, every other rocket lands at a random point, X 0
				// to 639 and Y 0 to 725; with 15 or more, every rocket is aimed.
				if (!m_bLaunchSpecificRocket && (nSoldierCount + nBrigadierCount + nMedicCount < 15))
				{
					vPosition = new Vector2(
								pRandomGenerator.Next()%640, 
								pRandomGenerator.Next()%726);
				}
				else
				{
					if (nSoldierCount + nBrigadierCount + nMedicCount > 2)
					{
						// The index spans the three character lists as if concatenated, e.g. with
						// 5 soldiers and 4 brigadiers, index 6 picks brigadier 1.
						int nRandomIndex = pRandomGenerator.Next()%(nSoldierCount + nBrigadierCount + nMedicCount);
						
						HittableObject pHittableObject;
						if (nRandomIndex < nSoldierCount)
						{
							pHittableObject = m_oScreenCharacter[0][nRandomIndex];
						}
						else if (nRandomIndex < nSoldierCount + nBrigadierCount)
						{
							nRandomIndex -= nSoldierCount;
							pHittableObject = m_oScreenCharacter[1][nRandomIndex];
						}
						else
						{
							nRandomIndex -= nSoldierCount + nBrigadierCount;
							pHittableObject = m_oScreenCharacter[2][nRandomIndex];
						}
						
						vPosition = pHittableObject.GetPosition();	
					}
					else
					{
					
						// With 2 or fewer characters on screen even an aimed rocket falls back to
						// a random point.
						vPosition = new Vector2(
								pRandomGenerator.Next()%640, 
								pRandomGenerator.Next()%726);
					}
				}
				
				pNextProjectile.Launch(vPosition);
				
				// The throw sound plays once per launch and is tracked in m_vPlayedEffects before
				// being released to the engine.
				AbstractBasicSoundEffect pLaunchEffect = m_pSoundEngine.GetEffectByName("Mortar_Throw", SoundType.SOUND_TYPE_EFFECT, this);
				if (pLaunchEffect != null)
				{
					pLaunchEffect.Start();
					m_vPlayedEffects.Add(pLaunchEffect);					
					m_pSoundEngine.ReleaseASoundEffect(pLaunchEffect, this);
				}
			}
		}
		
		/// <summary>
		///  Get the position of impact.
		/// </summary>
		public override Vector2 GetImpactPosition()
		{
			return new Vector2(320.0F, 480.0F);
		}
	}
}
