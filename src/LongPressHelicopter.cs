/*
 * A long-press power that flies a helicopter along a fixed quadratic Bézier path, hovers it over
 * the pressed ground point and fires repeated impacts there. GestureDetected stores the press
 * point as the target. OnStrike builds the curve and finds the curve parameter where a steep
 * segment through that point crosses it. OnUpdateRunning then moves a parametric value toward that
 * target every frame, driving the flight phases, the tilt, the shadow and the damage area. Each
 * frame in the shooting phase can spawn one impact, and the helicopter leaves once the base power
 * reports it is finished.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class LongPressHelicopter : LongPressPower
	{		
		/// <summary>
		/// Flight phases. The parameter only moves in the MovingToWaitingZone, MovingToTarget and
		/// Leaving phases, so Waiting and Shooting hold the helicopter in place.
		/// </summary>
		protected enum HelicoAction
		{
			eHelicoMovingToWaitingZone,
			eHelicoWaiting,
			eHelicoMovingToTarget,
			eHelicoShooting,
			eHelicoLeaving,
		}
		
		
		protected HelicoAction m_oHelicoAction;
		
		protected Vector2 m_vScreenSize;
		protected Vector2 m_vStartPosition;
		protected AbstractImpactTile m_pBunkerShootTile;
		/// <summary>
		/// Half the impact tile size, used in OnStrike to clamp the start position against the
		/// bunker.
		/// </summary>
		protected Vector2 m_vImpactHalfSize;
		/// <summary>
		/// Seconds since the last shot. Each shot subtracts one interval rather than resetting to
		/// zero, so leftover time carries into the next shot.
		/// </summary>
		protected float m_fTimeSinceLastImpact;

		protected Vector2 m_vPosition;
		protected Vector2 m_vTargetGroundPosition;
		protected QuadraticBezierCurve m_pCurve;
		protected Vector2 m_vHelicopterPosition;
		protected Vector2 m_vShadowPosition;
		
		protected Vector2 m_vHelicopterSize;
		protected Vector2 m_vHelicopterShadowSize;
		
		protected BaseTile m_pHelicopter;
		protected BaseTile m_pHelicopterShadow;
		
		/// <summary>
		/// Curve parameter: 0 is the first point given to the curve and 1 is the last. It moves
		/// toward m_fTargetParametricValue by the velocity times m_fSpeedRatio each frame.
		/// </summary>
		protected float m_fCurrentParametricValue;
		protected float m_fTargetParametricValue;
		protected Vector2 m_vTargetPosition;
		
		protected bool m_bIsFreezed;
		
		protected WWIIMap m_pWWIIMap;
		
		/// <summary>
		/// Tilt state. The angle grows while far from the target and shrinks near it. The diff sign
		/// shows whether the angle was last rising (negative) or falling.
		/// </summary>
		protected float m_fLastMoveAngleDiff;
		protected float m_fLastMaxMoveAngle;
		protected float m_fCurrentMoveAngle;
		
		protected float m_fSpeedRatio;
		
		protected AbstractBasicSoundEffect m_pSoundMachineGun;


		public LongPressHelicopter( List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager )
			: base( "LongPress_Helicopter", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_FIRST, oScene, pPowerManager )		
		{
			m_pBunkerShootTile = null;
			m_pWWIIMap = pWWIIMap;
			m_bIsFreezed = false;
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();
			
			m_pHelicopter = oScene.GetTilesBank().CreateTilesByIdentifier( "FLYING_Helicopter", true );
			m_pHelicopterShadow = oScene.GetTilesBank().CreateTilesByIdentifier( "FLYING_HelicopterShadow", true );
			(m_pHelicopterShadow as BaseAnimatedTile).PlayAnimation("Shadow", null);
			m_vHelicopterSize = m_pHelicopter.GetSize();
			m_vHelicopterShadowSize = m_pHelicopterShadow.GetSize();
			m_fCurrentParametricValue = 0.0f;
			
			m_pCurve = null;
		}

		public override void Dispose()
		{
			m_pHelicopter.Dispose();
			m_pHelicopter = null;
			m_pHelicopterShadow.Dispose();
			m_pHelicopterShadow = null;
		}
		
		public override Vector2 GetImpactPosition()
		{
			return m_vTargetGroundPosition;
		}
		
		public override void GestureDetected( PowerState eState, AbstractGesture pGesture )
		{
			if( CheckGestureDetected( eState, pGesture ) )
			{
				// Only an idle power takes a new target, so a press while the power runs does not
				// move the strike point.
				if( GetState() == PowerState.E_POWER_STATE_IDLE )

				{
					SingleLongPressGesture pSingleLongPressgesture = ( SingleLongPressGesture )pGesture;
					m_vTargetGroundPosition = pSingleLongPressgesture.GetGestureVector();
					
					SetState( eState );
				}
			}
		}
		
		protected override bool IsFinished()
		{
			// Requires the base condition and a parameter above 0.9. Leaving sets the target to
			// 1.0, so the helicopter nearly reaches the curve's end before the power ends.
			return ( base.IsFinished() && ( m_fCurrentParametricValue > 0.9f ) );
		}
		
		protected override void OnLaunch()
		{
			// Parks both sprites and the damage area at (800,800), the same point OnUpdateRunning
			// uses for the area when not shooting.
			m_pHelicopter.SetPosition( new Vector3( new Vector2( 800.0f, 800.0f ), 0.0f ) );
			m_pHelicopterShadow.SetPosition( new Vector3( new Vector2( 800.0f, 800.0f ), 0.0f ) );
			m_pPowerAreaEffect.SetCenterPosition( new Vector2( 800.0f, 800.0f ) );
			m_fCurrentParametricValue = 0.0f;
		}
		
		protected override void OnUpdateWaitingStrike()
		{
			// Strikes on the first waiting update, with no delay.
			Strike();
		}
		
		protected override void OnStrike()
		{
			// The start Y is clamped to at most the bunker Y minus half the impact height. For
			// example, a bunker at Y 300 with a 60-high impact caps the start at 270.
			m_vStartPosition = m_vTargetGroundPosition;
			AbstractImpactTile pImpactTile = m_pWWIIMap.GetExplosionsManager().StartImpact( ConfPowers.S_LONGPRESS_HELICOPTER_TILENAME_IMPACT, m_vStartPosition, false );
			
			{
				m_vImpactHalfSize = pImpactTile.GetSize() * 0.5f;
				
				Vector3 vBunkerPosition = m_pWWIIMap.GetBunkerController().GetPosition();
				Vector2 vBottomBunker = new Vector2( vBunkerPosition.X, vBunkerPosition.Y - m_vImpactHalfSize.Y );
				
				if( m_vStartPosition.Y > vBottomBunker.Y )
					m_vStartPosition.Y = vBottomBunker.Y;
				
				m_vPosition = m_vStartPosition;
				
				pImpactTile.SetPosition( m_vPosition );
				
				m_fTimeSinceLastImpact = 0.0f;
			}
			
			Vector2 upperLeft = new Vector2( 820, 940 );
			Vector2 animationEndPosition = new Vector2( 320, 790 );
			Vector2 upperRight = new Vector2( -300, 940 );
			
			// Fixed flight path through three screen points. The middle point is then passed again
			// as a mid-point constraint.
			m_pCurve = new QuadraticBezierCurve( new Vector3( upperLeft, 0.0f ), new Vector3( animationEndPosition, 0.0f ), new Vector3( upperRight, 0.0f ) );
			
			
			m_pCurve.ChangeControlPointWithMidPointContraint( new Vector3( animationEndPosition, 0.0f ) );
			
			m_vHelicopterPosition = new Vector2( m_pCurve.GetPointAtParametricValue( 0.0f ).X, m_pCurve.GetPointAtParametricValue( 0.0f ).Y );
			(m_pHelicopter as BaseAnimatedTile).PlayAnimation( "Flying", null );
			m_oHelicoAction = HelicoAction.eHelicoMovingToWaitingZone;
			
			// Fallback if no intersection is found: the helicopter goes to mid-curve and waits.
			// Shooting is only reached from MovingToTarget, so it never fires in that case.
			m_fTargetParametricValue = 0.5f;
			m_vTargetPosition = new Vector2( m_pCurve.GetPointAtParametricValue( m_fTargetParametricValue ).X, m_pCurve.GetPointAtParametricValue( m_fTargetParametricValue ).Y );
			m_fCurrentMoveAngle = 0.0f;
			m_fLastMoveAngleDiff = 0.0f;
			m_fLastMaxMoveAngle = 0.0f;
			m_fSpeedRatio = 1.0f;
			
			// These sprite positions are replaced by the curve point on the first running update.
			m_pHelicopter.SetPosition( new Vector3( new Vector2( 900.0f, 900.0f ), 0.0f ) );
			m_pHelicopterShadow.SetPosition( new Vector3( new Vector2( 900.0f, 900.0f ), 0.0f ) );
			
			// A line through the press point, sampled at y 0 and y 960 and shifted 80 left, forms
			// a segment. Its crossing with the curve gives the parameter where the helicopter
			// stops to shoot.
			Line targetLine = new Line( 3.90625f, m_vTargetGroundPosition );
			Vector2 targetLineExtremPoint0 = new Vector2( targetLine.GetXValue( 0.0f ) - 80.0f, 0.0f );
			Vector2 targetLineExtremPoint960 = new Vector2( targetLine.GetXValue( 960.0f ) - 80.0f, 960.0f );
			Segment pSegment = new Segment( new Vector3( targetLineExtremPoint0, 0.0f ), new Vector3( targetLineExtremPoint960, 0.0f ) );
			IntersectionSegmentQuadraticBezier pIntersection = new IntersectionSegmentQuadraticBezier( pSegment, m_pCurve, 0.0001f );
			bool intersection = pIntersection.ComputeIntersection();
			
			if( intersection )
			{
				m_fTargetParametricValue = pIntersection.GetParametricValueOfIntersection1OnQuadraticBezier();
				m_vTargetPosition = new Vector2( m_pCurve.GetPointAtParametricValue( m_fTargetParametricValue ).X, m_pCurve.GetPointAtParametricValue( m_fTargetParametricValue ).Y );
				
				Vector2 vCurrentPosition = new Vector2( m_pCurve.GetPointAtParametricValue( m_fCurrentParametricValue ).X, m_pCurve.GetPointAtParametricValue( m_fCurrentParametricValue ).Y );
				

				m_oHelicoAction = HelicoAction.eHelicoMovingToTarget;
				(m_pHelicopter as BaseAnimatedTile).PlayAnimation( "Flying", null );
				
				// When the target lies within 100 units of the current curve point, the speed
				// scales down. For example, a distance of 50 gives 0.3*50/100 = 0.15.
				float fDistance = ( m_vTargetPosition - vCurrentPosition ).Length();
				if( fDistance < 100.0f)
					m_fSpeedRatio = 0.3f * fDistance / 100.0f;
			}
		}
		
		protected override void OnUpdateRunning()
		{
			Vector3 vTangent = Vector3.Zero;
			Vector3 vPointCurve;
			
			// Checked every frame. Once the base power is finished, the helicopter heads to
			// parameter 1 at full speed and the gun loop stops.
			if( base.IsFinished() )
			{
				m_oHelicoAction = HelicoAction.eHelicoLeaving;
				(m_pHelicopter as BaseAnimatedTile).PlayAnimation( "Flying", null );
				m_fTargetParametricValue = 1.0f;
				m_fSpeedRatio = 1.0f;
				if( m_pSoundMachineGun != null )
				{
					m_pSoundMachineGun.Stop( false );
				}
			}
			
			if( ( m_oHelicoAction == HelicoAction.eHelicoMovingToWaitingZone) || ( m_oHelicoAction == HelicoAction.eHelicoMovingToTarget) || ( m_oHelicoAction == HelicoAction.eHelicoLeaving ) )
			{
				// Both tests can run in one frame. Example: with velocity 0.01 and ratio 1, moving
				// from 0.495 toward 0.5 lands on 0.505, which the arrival check below accepts
				// because the gap 0.005 is under one step.
				if( m_fCurrentParametricValue > m_fTargetParametricValue )
					m_fCurrentParametricValue -= ConfPowers.F_LONGPRESS_HELICOPTER_VELOCITY * m_fSpeedRatio;
					
				if( m_fCurrentParametricValue < m_fTargetParametricValue )
					m_fCurrentParametricValue += ConfPowers.F_LONGPRESS_HELICOPTER_VELOCITY * m_fSpeedRatio;
				
				vPointCurve = Vector3.Zero;
				m_pCurve.GetPointAndTangentAtParametricValue( ref vPointCurve, ref vTangent, m_fCurrentParametricValue );
				m_pHelicopter.SetPosition( vPointCurve );
				// The shadow follows the helicopter's X at a fixed ground Y of 800.
				m_pHelicopterShadow.SetPosition( new Vector3( new Vector2( vPointCurve.X, 800.0f ), 0.0f ) );
				
				float fDistance = ( m_vTargetPosition - new Vector2( vPointCurve.X, vPointCurve.Y ) ).Length();
				float fLastMoveAngle = m_fCurrentMoveAngle;
				bool bDiffHasToBeUpdated = false;
				// Within 100 units, the angle scales linearly from the peak to zero at the target.
				// For example, a peak of 10 at distance 40 gives 4. The first frame inside the
				// radius after rising angles records the current angle as that peak. Farther out,
				// the angle rises by a hundredth of the maximum per frame until it reaches the
				// maximum.
				if( fDistance < 100.0f)
				{
					if( m_fLastMoveAngleDiff < 0.0f )
						m_fLastMaxMoveAngle = m_fCurrentMoveAngle;
					bDiffHasToBeUpdated = true;
					m_fCurrentMoveAngle = m_fLastMaxMoveAngle * fDistance / 100.0f;
				}
				else if( m_fCurrentMoveAngle < ConfPowers.F_LONGPRESS_HELICOPTER_MAX_ANGLE )
				{
					bDiffHasToBeUpdated = true;
					m_fCurrentMoveAngle += ConfPowers.F_LONGPRESS_HELICOPTER_MAX_ANGLE / 100.0f;
				}
				
				if( bDiffHasToBeUpdated )
					m_fLastMoveAngleDiff = fLastMoveAngle - m_fCurrentMoveAngle;
				
				// Arrival means being within one velocity step of the target parameter, whatever
				// the speed ratio.
				if( System.Math.Abs( m_fCurrentParametricValue - m_fTargetParametricValue ) < ConfPowers.F_LONGPRESS_HELICOPTER_VELOCITY )
				{
					if( m_oHelicoAction == HelicoAction.eHelicoMovingToWaitingZone )
						m_oHelicoAction = HelicoAction.eHelicoWaiting;
					
					if( m_oHelicoAction == HelicoAction.eHelicoMovingToTarget )
					{
						(m_pHelicopter as BaseAnimatedTile).PlayAnimation( "Shooting", null );
						m_oHelicoAction = HelicoAction.eHelicoShooting;
						// Looping gun sound. It is stopped when the leaving phase begins.
						m_pSoundMachineGun = m_pSoundEngine.GetEffectByName( "Machinegun_Shot", SoundType.SOUND_TYPE_EFFECT, this );
						if( m_pSoundMachineGun != null )
						{
							m_pSoundMachineGun.SetLooping(true);
							m_pSoundMachineGun.Start();
							m_vPlayedEffects.Add( m_pSoundMachineGun );
							m_pSoundEngine.ReleaseASoundEffect( m_pSoundMachineGun, this );
						}
					}
				}
			}
			
			
			// The timer runs in every phase, so the first shot can fire on the first shooting
			// frame.
			m_fTimeSinceLastImpact += m_oDeltaTime.GetTimeElapsedInSeconds();
			
			// By the end of the frame, the area is centred on the target on a shot frame and on
			// the parking point otherwise.
			m_pPowerAreaEffect.SetCenterPosition( m_vPosition );
			
			if( ( m_oHelicoAction == HelicoAction.eHelicoShooting )
				&& ( m_fTimeSinceLastImpact > ConfPowers.F_LONGPRESS_HELICOPTER_TIME_BETWEEN_SHOTS ) )
			{
				m_fTimeSinceLastImpact -= ConfPowers.F_LONGPRESS_HELICOPTER_TIME_BETWEEN_SHOTS;
				
				m_pPowerAreaEffect.SetCenterPosition( m_vTargetGroundPosition );
				
				System.Random rnd = new System.Random();
				int randomX = rnd.Next(0, 1 ) * 20;
				int randomY = rnd.Next(0, 1 ) * 20;
				
				m_pWWIIMap.GetExplosionsManager().StartImpact( ConfPowers.S_LONGPRESS_HELICOPTER_TILENAME_IMPACT, m_vTargetGroundPosition + new Vector2( randomX, randomY ), false );
			}
			else
			{
				m_pPowerAreaEffect.SetCenterPosition( new Vector2( 800.0f, 800.0f ) );
			}
			
			// The tilt sign follows the direction of travel along the curve.
			if( m_fCurrentParametricValue > m_fTargetParametricValue )
			{
				m_pHelicopter.SetZAxisRotation( -m_fCurrentMoveAngle );
			}
			else
			{
				m_pHelicopter.SetZAxisRotation( m_fCurrentMoveAngle );
			}
			
		}

		protected override void OnFinish()
		{
			// Drops the curve. OnStrike builds a new one for the next use.
			if( m_pBunkerShootTile != null )
			{
				m_pBunkerShootTile.StopImpact();
				m_pBunkerShootTile = null;
			}
			
			m_pCurve = null;
		}
		
		/// <summary>
		/// Looping rotor sound, started when the power launches.
		/// </summary>
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pSoundEffect = m_pSoundEngine.GetEffectByName( "Helicopter", SoundType.SOUND_TYPE_EFFECT, this );
			if( pSoundEffect != null )
			{
				pSoundEffect.SetLooping(true);
				pSoundEffect.Start();
				m_vPlayedEffects.Add( pSoundEffect );
				m_pSoundEngine.ReleaseASoundEffect( pSoundEffect, this );
			}
		}
		
		public override void Display()
		{
			// The helicopter is drawn on the front layer and its shadow in DisplayGround, so the
			// shadow stays beneath. Both are hidden outside the running state.
			if( GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT ) {
				m_pHelicopter.Update();
				m_pHelicopter.Display();
			}
			
			base.Display();
		}
		
		public override void DisplayBack()
		{
			base.DisplayBack();
		}
		
		public override void DisplayGround()
		{
			if( GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT ) {
				m_pHelicopterShadow.Update();
				m_pHelicopterShadow.Display();
			}
			base.DisplayGround();
		}


		
		public override void DisplayDebug()
		{
		}
	}
}
