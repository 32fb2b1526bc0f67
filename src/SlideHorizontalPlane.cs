/*
 * Runs an air-strike power in which a plane sprite makes one or more passes across the screen
 * along the player's swipe direction while ground impacts are spawned along a straight line below
 * it. A horizontal swipe sets the heading and the entry edge. OnStrike picks the number of extra
 * passes from the level and calls StartPower, which builds a ground line and a quadratic Bezier
 * flight path for one pass. OnUpdateRunning then moves the impact point by elapsed time and the
 * plane along the curve by a fixed step per update, reversing direction between passes until none
 * remain.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class SlideHorizontalPlane : AbstractPower
	{
		public SlideHorizontalPlane(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
		:
		base("SlideHorizontal_Plane", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_SECOND, oScene, pPowerManager)
		{
			m_pBunkerShootTile = null;
			m_pWWIIMap = pWWIIMap;
			m_fVelocity = ConfPowers.F_SLIDE_HORIZONTAL_PLANE_SHOTS_VELOCITY;
			m_bIsFreezed = false;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();
			// Left- and right-facing plane and shadow sprites are all built up front, and
			// StartPower swaps between them by direction; the plane sprites loop the "Shoot"
			// animation for their whole life.
			m_pPlaneRight = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_Plane_Right", true);
			(m_pPlaneRight as BaseAnimatedTile).PlayAnimation("Shoot");
			m_pPlaneShadowRight = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_Plane_Shadow_Right", true);
			m_pPlaneLeft = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_Plane_Left", true);
			(m_pPlaneLeft as BaseAnimatedTile).PlayAnimation("Shoot");
			m_pPlaneShadowLeft = oScene.GetTilesBank().CreateTilesByIdentifier("FLYING_Plane_Shadow_Left", true);
			// Both sizes come from the right-facing sprites only.
			m_vPlaneSize = m_pPlaneRight.GetSize();
			m_vPlaneShadowSize = m_pPlaneShadowRight.GetSize();
			m_fCurrentParametricValue = 0.0f;
			m_pCurve = null;
			// Right-facing sprites are the default until StartPower picks a side.
			m_pPlaneShadow = m_pPlaneShadowRight;
			m_pPlane = m_pPlaneRight;
		}
		
		public override void Dispose()
		{
			base.Dispose();
			m_pPlaneRight.Dispose();
			m_pPlaneRight = null;
			
			m_pPlaneShadowRight.Dispose();
			m_pPlaneShadowRight = null;
			
			m_pPlaneLeft.Dispose();
			m_pPlaneLeft = null;
			
			m_pPlaneShadowLeft.Dispose();
			m_pPlaneShadowLeft = null;
		}
		
		protected override bool			IsFinished()
		{
			return (m_bIsFinished);
		}
		
		public override void			GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			 // Only an idle power accepts a gesture, so a swipe during a strike is ignored.
			 if(GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				SingleHorizontalGesture	pHorizontalGesture = pGesture as SingleHorizontalGesture;
				m_vStartPosition = pHorizontalGesture.GetStartingPoint();
				m_vVelocity = pHorizontalGesture.GetGestureVector();
				// The swipe's length is discarded and only its direction is kept, scaled to the
				// configured speed.
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity *= m_fVelocity;
				// Projects the swipe line onto x = 320 to place the score popup; e.g. start (100,
				// 200) with velocity (10, 5) gives y = 200 + 5 * 220 / 10 = 310.
				m_vShowScorePosition = new Vector2(320.0f, (m_vStartPosition.Y + (m_vVelocity.Y * (320.0f - m_vStartPosition.X)/ m_vVelocity.X)));
				
				Line pLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
				// A rightward swipe enters at x = 0 and a leftward one at x = 640, each at the
				// height where the swipe line meets that edge.
				if(pHorizontalGesture.GetGestureVector().X > 0)
				{
					m_bFromLeft = true;
					m_vStartPosition = new Vector2(0.0f, pLine.GetYValueFromX(0));
				}
				else
				{
					m_bFromLeft = false;
					m_vStartPosition = new Vector2(640.0f, pLine.GetYValueFromX(640.0f));
				}
				
			}
		}
		
		public override Vector2			GetImpactPosition()
		{
			return m_vShowScorePosition;
		}
		
		protected override void			PlayLaunchAudio()
		{
			// Both sounds loop, are recorded in m_vPlayedEffects, and are then passed to
			// ReleaseASoundEffect.
			AbstractBasicSoundEffect pSound = m_pSoundEngine.GetEffectByName("Plane", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSound != null)
			{
				pSound.SetLooping(true);
				pSound.Start();
				m_vPlayedEffects.Add(pSound);
				m_pSoundEngine.ReleaseASoundEffect(pSound, this);
			}
			
			pSound = m_pSoundEngine.GetEffectByName("Machinegun_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSound != null)
			{
				pSound.SetLooping(true);
				pSound.Start();
				m_vPlayedEffects.Add(pSound);
				m_pSoundEngine.ReleaseASoundEffect(pSound, this);
			}
		}
		
		
		protected override void			OnLaunch()
		{
			// Parks the area effect and both sprites far off-screen at (800, 800) until the first
			// pass places them.
			m_pPowerAreaEffect.SetCenterPosition(new Vector2(800, 800));
			m_pPlaneShadow.SetPosition(new Vector3(800, 800, 0));
			m_pPlane.SetPosition(new Vector3(800, 800, 0));
			m_fCurrentParametricValue = 0;
			m_iWaiting = 0;
			m_bIsFinished = false;
		}
		
		protected override void			OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		protected override void			OnStrike()
		{
			// Extra passes by level: up to 9 gives 1, 10–11 gives 2, 12–16 gives 3, and higher
			// gives 4; the first pass is started here and does not count.
			if(GetCurrentLevel() <= 9)
				m_iRoundTripCount = 1;
			else if(GetCurrentLevel() <= 11)
				m_iRoundTripCount = 2;
			else if(GetCurrentLevel() <= 16)
				m_iRoundTripCount = 3;
			else
				m_iRoundTripCount = 4;
			
			StartPower();
		}
		
		protected override void			OnUpdateRunning()
		{
			// A pause is in progress: after 40 updates the power clock is reset so the next pass's
			// impact point starts again from its entry edge.
			if(m_iWaiting > 0)
			{
				--m_iWaiting;
				if(m_iWaiting == 0)
				{
					m_fPowerCurrentTime = 0;
					StartPower();
				}
			}
			else if(m_fCurrentParametricValue >= 1)
			{
				if(m_iRoundTripCount > 0)
				{
					m_pCurve = null;
					m_pLine = null;
					// Leaves a 40-update gap before the return pass; curve and line are cleared so
					// nothing uses the old path.
					m_iWaiting = 40;
					--m_iRoundTripCount;
					m_vPosition = m_vStartPosition;
					m_fCurrentParametricValue = 0;
					// The new entry edge is taken from the current line, so the return pass
					// follows the same track in the opposite direction.
					m_bFromLeft = ! m_bFromLeft;
					Line pLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
					if(m_bFromLeft)
					{
						m_vStartPosition = new Vector2(0.0f, pLine.GetYValueFromX(0.0f));
					}
					else
					{
						m_vStartPosition = new Vector2(640.0f, pLine.GetYValueFromX(640.0f));
					}
					// Reversing the velocity keeps the new line and later ground impacts moving
					// away from the new entry edge.
					m_vVelocity *= -1.0f;
				}
				else
				{
					m_bIsFinished = true;
				}
			}
			else
			{
				m_fTimeSinceLastImpact += m_oDeltaTime.GetTimeElapsedInSeconds();
				// The ground impact point moves at a constant speed from the entry edge,
				// independent of the plane's curve position.
				m_vPosition = m_vStartPosition + (m_vVelocity * m_fPowerCurrentTime);
				m_pPowerAreaEffect.SetCenterPosition(m_vPosition);
				
				if(m_fTimeSinceLastImpact > ConfPowers.F_SLIDE_HORIZONTAL_PLANE_TIME_BETWEEN_SHOTS)
				{
					// Subtracting the interval instead of zeroing keeps leftover time, so the
					// average shot rate holds across uneven frame times.
					m_fTimeSinceLastImpact -= ConfPowers.F_SLIDE_HORIZONTAL_PLANE_TIME_BETWEEN_SHOTS;
					Random pRandom = new Random();
					float fRandom = pRandom.Next(0, 1000) / 1000.0f;
					// Horizontal jitter in roughly [-max, max); e.g. fRandom 0.25 with a max of 10
					// gives (int)5 - 10 = -5.
					int shake = (int)(fRandom * ConfPowers.I_SLIDE_HORIZONTAL_PLANE_SHAKE_X_MAX * 2) - ConfPowers.I_SLIDE_HORIZONTAL_PLANE_SHAKE_X_MAX;
					// Impacts are only spawned within 50 pixels of the screen's horizontal bounds,
					// though the timer keeps running off-screen.
					if(m_vPosition.X < (m_vScreenSize.X + 50.0f) && m_vPosition.X > -50.0f)
					 	m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_SLIDE_HORIZONTAL_PLANE_TILENAME_IMPACT, m_vPosition + new Vector2(shake, 0), false);
				}
				
				Vector3 vPoint = new Vector3(0, 0, 0);
				Vector3 vTangentVector = new Vector3(0, 0, 0);
				m_pCurve.GetPointAndTangentAtParametricValue(ref vPoint, ref vTangentVector, m_fCurrentParametricValue);
				m_pPlane.SetPosition(vPoint);
				Vector2 v = new Vector2(vTangentVector.X, vTangentVector.Y);
				Vector2 w = m_pLine.GetUnitDirectorVector();
				// On a right-to-left pass both direction vectors are flipped before the angles are
				// taken from them.
				if(!m_bFromLeft)
				{
					v *= -1.0f;
					w *= -1.0f;
				}
				m_fCurrentParametricValue += ConfPowers.F_SLIDE_HORIZONTAL_PLANE_VELOCITY;
				m_pPlane.SetZAxisRotation((float)Math.Atan2(v.Y, v.X));
				// The shadow follows the straight ground line beneath the plane's current x, while
				// the plane itself follows the curve.
				m_pPlaneShadow.SetPosition(new Vector3(vPoint.X, m_pLine.GetYValueFromX(vPoint.X), 0));
				m_pPlaneShadow.SetZAxisRotation((float)Math.Atan2(w.Y, w.X));
				
			}
		}
		
		protected override void			OnFinish()
		{
			if(m_pBunkerShootTile != null)
			{
				m_pBunkerShootTile.StopImpact();
				m_pBunkerShootTile = null;
			}
			// Clearing the curve and line means OnUpdateRunning must not reach its moving branch
			// again before StartPower rebuilds them.
			m_pCurve = null;
			m_pLine = null;
		}
		
		public override void			Display()
		{
			// The plane is drawn only during the running effect, on the front layer; its shadow is
			// drawn on the ground layer in DisplayGround.
			if(GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pPlane.Update();
				m_pPlane.Display();
			}
			
			base.Display();
		}
		
		public override void			DisplayBack()
		{
			base.DisplayBack();
		}
		
		public override void			DisplayGround()
		{
			if(GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pPlaneShadow.Update();
				m_pPlaneShadow.Display();
			}
			
			base.DisplayGround();
		}
		
		public override void			DisplayDebug()
		{
			base.DisplayDebug();
		}
		
		protected void					StartPower()
		{
			// An impact tile is fired at the entry point, and its size gives the half-height used
			// to clamp the track.
			AbstractImpactTile pShootTile = m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_SLIDE_HORIZONTAL_PLANE_TILENAME_IMPACT, m_vStartPosition, false);
			m_vImpactHalfSize = pShootTile.GetSize() * 0.5f;
			Vector3 vBunkerPosition = m_pWWIIMap.GetBunkerController().GetPosition();
			
			Vector2 vBunkerTarget = new Vector2(vBunkerPosition.X, vBunkerPosition.Y - m_vImpactHalfSize.Y);
			// Clamps the entry height so it is never greater than the point half an impact-height
			// above the bunker; larger values are pulled up to that point.
			if(m_vStartPosition.Y > vBunkerTarget.Y)
				m_vStartPosition.Y = vBunkerTarget.Y;
			
			m_pLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
			m_vPosition = m_vStartPosition;
			pShootTile.SetPosition(m_vPosition);
			// Initialises the shot timer so the first ground impact of the pass can come without a
			// full wait.
			m_fTimeSinceLastImpact = ConfPowers.F_SLIDE_HORIZONTAL_PLANE_SHOTS_VELOCITY;
			if(m_bFromLeft == false)
			{
				// For a right-to-left pass the curve runs from the right screen edge, through a
				// point one third across, to 200 pixels past the left edge, each point offset
				// vertically from the ground line by a configured amount.
				Vector2 vStartPoint = new Vector2(m_vScreenSize.X, m_pLine.GetYValueFromX(m_vScreenSize.X) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_START_POINT_OFFSET_Y);
				Vector2 vMiddlePoint = new Vector2(m_vScreenSize.X/3.0f, m_pLine.GetYValueFromX(m_vScreenSize.X/3.0f) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_MIDDLE_POINT_OFFSET_Y);
				Vector2 vEndPoint = new Vector2(-200, m_pLine.GetYValueFromX(0.0f) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_END_POINT_OFFSET_Y);
				m_pCurve = new QuadraticBezierCurve(new Vector3(vStartPoint, 0), new Vector3(vMiddlePoint, 0), new Vector3(vEndPoint, 0) );
				// The middle point is passed again to adjust the curve's control point under a
				// midpoint constraint.
				m_pCurve.ChangeControlPointWithMidPointContraint(new Vector3(vMiddlePoint, 0));
				m_pPlane = m_pPlaneRight;
				m_pPlaneShadow = m_pPlaneShadowRight;
			}
			else
			{
				// Mirrors the right-to-left case: from the left edge, through a point two thirds
				// across, to 200 pixels past the right edge.
				Vector2 vStartPoint = new Vector2(0, m_pLine.GetYValueFromX(0.0f) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_START_POINT_OFFSET_Y);
				Vector2 vMiddlePoint = new Vector2(((2 * m_vScreenSize.X)/3.0f), m_pLine.GetYValueFromX(m_vScreenSize.X/3.0f) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_MIDDLE_POINT_OFFSET_Y);
				Vector2 vEndPoint = new Vector2(m_vScreenSize.X + 200, m_pLine.GetYValueFromX(m_vScreenSize.X) + ConfPowers.F_SLIDE_HORIZONTAL_PLANE_END_POINT_OFFSET_Y);
				m_pCurve = new QuadraticBezierCurve(new Vector3(vStartPoint, 0), new Vector3(vMiddlePoint, 0), new Vector3(vEndPoint, 0) );
				m_pCurve.ChangeControlPointWithMidPointContraint(new Vector3(vMiddlePoint, 0));
				m_pPlane = m_pPlaneLeft;
				m_pPlaneShadow = m_pPlaneShadowLeft;
			}
			m_vPlanePosition = new Vector2(m_pCurve.GetPointAtParametricValue(0).X, m_pCurve.GetTangentVectorAtParametricValue(0).Y);
		}
		
		protected Vector2	m_vScreenSize;
		protected Vector2	m_vStartPosition;
		protected Vector2	m_vShowScorePosition;
		protected AbstractImpactTile m_pBunkerShootTile;
		protected Vector2	m_vImpactHalfSize;
		protected float		m_fTimeSinceLastImpact;
		protected float		m_fVelocity;
		protected Vector2	m_vVelocity;
		protected Vector2	m_vPosition;
		protected QuadraticBezierCurve m_pCurve;
		protected Vector2	m_vPlanePosition;
		protected Vector2	m_vShadowPosition;
		protected Vector2	m_vPlaneSize;
		protected Vector2	m_vPlaneShadowSize;
		protected BaseTile	m_pPlane;
		protected BaseTile	m_pPlaneShadow;
		protected float		m_fCurrentParametricValue;
		protected bool		m_bIsFreezed;
		protected Line 		m_pLine;
		protected WWIIMap	m_pWWIIMap;
		protected bool		m_bFromLeft;
		protected BaseTile	m_pPlaneLeft;
		protected BaseTile	m_pPlaneShadowLeft;
		protected BaseTile	m_pPlaneRight;
		protected BaseTile	m_pPlaneShadowRight;
		protected bool		m_bIsFinished;
		protected int		m_iRoundTripCount;
		protected int		m_iWaiting;
	}
}
