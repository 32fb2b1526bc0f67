/*
 * Turns a slide-down gesture into a path that starts where the gesture's line crosses the bunker's
 * height and drops rockets along it. GestureDetected records the start point and a fixed-speed
 * velocity only while idle. OnUpdateWaitingStrike strikes at once, and OnStrike moves the start
 * onto the bunker's Y and arms the launch timer. OnUpdateRunning advances the path point from the
 * base class's m_fPowerCurrentTime, launches a ProjectileRocket at each interval, and updates and
 * disposes rockets that report finished. IsFinished needs both the path to have passed Y = -100
 * and every rocket to be gone.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	public class SlideDown_Frag : AbstractPower
	{
		protected Vector2               m_vScreenSize;
		protected Vector2               m_vStartPosition;
		protected Vector2               m_vPosition;
		protected Vector2               m_vShowScorePosition;

		protected float					m_fVelocity;
		protected Vector2               m_vVelocity;

		protected Vector2               m_vTargetHalfSize;

		protected WWIIMap				m_pWWIIMap;
		protected bool					m_bMoveCompleted;

		protected float					m_fTimeSinceLastLaunch;
		protected List<ProjectileBase>	m_vProjectiles;

		protected ProjectileDesc		m_pProjectileDesc;

		protected int					m_iRoundTripCount;

		/// <summary>
		/// Shared by every instance: each constructor rewrites the same fields with the same
		/// configuration values before m_pProjectileDesc points at it.
		/// </summary>
		private static ProjectileDesc	s_oNapalmProjectileDesc = new ProjectileDesc();

		public SlideDown_Frag(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("SlideDown_Frag", oScreenCharacter, PowerType.E_POWER_GUNMAN_SECOND, oScene, pPowerManager)
		{
			m_vProjectiles = new List<ProjectileBase>();
			m_pWWIIMap = pWWIIMap;

			m_fVelocity = ConfPowers.F_SLIDE_DOWN_FRAG_VELOCITY;

			m_vTargetHalfSize = new Vector2(10.0f, 10.0f);
			m_fTimeSinceLastLaunch = 0.0f;
			m_fTimeBeforeStrike = 0.0f;

			m_bWaitEndRunning = true;
			// for multi hit if applied to enemy group
			m_bHitPropsOnlyIfCharacterHit = true;

			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize ();

			// rockets
			s_oNapalmProjectileDesc.eType				= ProjectileType.E_PROJECTILE_TYPE_ROCKET;
			s_oNapalmProjectileDesc.fVelocity			= ConfPowers.F_SLIDE_DOWN_FRAG_PROJECTILE_VELOCITY;
			s_oNapalmProjectileDesc.fLifetime			= 0.0f;
			s_oNapalmProjectileDesc.fMinScale			= ConfPowers.F_SLIDE_DOWN_FRAG_MIN_SCALE;
			s_oNapalmProjectileDesc.fMaxScale			= ConfPowers.F_SLIDE_DOWN_FRAG_MAX_SCALE;
			s_oNapalmProjectileDesc.fMaxScaleCoeff		= ConfPowers.F_SLIDE_DOWN_FRAG_MAX_SCALE_COEFF;
			s_oNapalmProjectileDesc.sTileNameProjectile = ConfPowers.S_SLIDE_DOWN_FRAG_TILENAME_PROJECTILE;
			s_oNapalmProjectileDesc.sTileNameExplosion	= ConfPowers.S_SLIDE_DOWN_FRAG_TILENAME_EXPLOSION;
			s_oNapalmProjectileDesc.sTileNameBunkerShoot= ConfPowers.S_SLIDE_DOWN_FRAG_TILENAME_BUNKER_SHOOT;
			s_oNapalmProjectileDesc.bShowShadow			= true;
			s_oNapalmProjectileDesc.sTileNameShadow		= ConfPowers.S_SLIDE_DOWN_FRAG_TILENAME_PROJECTILE_SHADOW;
			s_oNapalmProjectileDesc.sExplosionSound		= ConfPowers.S_SLIDE_DOWN_FRAG_EXPLOSION_SOUND;

			m_pProjectileDesc = s_oNapalmProjectileDesc;
		}

		public override void Dispose()
		{
			// Live rockets are disposed here because otherwise only OnUpdateRunning removes them.
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				pProjectile.Dispose();
			}
			m_vProjectiles.Clear();
			m_vProjectiles = null;

			base.Dispose();
		}

		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}

		protected override void OnStrike()
		{
			Line vLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
			Vector3 vBunkerPos3 = m_pWWIIMap.GetBunkerController().GetPosition();
			Vector2 vBunkerPos = new Vector2(vBunkerPos3.X, vBunkerPos3.Y);

			// As used here, GetXValue takes a Y and returns the line's X there. For example, start
			// (100, 300), velocity (50, -100) and bunker Y 100 reach Y 100 after two velocity
			// steps, so the start becomes (200, 100).
			m_vStartPosition = new Vector2(vLine.GetXValue(vBunkerPos.Y), vBunkerPos.Y);

			m_vPosition = m_vStartPosition;
			m_bMoveCompleted = false;
			// Starting the timer at 10 makes the first rocket launch on the first running update,
			// unless F_SLIDE_DOWN_FRAG_TIME_BETWEEN_SHOTS is 10 or more.
			m_fTimeSinceLastLaunch = 10.0f;
		}

		protected override void OnUpdateRunning()
		{
			// Finished rockets are collected first and removed after the loop, because removing
			// from m_vProjectiles inside its own foreach would throw.
			List<ProjectileBase> vProjectilesToDelete = new List<ProjectileBase>();
			foreach (ProjectileBase pProjectile in m_vProjectiles)
			{
				bool bProjectileFinished = pProjectile.Update(m_oDeltaTime.GetTimeElapsedInSeconds());
				if (bProjectileFinished)
					vProjectilesToDelete.Add(pProjectile);
			}

			foreach (ProjectileBase pProjectile in vProjectilesToDelete)
			{
				pProjectile.Dispose();
				m_vProjectiles.Remove(pProjectile);
			}
			vProjectilesToDelete.Clear();

			if (m_bMoveCompleted == false)
			{
				// The position is recomputed from the start each frame rather than accumulated.
				// Once the move completes, the point stops and no more rockets launch, but
				// existing rockets keep updating.
				m_vPosition = m_vStartPosition + m_fPowerCurrentTime * m_vVelocity;
				m_bMoveCompleted = m_vPosition.Y < -100.0f;

				m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();
				if (m_fTimeSinceLastLaunch > ConfPowers.F_SLIDE_DOWN_FRAG_TIME_BETWEEN_SHOTS)
				{
					// The timer resets to zero instead of subtracting the interval, so time past
					// the interval is dropped and launches lag behind an exact cadence.
					m_fTimeSinceLastLaunch = 0.0f;
					ProjectileBase pProjectile = new ProjectileRocket(m_pWWIIMap, this, m_pProjectileDesc);
					pProjectile.Launch(m_vPosition);
					m_vProjectiles.Add(pProjectile);

					AbstractBasicSoundEffect pThrow = m_pSoundEngine.GetEffectByName("Throw", SoundType.SOUND_TYPE_EFFECT, this);
					if (pThrow != null)
					{
						pThrow.Start();
						m_vPlayedEffects.Add(pThrow);

						m_pSoundEngine.ReleaseASoundEffect(pThrow, this);
					}
				}
			}
		}

		/// <summary>
		/// Empty: the only sound is the per-rocket throw played in OnUpdateRunning.
		/// </summary>
		protected override void PlayLaunchAudio()
		{
		}

		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}

		protected override bool IsFinished()
		{
			return m_bMoveCompleted && m_vProjectiles.Count == 0;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				base.SetState(eState);

				SingleSlideDownGesture pSlideDownGesture = pGesture as SingleSlideDownGesture;
				m_vStartPosition = pSlideDownGesture.GetStartingPoint();
				m_vVelocity = pSlideDownGesture.GetGestureVector();
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity *= m_fVelocity;

				// The score point is where the gesture line reaches Y = 480, and speed cancels
				// out. For example, start (100, 200) with direction (0.6, 0.8) gives X = 100 + 0.6
				// * 280 / 0.8 = 310. A gesture with no Y movement divides by zero.
				m_vShowScorePosition = new Vector2(m_vStartPosition.X + m_vVelocity.X * (480.0f - m_vStartPosition.Y) / m_vVelocity.Y, 480.0f);
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vShowScorePosition;
		}

		public override string GetHitAnimationName()
		{
			return "Explosion";
		}

		public override float GetHitAnimationDuration()
		{
			return 0.0f;
		}

		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
				   CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
				   CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION |
				   CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
	}
}
