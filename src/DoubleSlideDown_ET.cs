/*
 * Runs a power in which a flying ET sprite moves around the screen and lasers characters, stepping
 * through the ETAction phases once per update in OnUpdateRunning. The ET starts at (-200,800) and
 * picks a random character from the first screen list. The pick must be alive and inside X 50..600
 * with Y at least 50; otherwise another is tried on the next update. The ET flies to the target,
 * fades a laser in and centres the area effect on it. Each CreateBehavior call counts a kill and
 * stamps the hit time, and these values decide when shooting stops and when the ET leaves to the
 * right. The power finishes only once the ET is past X 1000.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
namespace HillsOfGloryPSM
{
	public class DoubleSlideDown_ET : AbstractPower
	{
		protected Vector2 m_vScreenSize;
		protected Vector2 m_vStartPosition;
		protected Vector2 m_vImpactHalfSize;

		/// <summary>
		/// Despite the name, this holds the m_fPowerCurrentTime value of the latest hit, set in
		/// CreateBehavior. The shooting and stopping tests subtract it from the current time.
		/// </summary>
		protected float m_fTimeSinceLastHit;
		/// <summary>
		/// Time the laser began fading in; the fade-in alpha is the number of seconds since then.
		/// </summary>
		protected float m_fStartAppearsTime;
		/// <summary>
		/// Time the laser began fading out, read by the MakeLaserDisappears phases.
		/// </summary>
		protected float m_fStartDisappearsTime;
		/// <summary>
		/// Time the Shooting phase began; Shooting may end 0.5 s after it once the base run has
		/// finished.
		/// </summary>
		protected float m_fStartKilling;
		
		protected HittableObject m_pTarget;
		
		protected Vector2 m_vDirection;
		protected Vector3 m_vPosition;
		protected Vector2 m_vETShadowPosition;
		protected Vector2 m_vETSize;
		protected Vector2 m_vETShadowSize;
		protected BaseTile m_pETTile;
		protected BaseTile m_pETTileLaser;
		protected BaseTile m_pETTileShadow;

		protected bool m_bIsFreezed;

		protected WWIIMap m_pWWIIMap;
		
		protected int m_iKilledSoldiers;
		/// <summary>
		/// Kill cap taken from the level's damage value in SetCurrentLevel; the ET leaves once
		/// m_iKilledSoldiers exceeds it.
		/// </summary>
		protected int m_iMaxSoldierKilled;
		
		// Actions m_oETAction phases
		protected enum ETAction
		{
			eETWaiting,
			eETMovingToTarget,
			eETStartShooting,
			eETShooting,
			eETStopShooting,
			eETMakeLaserDisappears,
			eETPrepareLeaving,
			eETMakeLaserDisappearsLeaving,
			eETLeaving,
		};
		/// <summary>
		/// Current phase. Each block of OnUpdateRunning tests it, and DisplayLaser reads it to
		/// decide whether the laser is drawn.
		/// </summary>
		protected ETAction m_oETAction;
		
		/// <summary>
		/// Draws the laser through DisplayLaser in the transparent pool; it is registered in
		/// OnLaunch and unregistered in OnFinish.
		/// </summary>
		private CallBackRenderable	m_oLaserRenderer;
		
		public DoubleSlideDown_ET(List<List<HittableObject > > oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("DoubleSlide_ET", oScreenCharacter, PowerType.E_POWER_LOGISTICIAN_SECOND, oScene, pPowerManager)
		{
			m_oLaserRenderer = new CallBackRenderable(0.0f, DisplayLaser);
			m_pWWIIMap = pWWIIMap;
			m_bIsFreezed = false;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			
			m_vScreenSize =AppMain.application.Graphic.QueryDeviceSize();
			
			m_pETTile = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_ET", true);
			m_pETTileShadow = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_ET_Shadow", false);
			m_pETTileLaser = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_ET_Laser", false);
			
			m_pETTileShadow.SetColor(new Vector4(1.0f,1.0f,1.0f,0.5f));
			
			m_pTarget = null;
		}
		
		public override void Dispose()
		{
			m_pETTile.Dispose();
			m_pETTile = null;
			
			m_pETTileShadow.Dispose();
			m_pETTileShadow = null;

			m_pETTileLaser.Dispose();
			m_pETTileLaser = null;
		}
		
		public override Vector2 GetImpactPosition ()
		{
			return new Vector2(320.0f,480.0f);
		}
		
		public override void SetCurrentLevel (int iLevel)
		{
			base.SetCurrentLevel (iLevel);
			// The level's damage value is reused as the kill cap, and the damage itself is then
			// replaced by 100000.
			m_iMaxSoldierKilled = (int) m_pDamage.GetBaseValue();
			m_pDamage.SetBaseValue(100000.0f);
		}

		public override void GestureDetected (PowerState eState, AbstractGesture pGesture)
		{
			// Only an idle power takes the new state, so gestures made during a run are ignored.
			if(GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				base.SetState (eState);
			}
		}
		
		protected override bool IsFinished ()
		{
			// Also requires the ET to be past X 1000, so the power keeps running while the ET
			// flies off, even after the base run has ended.
			return base.IsFinished () && m_vPosition.X > 1000;
		}
		
		
		protected override void OnLaunch ()
		{
			m_pTarget = null;
			// The ET starts off-screen at (-200,800) with Z 0; Z becomes -Y once the ET moves.
			m_vPosition = new Vector3(-200,800.0f,0.0f);
			m_pETTile.SetPosition(m_vPosition);
			m_pETTileShadow.SetPosition(m_vPosition);
			
			m_pScene.GetRenderer().RegisterDisplayable(m_oLaserRenderer,eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_iKilledSoldiers = 0;
			m_oETAction = ETAction.eETWaiting;
			
			// Parks the area effect at (2000,2000), far from the region targets are picked in,
			// until the laser is raised on a target.
			m_pPowerAreaEffect.SetCenterPosition(new Vector2(2000,2000));
		}
		
		protected override void OnUpdateWaitingStrike ()
		{
			// Strikes on the first waiting update, so running begins with no delay.
			Strike();
		}
		
		protected override void OnStrike (){
			base.OnStrike ();
		}
		
		protected override void OnUpdateRunning ()
		{
			base.OnUpdateRunning ();

			// Leaving starts only from Waiting, so the ET never leaves mid-shot. The kill test is
			// strict, so a cap of 5 triggers on the sixth kill.
			if (( base.IsFinished() || m_iKilledSoldiers > m_iMaxSoldierKilled)&& m_oETAction == ETAction.eETWaiting ){
				m_vDirection = new Vector2(1.0f,0.0f) * ConfPowers.F_DOUBLESLIDE_ET_SPEED;
				m_oETAction = ETAction.eETLeaving;
				m_fStartDisappearsTime = m_fPowerCurrentTime;
				m_pTarget = null;
			}
			
			// Shooting stops in two cases: the base run has finished and more than 0.5 s have
			// passed since Shooting began, or more than 1 s has passed since the last hit.
			if( m_oETAction == ETAction.eETShooting && ( (m_fPowerCurrentTime - m_fStartKilling) > 0.5 && base.IsFinished() || ( (m_fPowerCurrentTime - m_fTimeSinceLastHit > 1.0) ) ) )
			{
				m_oETAction = ETAction.eETStopShooting;
			}

			// A target is picked only while waiting. A rejected pick leaves m_pTarget null, so a
			// new random character is tried on the next update.
			if(m_pTarget == null && m_oETAction == ETAction.eETWaiting )
			{
				int count = m_oScreenCharacter[0].Count;
				if (count > 0)
				{
					Random oRndGen = new Random();
					// Next() is never negative, so the modulo gives an index from 0 to count-1;
					// with count 3, a draw of 7 picks index 1.
					int indTarget = oRndGen.Next() % count;
					m_pTarget = m_oScreenCharacter[0][indTarget];
					SLogger.Log(LogCategory.E_GAMEPLAY,"Target Position : "+m_pTarget.GetPosition());
					Vector2 target = m_pTarget.GetPosition();
					if(target.X >= 50 && target.X <= 600 && target.Y >= 50 && !m_pTarget.IsDead())
					{
						m_oETAction = ETAction.eETMovingToTarget;
					}
					else
					{
						m_pTarget = null;
					}
					SLogger.Log(LogCategory.E_GAMEPLAY,"State : "+ m_oETAction);
				}
			}
						
			if(m_oETAction == ETAction.eETMovingToTarget || m_oETAction == ETAction.eETLeaving )
			{
				Vector2 vTargetPosition;
				if( m_oETAction == ETAction.eETMovingToTarget)
					vTargetPosition = m_pTarget.GetPosition();
				else
					vTargetPosition = new Vector2(m_vPosition.X,m_vPosition.Y) + new Vector2(100,0);
				
				
				// Steps toward the aim point at a fixed speed scaled by frame time. While leaving,
				// the aim point is 100 units to the right, so each step is straight along +X.
				m_vDirection = vTargetPosition - new Vector2(m_vPosition.X,m_vPosition.Y);
				m_vDirection = m_vDirection.Normalize();
				m_vDirection *= ConfPowers.F_DOUBLESLIDE_ET_SPEED;
				m_vPosition = new Vector3(new Vector2(m_vPosition.X,m_vPosition.Y),0.0f) + new Vector3(m_vDirection,0.0f) * m_oDeltaTime.GetTimeElapsedInSeconds();
				// Z is set to -Y and serves as the depth; it is later also used as the laser's
				// sort value.
				m_vPosition.Z = -m_vPosition.Y;
				m_pETTile.SetPosition(m_vPosition);
				m_pETTileShadow.SetPosition(m_vPosition);

				
				float fDistance = ((vTargetPosition-new Vector2(m_vPosition.X,m_vPosition.Y))).Length();
				// Reaching the target within the epsilon starts the laser. While leaving, this
				// test changes nothing.
				if( fDistance < ConfPowers.F_DOUBLESLIDE_ET_EPSILON )
				{
					if( m_oETAction == ETAction.eETMovingToTarget )
					{
						m_fStartAppearsTime = m_fPowerCurrentTime;
						m_oETAction = ETAction.eETStartShooting;
						m_pETTileLaser.SetPosition(m_vPosition);
						m_oLaserRenderer.SetSortValue(m_vPosition.Z);
					
						// The area effect moves onto the target as soon as the laser starts fading
						// in, before Shooting begins.
						m_pPowerAreaEffect.SetCenterPosition(m_pTarget.GetPosition());
						
						AbstractBasicSoundEffect pLaser = m_pSoundEngine.GetEffectByName("ET_Ray",SoundType.SOUND_TYPE_EFFECT, this);
						if(pLaser != null)
						{
							pLaser.Start();
							m_vPlayedEffects.Add(pLaser);
							m_pSoundEngine.ReleaseASoundEffect(pLaser, this);
						}
					}
				}
			}
			
			if ( m_oETAction == ETAction.eETStartShooting )
			{
				// Laser alpha rises linearly over one second, so at 0.4 s it is 0.4. After that it
				// is set to 1 and Shooting begins.
				if( m_fPowerCurrentTime - m_fStartAppearsTime < 1 )
				{
					m_pETTileLaser.SetColor(new Vector4(1.0f,1.0f,1.0f, m_fPowerCurrentTime - m_fStartAppearsTime ));
				}
				else
				{
					m_pETTileLaser.SetColor(new Vector4(1,1,1,1.0f));
					m_fStartKilling = m_fPowerCurrentTime;
					m_oETAction = ETAction.eETShooting;
					// Clearing the target lets a new one be picked once the cycle returns to
					// Waiting.
					m_pTarget = null;
				}
			}
			
			if( m_oETAction == ETAction.eETMakeLaserDisappears || m_oETAction == ETAction.eETMakeLaserDisappearsLeaving)
			{
				// Fades the laser out over one second, for example alpha 0.6 at 0.4 s. It then
				// hides the laser and returns to Waiting or Leaving, depending on which fade phase
				// is running.
				if( m_fPowerCurrentTime - m_fStartDisappearsTime < 1 )
				{
					m_pETTileLaser.SetColor(new Vector4(1.0f,1.0f,1.0f, 1.0f - (m_fPowerCurrentTime - m_fStartDisappearsTime) ));
				}
				else
				{
					
					m_pETTileLaser.SetColor(new Vector4(1,1,1,0.0f));
					if( m_oETAction == ETAction.eETMakeLaserDisappears )
						m_oETAction = ETAction.eETWaiting;
					else if( m_oETAction == ETAction.eETMakeLaserDisappearsLeaving )
						m_oETAction = ETAction.eETLeaving;
				}
			}
			
			// After F_DOUBLESLIDE_ET_BEHAVIOR_TIME with no new hit, the area effect is parked
			// again and the laser fade-out starts.
			if( m_oETAction == ETAction.eETStopShooting && (m_fPowerCurrentTime - m_fTimeSinceLastHit > ConfPowers.F_DOUBLESLIDE_ET_BEHAVIOR_TIME) )
			{
				m_pPowerAreaEffect.SetCenterPosition(new Vector2(2000,2000));
				m_oETAction = ETAction.eETMakeLaserDisappears;
				m_fStartDisappearsTime = m_fPowerCurrentTime;
			}

			if( m_oETAction == ETAction.eETPrepareLeaving  && (m_fPowerCurrentTime - m_fTimeSinceLastHit > ConfPowers.F_DOUBLESLIDE_ET_BEHAVIOR_TIME) )
			{
				m_pPowerAreaEffect.SetCenterPosition(new Vector2(2000,2000));
				m_oETAction = ETAction.eETMakeLaserDisappearsLeaving;
				m_fStartDisappearsTime = m_fPowerCurrentTime;
			}
			
		}
		
		public override string GetHitAnimationName ()
		{
			return "ET";
		}
		
		public override float GetHitAnimationDuration ()
		{
			return 0.0f;
		}
		
		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE 
			| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
			| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
		}
		
		public override AbstractBehavior CreateBehavior (CharacterController pCharacter)
		{
			// Each call stamps the hit time and counts a kill; both values feed the stop and leave
			// tests in OnUpdateRunning.
			m_fTimeSinceLastHit = m_fPowerCurrentTime;
			m_iKilledSoldiers++;
			
			// The dying behavior gets a point offset by +330 in Y from the ET's current position.
			return new ETDyingBehavior(pCharacter,this,new Vector2(m_vPosition.X,m_vPosition.Y)+new Vector2(0.0f,330.0f));
		}

		protected override bool CanHit(HittableObject oObject)
		{
			// Only objects of type E_HITTABLE_FIRST can be hit.
			if( oObject.GetHittableType() == EHittable.E_HITTABLE_FIRST )
				return true;
			
			return false;
		}
		
		protected override void OnFinish ()
		{
			m_pScene.GetRenderer().UnregisterDisplayable(m_oLaserRenderer,eRenderingPoolOperationType.ePoolOperationsTransparent);
		}
		
		protected override void PlayLaunchAudio ()
		{
			AbstractBasicSoundEffect effect;

			effect = m_pSoundEngine.GetEffectByName("ET",SoundType.SOUND_TYPE_EFFECT, this);
			if(effect != null)
			{
				// The launch sound loops and is kept in m_vPlayedEffects.
				effect.SetLooping(true);
				effect.Start();
				m_vPlayedEffects.Add(effect);
				m_pSoundEngine.ReleaseASoundEffect(effect, this);
			}
		}
		
		public override void Display ()
		{
			// The ET body is drawn only while the power is not idle; DisplayGround applies the
			// same rule to the shadow.
			if (GetState() != PowerState.E_POWER_STATE_IDLE)
			{
				m_pETTile.Update();
				m_pETTile.Display();
			}
			
			base.Display ();
		}
		
		protected void DisplayLaser()
		{
			// Called through m_oLaserRenderer. The laser is visible from fade-in through fade-out
			// and hidden while waiting, moving or leaving.
			if(m_oETAction == ETAction.eETStartShooting || m_oETAction ==  ETAction.eETShooting || m_oETAction ==  ETAction.eETStopShooting || m_oETAction == ETAction.eETMakeLaserDisappears || m_oETAction == ETAction.eETMakeLaserDisappearsLeaving )
			{
				m_pETTileLaser.Update();
				m_pETTileLaser.Display();
			}
			
		}
		
		public override void DisplayBack ()
		{
			base.DisplayBack ();
		}
		
		public override void DisplayGround ()
		{
			if (GetState() != PowerState.E_POWER_STATE_IDLE)
			{
				m_pETTileShadow.Update();
				m_pETTileShadow.Display();
			}
			
			base.DisplayGround ();
		}
		
		public override void DisplayDebug ()
		{
			
			base.DisplayDebug ();
		}
	}
}
