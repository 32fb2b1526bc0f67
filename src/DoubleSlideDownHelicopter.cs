/*
 * Runs a helicopter power that flies along a fixed quadratic Bezier curve, hovers, and
 * machine-guns on-screen characters one at a time. OnStrike builds the curve and sends the
 * helicopter toward parameter 0.5. Each OnUpdateRunning frame then can pick a random target, find
 * where a sloped line through that target crosses the curve, fly there, and shoot until the target
 * dies. Position is a single parametric value stepped toward a target value, and the tile
 * position, shadow, rotation and area effect are all derived from it. When the base timer expires
 * the helicopter heads for parameter 1.0, and IsFinished reports completion only once it has
 * passed 0.9.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	/// <summary>
	///  Class describing helicopter actions
	/// </summary>
	public class DoubleSlideDownHelicopter : AbstractPower
	{
		/// <summary>
		/// Current phase of the helicopter; OnUpdateRunning branches on it to decide whether to
		/// pick a target, move, or shoot.
		/// </summary>
		protected HelicoAction m_oHelicoAction;
		
		protected Vector2 m_vScreenSize;
		protected Vector2 m_vStartPosition;
		
		protected AbstractImpactTile m_pBunkerShootTile;
		
		protected Vector2 m_vImpactHalfSize;
		/// <summary>
		/// Seconds accumulated toward the next machine-gun impact; the interval is subtracted
		/// rather than reset, so leftover time carries into the next shot.
		/// </summary>
		protected float   m_fTimeSinceLastImpact;
		
		protected Vector2 m_vPosition;
		
		/// <summary>
		/// Character being chased or shot; null while waiting, while leaving, or after a rejected
		/// pick.
		/// </summary>
		protected HittableObject  m_pTarget;
		/// <summary>
		/// Flight path, created in OnStrike and cleared in OnFinish; OnUpdateRunning relies on it
		/// being non-null.
		/// </summary>
		protected QuadraticBezierCurve m_pCurve;
		protected Vector2 m_vHelicopterPosition;
		protected Vector2 m_vShadowPosition;
		
		protected Vector2 m_vHelicopterSize;
		protected Vector2 m_vHelicopterShadowSize;
		
		protected BaseTile m_pHelicopter;
		protected BaseTile m_pHelicopterShadow;
		
		/// <summary>
		/// Where the helicopter is on the curve, from 0 at the first end point to 1 at the last.
		/// </summary>
		protected float m_fCurrentParametricValue;
		/// <summary>
		/// Parameter the helicopter is moving toward: 0.5 for the waiting zone, a computed
		/// intersection for a target, or 1.0 when leaving.
		/// </summary>
		protected float m_fTargetParametricValue;
		
		/// <summary>
		/// Curve point at the target parameter; its distance from the helicopter drives both
		/// slowdown and rotation easing.
		/// </summary>
		protected Vector2 m_vTargetPosition;
		
		protected bool    m_bIsFreezed;
		
		protected WWIIMap m_pWWIIMap;
		
		/// <summary>
		/// Previous angle minus new angle at the last change, so a negative value means the angle
		/// was still growing.
		/// </summary>
		protected float m_fLastMoveAngleDiff;
		
		/// <summary>
		/// Angle captured when the helicopter comes within 100 pixels of its destination; the final
		/// approach scales it down linearly to zero.
		/// </summary>
		protected float m_fLastMaxMoveAngle;
		/// <summary>
		/// Tilt applied to the tile; its sign is chosen by travel direction at the end of
		/// OnUpdateRunning.
		/// </summary>
		protected float m_fCurrentMoveAngle;
		
		protected float m_fSpeedRatio;			// To slow down for last 100 pixels distance to destination
		
		/// <summary>
		/// Looping machine-gun sound, started on reaching a target and stopped when the target dies
		/// or time runs out.
		/// </summary>
		protected AbstractBasicSoundEffect m_pSoundMachineGun;
		
		public DoubleSlideDownHelicopter(List<List<HittableObject>> oScreenCharacter, 
			Scene oScene,
			WWIIMap pWWIIMap,
			PowerManager pPowerManager
		 	) : base("DoubleSlideDown_Helicopter", oScreenCharacter, PowerType.E_POWER_LOGISTICIAN_SECOND, oScene, pPowerManager)
		{
			m_pBunkerShootTile = null;
			
			m_pWWIIMap = pWWIIMap;
			
			m_bIsFreezed = false;
			
			// Override base values
			m_fTimeBeforeStrike = 0.0F;
			// Keeps the power in its running state until the overridden IsFinished agrees, which
			// lets the helicopter fly off screen first.
			m_bWaitEndRunning = true;
			
			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();
			
			// Both tiles are created once here and reused for every launch; Dispose releases them.
			m_pHelicopter = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_Helicopter", true);
			m_pHelicopterShadow = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_HelicopterShadow", true);
			
			// Set Initial Shadow animation
			(m_pHelicopterShadow as BaseAnimatedTile).PlayAnimation("Shadow", null);
			
			// Store sizes
			m_vHelicopterSize = m_pHelicopter.GetSize();
			m_vHelicopterShadowSize = m_pHelicopterShadow.GetSize();
			
			m_fCurrentParametricValue = 0.0F;
			
			m_pCurve = null;
			m_pTarget = null;
		}

		/// <summary>
		///  Free memory.
		/// </summary>
		public override void Dispose()
		{
			m_pHelicopter.Dispose();
			m_pHelicopter = null;
			
			m_pHelicopterShadow.Dispose();
			m_pHelicopterShadow = null;
			
			base.Dispose();
		}
		
		/// <summary>
		///  Whether power is finished or not.
		/// </summary>
		protected override bool IsFinished()
		{
			// Base completion alone is not enough: the helicopter must also have flown past
			// parameter 0.9 on its way to 1.0, so it leaves before the power ends.
			return base.IsFinished() && m_fCurrentParametricValue > 0.9F;
		}
		
		/// <summary>
		///  Intercept a gesture on screen device.
		/// </summary>
		public override void GestureDetected(PowerState eState,
			AbstractGesture pGesture)
		{
			// Gestures are ignored unless idle, so repeated input cannot restart a running
			// helicopter.
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
			}
		}
		
		/// <summary>
		///  Get the position of impact.
		/// </summary>
		public override Vector2 GetImpactPosition()
		{
			return new Vector2(320.0F, 480.0F);
		}
		
		/// <summary>
		///  Play the effect sound associated to this power
		/// </summary>
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pLaunchEffect = m_pSoundEngine.GetEffectByName("Helicopter", SoundType.SOUND_TYPE_EFFECT, this);
			if (pLaunchEffect != null)
			{
				// The rotor sound loops for the whole run; adding it to m_vPlayedEffects leaves it
				// tracked by the base class after it is released back to the engine.
				pLaunchEffect.SetLooping(true);
				pLaunchEffect.Start();
				m_vPlayedEffects.Add(pLaunchEffect);
				m_pSoundEngine.ReleaseASoundEffect(pLaunchEffect, this);
			}
		}
		
		/// <summary>
		///  Called once upon entering RUNNING_EFFECT state.
		/// </summary>
		protected override void OnLaunch()
		{
			// Parks both tiles and the area effect at (800,800) until OnStrike places the
			// helicopter on its curve.
			m_pHelicopter.SetPosition(new Vector3(800,800,0));
			m_pHelicopterShadow.SetPosition(new Vector3(800,800,0));
			m_fCurrentParametricValue = 0.0F;
			m_pPowerAreaEffect.SetCenterPosition(new Vector2(800,800));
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
			// Starts one impact tile and keeps half its size, which sets how far above the bunker
			// the start position may sit.
			AbstractImpactTile pTile = m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_DOUBLESLIDE_HELICOPTER_TILENAME_IMPACT, m_vStartPosition, false);
			m_vImpactHalfSize = pTile.GetSize() * 0.5F;
			
			Vector3 vBunkerPosition = m_pWWIIMap.GetBunkerController().GetPosition();
			
			// Ugly fix : slightly modify start position to avoid overlapping bunker
			Vector2 vBunkerShootPosition = new Vector2(vBunkerPosition.X, vBunkerPosition.Y - m_vImpactHalfSize.Y);
			// Clamps Y so the start sits at least half an impact height above the bunker, e.g.
			// bunker Y 600 with a 40-pixel-high impact gives at most 580.
			if (m_vStartPosition.Y > vBunkerShootPosition.Y) m_vStartPosition.Y = vBunkerShootPosition.Y;
			
			m_vPosition = m_vStartPosition;
			
			pTile.SetPosition(m_vPosition);
			
			m_fTimeSinceLastImpact = 0.0F;
			
			// Start quadratic curve
			Vector2 vPos1 = new Vector2(820.0F, 940.0F);
			// The middle point lies between the two end points in X and 150 pixels above them in
			// Y, so the path is a shallow arc travelled from right (parameter 0) to left
			// (parameter 1).
			Vector2 vPos2 = new Vector2(320.0F, 790.0F);
			Vector2 vPos3 = new Vector2(-300.0F, 940.0F);
			
			m_pCurve = new QuadraticBezierCurve(new Vector3(vPos1,0),
												new Vector3(vPos2,0),
												new Vector3(vPos3,0));
			
			// Called before any point is sampled, so every position read afterwards uses the curve
			// as this call leaves it.
			m_pCurve.ChangeControlPointWithMidPointContraint(new Vector3(vPos2,0));
			
			m_vHelicopterPosition = new Vector2(m_pCurve.GetPointAtParametricValue(0.0F).X,
												m_pCurve.GetPointAtParametricValue(0.0F).Y);
			
			(m_pHelicopter as BaseAnimatedTile).PlayAnimation("Flying", null);
			
			m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToWaitingZone;
			// First destination is the curve midpoint, the waiting zone where target selection
			// begins.
			m_fTargetParametricValue = 0.50F;
			
			m_vTargetPosition = new Vector2(m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).X,
											m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).Y);
			
			m_pTarget = null;
			
			m_fCurrentMoveAngle = 0.0F;
			m_fLastMoveAngleDiff = 0.0F;
			m_fLastMaxMoveAngle = 0.0F;
			
			m_fSpeedRatio = 1.0F;
			
			// Tiles are placed at (900,900) for now; the first running frame moves them onto the
			// curve.
			m_pHelicopter.SetPosition(new Vector3(900,900,0));
			m_pHelicopterShadow.SetPosition(new Vector3(900,900,0));
		}

		/// <summary>
		///  Called while RUNNING_EFFECT, test expiration, update projectiles.
		/// </summary>
		protected override void OnUpdateRunning()
		{
			Vector3 vUnused = new Vector3();
			
			// The three lists are soldiers, brigadiers and medics, counted every frame because
			// characters can appear or die.
			int nSoldierCount = m_oScreenCharacter[0].Count;
			int nBrigadierCount = m_oScreenCharacter[1].Count;
			int nMedicCount = m_oScreenCharacter[2].Count;
			
			int nCharacterCount = nSoldierCount + nBrigadierCount + nMedicCount;
			
			// End of power
			if (base.IsFinished()) {
				m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoLeaving;
				(m_pHelicopter as BaseAnimatedTile).PlayAnimation("Flying", null);
				m_fTargetParametricValue = 1.0F;
				m_fSpeedRatio = 1.0F;
				m_pTarget = null;
				
				if (m_pSoundMachineGun != null)
				{
					m_pSoundMachineGun.Stop(false);
				}
			}
			
			// A dead target sends the helicopter back toward the 0.5 waiting zone, and because the
			// action becomes waiting, a new target can be chosen in this same frame.
			if ((m_pTarget != null) && (m_pTarget.IsDead()))
			{
				(m_pHelicopter as BaseAnimatedTile).PlayAnimation("Flying", null);
				m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoWaiting;
				m_fSpeedRatio = 1.0F;
				m_fTargetParametricValue = 0.5F;
				m_vTargetPosition = new Vector2(m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).X,
											m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).Y);
				m_pTarget = null;
				
				if (m_pSoundMachineGun != null)
				{
					m_pSoundMachineGun.Stop(false);
				}
			}
			
			// Choose target
			if ((m_pTarget == null) &&
				((m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoWaiting) || (m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToWaitingZone)) &&
				(nCharacterCount > 0)
				)
			{
				Random pRandomGenerator = new Random();
				// One index spans the three lists as if concatenated, e.g. with 3 soldiers, 2
				// brigadiers and 4 medics, index 4 becomes brigadier 1 and index 7 becomes medic
				// 2.
				int nRandomIndex = pRandomGenerator.Next()%nCharacterCount;
				
				if (nRandomIndex < nSoldierCount)
				{
					m_pTarget = m_oScreenCharacter[0][nRandomIndex];
				}
				else if (nRandomIndex < nSoldierCount + nBrigadierCount)
				{
					nRandomIndex -= nSoldierCount;
					m_pTarget = m_oScreenCharacter[1][nRandomIndex];
				}
				else
				{
					nRandomIndex -= nSoldierCount + nBrigadierCount;
					m_pTarget = m_oScreenCharacter[2][nRandomIndex];
				}
				
				Vector2 vPos = m_pTarget.GetPosition();
				
				// Security to prevent goes off screen
				if ((vPos.X < 50.0F) || (vPos.X > 600.0F) || (vPos.Y < 50.0F) || (m_pTarget.IsDead()))
				{
					m_pTarget = null;
				}
				else
				{
					// Go towards target
					Line pLine = new Line(3.90625F, m_pTarget.GetPosition());
					
					Vector2 vIntersection1 = new Vector2(pLine.GetXValue(0.0F) - 80.0F,0.0F);
					Vector2 vIntersection2 = new Vector2(pLine.GetXValue(960.0F) - 80.0F,960.0F);
					
					Segment pSegment = new Segment(new Vector3(vIntersection1,0),
											   new Vector3(vIntersection2,0));
					
					IntersectionSegmentQuadraticBezier pIntersector = new IntersectionSegmentQuadraticBezier(pSegment, m_pCurve, 0.0001F);
					
					bool bIntersectionExist = pIntersector.ComputeIntersection();
					
					if (bIntersectionExist)
					{
						// The first intersection's parameter becomes the destination, so the
						// helicopter hovers where the shifted line through the target meets its
						// path.
						m_fTargetParametricValue = pIntersector.GetParametricValueOfIntersection1OnQuadraticBezier();
						m_vTargetPosition = new Vector2(m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).X,
											m_pCurve.GetPointAtParametricValue(m_fTargetParametricValue).Y);
						
						Vector2 vCurrentPosition = new Vector2(m_pCurve.GetPointAtParametricValue(m_fCurrentParametricValue).X,
											m_pCurve.GetPointAtParametricValue(m_fCurrentParametricValue).Y);
						
						m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToTarget;
						(m_pHelicopter as BaseAnimatedTile).PlayAnimation("Flying", null);
						
						// If near destination, delay movement
						float fLength = (m_vTargetPosition - vCurrentPosition).Length();
						// A destination closer than 100 pixels slows movement in proportion, e.g.
						// 50 pixels gives a speed ratio of 0.3 * 50 / 100 = 0.15.
						if (fLength < 100)
							m_fSpeedRatio = 0.3F * fLength/100;
					}
					else
					{
						// No intersection means the target is dropped and selection retries next
						// frame.
						m_pTarget = null;
					}
				}
			}
			
			// Update position
			if ((m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToWaitingZone) ||
				 (m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToTarget) ||
				 (m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoLeaving)
				)
			{
				// The two tests step the parameter toward its target by velocity times speed
				// ratio; arrival is judged separately below because the value rarely lands
				// exactly.
				if (m_fCurrentParametricValue > m_fTargetParametricValue)
					m_fCurrentParametricValue -= ConfPowers.F_DOUBLESLIDE_HELICOPTER_VELOCITY * m_fSpeedRatio;
				
				if (m_fCurrentParametricValue < m_fTargetParametricValue)
					m_fCurrentParametricValue += ConfPowers.F_DOUBLESLIDE_HELICOPTER_VELOCITY * m_fSpeedRatio;
	
				Vector3 vPos = new Vector3();
				
				m_pCurve.GetPointAndTangentAtParametricValue(ref vPos,ref vUnused, m_fCurrentParametricValue);
				
				m_pHelicopter.SetPosition(vPos);
				// The shadow follows the helicopter's X but stays on a fixed ground line at Y 800.
				m_pHelicopterShadow.SetPosition(new Vector3(vPos.X,800,0));
				
				// Compute distance with target to smooth rotation
				float fLength = (m_vTargetPosition - new Vector2(vPos.X,vPos.Y)).Length();
				
				float fLastMoveAngle = m_fCurrentMoveAngle;
				bool bModified = false;
				
				// Within 100 pixels the tilt eases linearly to zero from the angle held on entry,
				// e.g. 50 pixels away with a held angle of 0.02 gives 0.01.
				if (fLength < 100)
				{
					// A negative last difference means the angle was still increasing, so the
					// current value is taken as the new peak to ease down from.
					if (m_fLastMoveAngleDiff < 0)
						m_fLastMaxMoveAngle = m_fCurrentMoveAngle;
					bModified = true;
					m_fCurrentMoveAngle = m_fLastMaxMoveAngle * fLength/100;	
				}
				else if (m_fCurrentMoveAngle < ConfPowers.F_DOUBLESLIDE_HELICOPTER_VELOCITY)
				{
						bModified = true;
						m_fCurrentMoveAngle += ConfPowers.F_DOUBLESLIDE_HELICOPTER_VELOCITY / 100.0F;
				}
				
				if (bModified)
					m_fLastMoveAngleDiff = fLastMoveAngle - m_fCurrentMoveAngle;
					
				// Arrival is accepted within one unscaled velocity step of the target parameter.
				if (Math.Abs(m_fCurrentParametricValue - m_fTargetParametricValue) < ConfPowers.F_DOUBLESLIDE_HELICOPTER_VELOCITY)
				{
					if (m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToWaitingZone)
						m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoWaiting;
					
					if (m_oHelicoAction == DoubleSlideDownHelicopter.HelicoAction.eHelicoMovingToTarget)
					{
						(m_pHelicopter as BaseAnimatedTile).PlayAnimation("Shooting", null);
						// Reaching a target switches to shooting; the helicopter stays there until
						// the target dies or time expires.
						m_oHelicoAction = DoubleSlideDownHelicopter.HelicoAction.eHelicoShooting;
						
						// Do not use GetEffectByName with a boolean : blocks sound for other calls
						m_pSoundMachineGun = m_pSoundEngine.GetEffectByName("Machinegun_Shot", SoundType.SOUND_TYPE_EFFECT, this);
						if (m_pSoundMachineGun != null)
						{
							m_pSoundMachineGun.SetLooping(true);
							m_pSoundMachineGun.Start();
							m_vPlayedEffects.Add(m_pSoundMachineGun);
							m_pSoundEngine.ReleaseASoundEffect(m_pSoundMachineGun, this);
						}
					}
				}
			}
			
			// Shoot
			m_fTimeSinceLastImpact += m_oDeltaTime.GetTimeElapsedInSeconds();

			m_pPowerAreaEffect.SetCenterPosition(m_vPosition);
			if ((m_oHelicoAction == HelicoAction.eHelicoShooting) && (m_fTimeSinceLastImpact > ConfPowers.F_DOUBLESLIDE_HELICOPTER_TIME_BETWEEN_SHOTS))
			{
				m_fTimeSinceLastImpact -= ConfPowers.F_DOUBLESLIDE_HELICOPTER_TIME_BETWEEN_SHOTS;
				m_pPowerAreaEffect.SetCenterPosition(m_pTarget.GetPosition());
				
				Random pRandomGenerator = new Random();
				
				// Each offset is an integer from 0 to 19 pixels, since Next(0,1000)/1000 is below
				// 1 and the cast truncates after scaling by 20.
				float fRand = pRandomGenerator.Next(0,1000)/1000.0f;
				
				int nXOffset = (int)(fRand*20);
				
				fRand = pRandomGenerator.Next(0,1000)/1000.0f;
				
				int nYOffset = (int)(fRand*20);
				
				m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_DOUBLESLIDE_HELICOPTER_TILENAME_IMPACT, m_pTarget.GetPosition() + new Vector2(nXOffset,nYOffset), false);
			}
			else
			{
				// Between shots the area effect is parked at (800,800), the same spot OnLaunch
				// uses.
				m_pPowerAreaEffect.SetCenterPosition(new Vector2(800,800));
			}
			
			// Rotation
			if (m_fCurrentParametricValue > m_fTargetParametricValue)
			{
				m_pHelicopter.SetZAxisRotation(-m_fCurrentMoveAngle);
			}
			else
			{
				m_pHelicopter.SetZAxisRotation(m_fCurrentMoveAngle);
			}
		}
		
		
		/// <summary>
		///  Enum describing helicopter actions
		/// </summary>	
		protected enum HelicoAction
		{
			eHelicoMovingToWaitingZone = 0,		// Move to pre-determined point
			eHelicoWaiting,						// Wait until a target is detected
			eHelicoMovingToTarget,				// Move to target start position
			eHelicoShooting,					// Shoot until target is dead
			eHelicoLeaving						// Time elapsed
		};
		
		/// <summary>
		///  Called once before leaving RUNNING_<strike myName=""></strike> EFFECT state.
		/// </summary>
		protected override void OnFinish()
		{
			// Stops the bunker impact tile if one is held, and drops the curve so the next
			// OnStrike builds a fresh one.
			if (m_pBunkerShootTile != null)
			{
				m_pBunkerShootTile.StopImpact();
				m_pBunkerShootTile = null;
			}
			
			m_pCurve = null;
		}
		
		/// <summary>
		///  Display power (Gfx).
		/// </summary>
		public override void Display()
		{
			// The helicopter is drawn only in the running state; its shadow is drawn separately in
			// DisplayGround so it sits under other layers.
			if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pHelicopter.Update();
				m_pHelicopter.Display();
			}
			
			base.Display();
		}
		
		/// <summary>
		///  Display background effects (Gfx).
		/// </summary>
		public override void DisplayBack()
		{
			base.DisplayBack();
		}
		
		/// <summary>
		///  Display ground effects (Gfx).
		/// </summary>
		public override void DisplayGround()
		{
			// Updating and drawing the shadow here places it on the ground layer, under the
			// helicopter drawn in Display.
			if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pHelicopterShadow.Update();
				m_pHelicopterShadow.Display();
			}
			
			base.DisplayGround();
		}
		
		/// <summary>
		///  Display debug information (Gfx).
		/// </summary>
		public override void DisplayDebug()
		{
		}
	}
}
