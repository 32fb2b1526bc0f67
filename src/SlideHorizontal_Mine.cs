/*
 * Runs a mine-laying power: a drop point travels across the screen along the player's horizontal
 * swipe and releases a mine projectile at a fixed time interval until it leaves the screen. The
 * swipe sets direction and speed, and OnStrike moves the starting point onto the bunker's row or
 * onto a screen edge. Each update advances the existing mines, replaces every mine that exploded
 * with a new one at the same spot carrying its remaining life, and then moves the drop point. The
 * power finishes once the drop point is off-screen and no mines remain.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	public class 			SlideHorizontal_Mine : AbstractPower
	{
		/// <summary>
		/// Speed is distance per drop divided by time per drop, so mines land evenly spaced; e.g.
		/// 40 pixels every 0.2 seconds gives 200 pixels per second.
		/// </summary>
		public static readonly float F_HORIZONTAL_MINES_VELOCITY = ConfPowers.F_HORIZONTAL_MINES_DISTANCE_BETWEEN_SHOTS / ConfPowers.F_HORIZONTAL_MINES_TIME_BETWEEN_SHOTS;
		
		public						SlideHorizontal_Mine(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
		:
		base("SlideHorizontal_Mine", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_SECOND, oScene, pPowerManager)
		{
			m_vProjectiles = new List<ProjectileBase>();
			m_pWWIIMap = pWWIIMap;
			m_fVelocity = F_HORIZONTAL_MINES_VELOCITY;
			m_vTargetHalfSize = new Vector2(10.0f, 10.0f);
			m_fTimeSinceLastLaunch = 0.0f;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			m_bHitPropsOnlyIfCharacterHit = true;
			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();
			// The static mine description is filled with the same configuration values by every
			// instance before being assigned to m_pProjectileDesc.
			s_oMineProjectileDesc.eType = ProjectileType.E_PROJECTILE_TYPE_MINE;
			s_oMineProjectileDesc.fVelocity = ConfPowers.F_HORIZONTAL_MINES_PROJECTILE_VELOCITY;
			s_oMineProjectileDesc.fMinScale = ConfPowers.F_HORIZONTAL_MINES_MIN_SCALE;
			s_oMineProjectileDesc.fMaxScale = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE;
			s_oMineProjectileDesc.fMaxScaleCoeff = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE_COEFF;
			s_oMineProjectileDesc.sTileNameProjectile = ConfPowers.S_HORIZONTAL_MINES_TILENAME_PROJECTILE;
			s_oMineProjectileDesc.sTileNameExplosion = ConfPowers.S_HORIZONTAL_MINES_TILENAME_EXPLOSION;
			s_oMineProjectileDesc.sTileNameBunkerShoot = ConfPowers.S_HORIZONTAL_MINES_TILENAME_BUNKER_SHOOT;
			s_oMineProjectileDesc.sExplosionSound = ConfPowers.S_HORIZONTAL_MINES_EXPLOSION_SOUND;
			
			m_pProjectileDesc = s_oMineProjectileDesc;
		}
		
		public override void		Dispose()
		{
			foreach(ProjectileBase pProjectile in m_vProjectiles)
			{
				pProjectile.Dispose();
			}
			
			m_vProjectiles.Clear();
			m_vProjectiles = null;
			
			base.Dispose();
		}
		
		public override void		CreateAreaEffect()
		{
			// Uses a multiple-area effect, which fits the several mines that can be live at once.
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}
		
		protected override bool		IsFinished()
		{
			// Both conditions are needed: the drop point leaving the screen alone would cut off
			// mines still on the field.
			return m_bMoveCompleted && (m_vProjectiles.Count == 0);
		}
		
		public override void		GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if(GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				SingleHorizontalGesture	pHorizontalGesture = pGesture as SingleHorizontalGesture;
			
				m_vStartPosition = pHorizontalGesture.GetStartingPoint();
				m_vVelocity = pHorizontalGesture.GetGestureVector();
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity *= m_fVelocity;
				// Every mine from this gesture gets the power's duration as its lifetime.
				m_pProjectileDesc.fLifetime = m_pPowerDuration.GetValue();
			}
		}
		
		public override Vector2		GetImpactPosition()
		{
			return new Vector2(320.0f, 480.0f);
		}
		
		public override string		GetHitAnimationName()
		{
			return "Explosion";
		}
		
		public override float		GetHitAnimationDuration()
		{
			return 0.0f;
		}

		public override CharacterController.ECharacterAnimationFlags	GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION |
				CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
		
		protected override void		OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		protected override void		OnStrike()
		{
			Vector3	vBunkerPosition = m_pWWIIMap.GetBunkerController().GetPosition();
			Vector2 vTargetPosition = new Vector2(vBunkerPosition.X, vBunkerPosition.Y - m_vTargetHalfSize.Y);
			Line pLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
			// Finds where the swipe line crosses the row 10 pixels above the bunker and starts
			// there when that x is on screen (within the 10-pixel margin).
			m_vStartPosition.X = pLine.GetXValue(vTargetPosition.Y);
			if ( (-m_vTargetHalfSize.X < m_vStartPosition.X) && (m_vStartPosition.X < m_vScreenSize.X + m_vTargetHalfSize.X) )
			{
				m_vStartPosition.Y = vBunkerPosition.Y;
			}
			else
			{
				// Otherwise the run enters from the edge it is moving away from, at the line's
				// height there.
				if(m_vVelocity.X > 0)
				{
					m_vStartPosition.X = -m_vTargetHalfSize.X;
					m_vStartPosition.Y = pLine.GetYValueFromX(m_vStartPosition.X);
				}
				else
				{
					// The extra -1 keeps the start inside the strict x < width + 10 bound checked
					// in OnUpdateRunning, so the run is not marked complete on its first update;
					// the left edge, -10, already passes the non-strict lower check.
					m_vStartPosition.X = m_vScreenSize.X + m_vTargetHalfSize.X - 1.0f;
					m_vStartPosition.Y = pLine.GetYValueFromX(m_vStartPosition.X);
				}
			}
			m_vPosition = m_vStartPosition;
			m_bMoveCompleted = false;
			m_fTimeSinceLastLaunch = 0.0f;
		}
		
		protected override void		OnUpdateRunning()
		{
			// Additions and removals are collected first because changing m_vProjectiles inside
			// its own foreach would throw.
			List<ProjectileBase> vProjectileToAdd = new List<ProjectileBase>();
			List<ProjectileBase> vProjectileToRemove = new List<ProjectileBase>();
			
			foreach(ProjectileBase pProjectile in m_vProjectiles)
			{
				bool bIsProjectileFinished = pProjectile.Update(m_oDeltaTime.GetTimeElapsedInSeconds());
				if(bIsProjectileFinished == true)
				{
					// Every projectile in the list is treated as a mine.
					ProjectileMine pMine = pProjectile as ProjectileMine;
					if(pMine.DidExplode() == true)
					{
						// An exploded mine is replaced by a new mine at its position that inherits
						// the remaining life, so the effect continues there until that life runs
						// out.
						ProjectileMine pNewMine = new ProjectileMine(pMine, this, m_pProjectileDesc);
						pNewMine.SetLifeTime(pMine.GetLife());
						pNewMine.Launch(new Vector2(pMine.GetPosition().X, pMine.GetPosition().Y));
						vProjectileToAdd.Add(pNewMine);
						AbstractBasicSoundEffect pSound = m_pSoundEngine.GetEffectByName("Throw", SoundType.SOUND_TYPE_EFFECT, this);
						if(pSound != null)
						{
							pSound.Start();
							m_vPlayedEffects.Add(pSound);
							m_pSoundEngine.ReleaseASoundEffect(pSound, this);
						}
					}
					
					vProjectileToRemove.Add(pProjectile);
				}
			}
			
			foreach(ProjectileBase pProjectile in vProjectileToRemove)
			{
				pProjectile.Dispose();
				m_vProjectiles.Remove(pProjectile);
			}
			vProjectileToRemove.Clear();
			
			foreach(ProjectileBase pProjectile in vProjectileToAdd)
			{
				m_vProjectiles.Add(pProjectile);
			}
			
			if(m_bMoveCompleted == false)
			{
				// The drop point moves in a straight line from the start by total power time, not
				// by summed deltas.
				m_vPosition = m_vStartPosition + (m_fPowerCurrentTime * m_vVelocity);
				// The run completes once the point is outside the screen grown by the 10-pixel
				// half size on each side.
				m_bMoveCompleted = !((-m_vTargetHalfSize.X <= m_vPosition.X) && (m_vPosition.X < m_vScreenSize.X + m_vTargetHalfSize.X) && (-m_vTargetHalfSize.Y <= m_vPosition.Y) && (m_vPosition.Y < m_vScreenSize.Y + m_vTargetHalfSize.Y));
				
				m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
				if(m_fTimeSinceLastLaunch > ConfPowers.F_HORIZONTAL_MINES_TIME_BETWEEN_SHOTS)
				{
					// Resetting to zero rather than subtracting drops the leftover time, so actual
					// spacing is slightly over one interval per mine.
					m_fTimeSinceLastLaunch = 0.0f;
					ProjectileBase pProjectile = new ProjectileMine(m_pWWIIMap, this, m_pProjectileDesc);
					m_vProjectiles.Add(pProjectile);
					pProjectile.Launch(m_vPosition);
					AbstractBasicSoundEffect pSound = m_pSoundEngine.GetEffectByName("Throw", SoundType.SOUND_TYPE_EFFECT, this);
					if(pSound != null)
					{
						pSound.Start();
						m_vPlayedEffects.Add(pSound);
						m_pSoundEngine.ReleaseASoundEffect(pSound, this);
					}
				}
			}
		}
		
		protected Vector2		m_vScreenSize;
		protected Vector2		m_vStartPosition;
		protected Vector2		m_vPosition;
		protected float			m_fVelocity;
		protected Vector2		m_vVelocity;
		private static ProjectileDesc s_oMineProjectileDesc = new ProjectileDesc();
		protected Vector2		m_vTargetHalfSize;		
		protected WWIIMap		m_pWWIIMap;
		protected bool			m_bMoveCompleted;
		protected float			m_fTimeSinceLastLaunch;
		protected List<ProjectileBase> m_vProjectiles;
		protected ProjectileDesc	m_pProjectileDesc;
	}
}
