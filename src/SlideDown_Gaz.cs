/*
 * Throws a gas bottle from the bunker's cannon along an arc to where the gesture line meets the
 * bunker's height, then slides it along the gesture, leaving gas clouds that each carry a hit
 * area. GestureDetected stores the touch start and a fixed-speed velocity while idle. OnLaunch
 * builds a Bezier arc and shows the bottle, and OnUpdateWaitingStrike moves the bottle along the
 * arc for a third of a second before striking. OnStrike clamps the landing point to the screen.
 * OnUpdateRunning advances the bottle, spawns jittered clouds and retires finished ones through
 * UpdateCurrentExplosions.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	public class SlideDown_Gaz : AbstractPower
	{
		/// <summary>
		/// One gas cloud: its animated tile and the cloned area effect it adds to the power.
		/// Callbacks chain Appears, then Loop repeatedly, then Disappears, and only the last sets
		/// m_bIsFinished, which UpdateCurrentExplosions polls.
		/// </summary>
		public class InnerExplosion
		{
			public BaseAnimatedTile		pTile;
			public GlobalAreaEffect		pArea;
			public bool					m_bIsFinished;
			public int					m_iLoopCount;

			public InnerExplosion()
			{
				m_bIsFinished = false;
				m_iLoopCount = 0;
			}

			public void StartLoop(string sUnused)
			{
				pTile.PlayAnimation("Loop", new BaseAnimatedTile.AnimationEndedCallback(LoopFinished));
			}

			public void LoopFinished(string sUnused)
			{
				m_iLoopCount++;
				// The count is checked after incrementing, so Loop plays F_SLIDE_DOWN_GAZ_LOOP + 1
				// times. With 2, counts 1 and 2 replay it and count 3 starts Disappears.
				if (m_iLoopCount > ConfPowers.F_SLIDE_DOWN_GAZ_LOOP)
				{
					pTile.PlayAnimation("Disappears", new BaseAnimatedTile.AnimationEndedCallback(SetFinished));
				}
				else
					pTile.PlayAnimation("Loop", new BaseAnimatedTile.AnimationEndedCallback(LoopFinished));
			}

			public void SetFinished(string sUnused)
			{
				m_bIsFinished = true;
			}
		}

		public enum GazState
		{
			eGazNotStarted = 0,
			eGazLaunched,
			eGazMoving,
			eGazFinished
		}

		protected GazState				m_eCurrentStep;

		protected Vector2               m_vScreenSize;

		protected Vector3               m_vStartPosition;
		protected Vector3               m_vShootPosition;
		protected Vector2               m_vShowScorePosition;

		protected Vector3				m_vBottlePerp;

		protected float					m_fLaunchElapsedTime;
		protected float					m_fTimeSinceLastExplosion;
		protected float					m_fDTSinceStrike;

		protected float					m_fVelocity;
		protected Vector2               m_vVelocity;
		protected Vector3				m_vPosition;

		protected BaseAnimatedTile		m_pBottleShadow;
		protected BaseAnimatedTile		m_pBottle;

		protected bool					m_bIsFreezed;

		protected WWIIMap				m_pWWIIMap;

		protected List<InnerExplosion>	m_pCurrentExplosions;

		protected QuadraticBezierCurve	m_pBottleCurve;

		public SlideDown_Gaz(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("SlideDown_Gaz", oScreenCharacter, PowerType.E_POWER_GUNMAN_SECOND, oScene, pPowerManager)
		{
			m_pCurrentExplosions = new List<InnerExplosion>();

			m_pWWIIMap = pWWIIMap;

			m_fVelocity = ConfPowers.F_SLIDE_DOWN_GAZ_VELOCITY;

			m_bIsFreezed = false;
			m_fTimeBeforeStrike = 0.0f;

			m_bWaitEndRunning = true;

			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize ();

			m_pBottle = m_pScene.GetTilesBank().CreateTilesByIdentifier("THROW_Gaz", true) as BaseAnimatedTile;
			m_pBottle.PlayAnimation("Launch");
			m_pBottleShadow = m_pScene.GetTilesBank().CreateTilesByIdentifier("THROW_Gaz_Shadow", true) as BaseAnimatedTile;
		}

		public override void Dispose()
		{
			// Base disposal runs first, then the cloud list is dropped and the bottle and shadow
			// tiles are disposed.
			base.Dispose();

			m_pCurrentExplosions.Clear();
			m_pCurrentExplosions = null;

			m_pBottleShadow.Dispose();
			m_pBottleShadow = null;
			m_pBottle.Dispose();
			m_pBottle = null;
		}

		protected override bool IsFinished()
		{
			return m_vPosition.Y < 0.0f && m_pCurrentExplosions.Count == 0;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				base.SetState(eState);

				SingleSlideDownGesture pSlideDownGesture = pGesture as SingleSlideDownGesture;
				m_vStartPosition = new Vector3(pSlideDownGesture.GetStartingPoint(), 0.0f);
				m_vStartPosition.Z = m_vStartPosition.Y;

				m_vVelocity = pSlideDownGesture.GetGestureVector();
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity *= m_fVelocity;

				// Same score-point formula: the X where the gesture line reaches Y = 480,
				// independent of speed.
				m_vShowScorePosition = new Vector2(m_vStartPosition.X + m_vVelocity.X * (480.0f - m_vStartPosition.Y) / m_vVelocity.Y, 480.0f);
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vShowScorePosition;
		}

		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}

		protected override void PlayLaunchAudio()
		{
		}

		protected override void OnLaunch()
		{
			Vector2 vCannonStartPos = m_pWWIIMap.GetBunkerController().GetPosStartPower();

			m_eCurrentStep = GazState.eGazNotStarted;

			m_vShootPosition = new Vector3(vCannonStartPos, 0.0f);
			// The arc starts at the cannon with the touch start's Y as depth and ends at the
			// landing point with Z = 0.
			m_vShootPosition.Z = m_vStartPosition.Y;

			Vector2 vTouchStartPos = new Vector2(m_vStartPosition.X, m_vStartPosition.Y);

			Line vLine = new Line(vTouchStartPos, vTouchStartPos + m_vVelocity);
			Vector3 vBunkerPos3 = m_pWWIIMap.GetBunkerController().GetPosition();
			Vector2 vBunkerPos = new Vector2(vBunkerPos3.X, vBunkerPos3.Y);

			// The landing point is where the gesture line crosses the bunker's Y; OnStrike
			// recomputes it with screen clamping.
			m_vStartPosition = new Vector3(new Vector2(vLine.GetXValue(vBunkerPos.Y), vBunkerPos.Y), 0.0f);

			m_pBottle.SetPosition(m_vShootPosition);
			m_pScene.GetRenderer().RegisterDisplayable(m_pBottle, eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_fLaunchElapsedTime = 0.0f;
			m_pBottleCurve = new QuadraticBezierCurve(m_vShootPosition, Vector3.Zero, m_vStartPosition);
			Vector3 vHalf = Vector3.Lerp(m_vShootPosition, m_vStartPosition, 0.5f);
			
			// A 30-unit offset along the flight's XY perpendicular, with Z set to minus its Y
			// before normalising, is added to the straight midpoint to bend the arc.
			Vector3 vNormal = new Vector3(new Vector2((m_vStartPosition - m_vShootPosition).X, (m_vStartPosition - m_vShootPosition).Y).Perpendicular(), 0.0f);
			vNormal.Z = -vNormal.Y;
			vNormal = vNormal.Normalize();
			vNormal = vNormal * 30.0f;
			
			m_pBottleCurve.ChangeControlPointWithMidPointContraint(Vector3.Add(vHalf, vNormal));
		}

		protected override void OnUpdateWaitingStrike()
		{
			m_fLaunchElapsedTime += m_oDeltaTime.GetTimeElapsedInSeconds();

			// Multiplying by 3 makes the flight last 1/3 second, so at 0.2 s the bottle is at
			// parameter 0.6. Once the parameter reaches 1, it is clamped to the end point and
			// Strike runs.
			float fCoeff = m_fLaunchElapsedTime * 3.0f;
			if (fCoeff >= 1.0f)
			{
				Strike();
				m_pBottle.PlayAnimation("Fall");
				fCoeff = 1.0f;
			}
			Vector3 vPos = m_pBottleCurve.GetPointAtParametricValue(fCoeff);
			m_pBottle.SetPosition(Vector3.Add(vPos, new Vector3(0.0f, 0.0f, 0.1f)));
		}

		protected override void OnStrike()
		{
			Vector3 vBunkerPos3 = m_pWWIIMap.GetBunkerController().GetPosition();
			Vector2 vBunkerPos = new Vector2(vBunkerPos3.X, vBunkerPos3.Y);
			
			Vector2 vTouchStartPos = new Vector2(m_vStartPosition.X, m_vStartPosition.Y);	
			Line vLine = new Line(vTouchStartPos, vTouchStartPos + m_vVelocity);
			// The line runs through the OnLaunch landing point in the same direction, so X at the
			// bunker's Y is unchanged before clamping. For example, with width 960, a crossing at
			// X = 1000 becomes 960, and Y is read back from the line.
			m_vStartPosition.X = vLine.GetXValue(vBunkerPos.Y);
			if (m_vStartPosition.X < 0.0f)
			{
				m_vStartPosition.X = 0.0f;
				m_vStartPosition.Y = vLine.GetYValueFromX(m_vStartPosition.X);
			}
			else if (m_vStartPosition.X >= m_vScreenSize.X)
			{
				m_vStartPosition.X = m_vScreenSize.X;
				m_vStartPosition.Y = vLine.GetYValueFromX(m_vStartPosition.X);
			}
			else
				m_vStartPosition.Y = vBunkerPos3.Y;

			m_vPosition = m_vStartPosition;
			m_vPosition.Z = m_vPosition.Y;
			m_fTimeSinceLastExplosion = 0.0f;
			m_fDTSinceStrike = 0.0f;

			m_vBottlePerp = new Vector3(vLine.GetUnitDirectorVector().Perpendicular() * 30.0f, 0.0f);
		}

		protected override void OnUpdateRunning()
		{
			m_fTimeSinceLastExplosion += m_oDeltaTime.GetTimeElapsedInSeconds();
			m_fDTSinceStrike += m_oDeltaTime.GetTimeElapsedInSeconds();
			// The position is recomputed from the clamped start and m_fPowerCurrentTime each
			// frame, not accumulated.
			m_vPosition = m_vStartPosition + new Vector3(m_vVelocity, 0.0f) * m_fPowerCurrentTime;
			m_vPosition.Z = m_vPosition.Y;

			if (m_fTimeSinceLastExplosion > ConfPowers.F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS &&
				m_vPosition.Y > -50.0f)
			{
				// Subtracting the interval keeps leftover time for an even cadence. Clouds keep
				// spawning until Y reaches -50, past the Y < 0 end test, so IsFinished waits for
				// those late clouds to fade.
				m_fTimeSinceLastExplosion -= ConfPowers.F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS;
				Random pRd = new Random();
				float fRand = pRd.Next(0, 1000) / 1000.0f;
				// Next(0, 1000) gives 0..999, so the jitter lies in [-MAX, MAX). With MAX 10,
				// 0.999 gives (int)19.98 - 10 = 9, and 0 gives -10; Y uses its own maximum the
				// same way.
				int iRandX = (int)(fRand * ConfPowers.I_SLIDE_DOWN_GAZ_SHAKE_X_MAX * 2.0f) - ConfPowers.I_SLIDE_DOWN_GAZ_SHAKE_X_MAX;
				fRand = pRd.Next(0, 1000) / 1000.0f;
				int iRandY = (int)(fRand * ConfPowers.I_SLIDE_DOWN_GAZ_SHAKE_Y_MAX * 2.0f) - ConfPowers.I_SLIDE_DOWN_GAZ_SHAKE_Y_MAX;
				CreateGazExplosion(new Vector3(new Vector2(m_vPosition.X, m_vPosition.Y) + new Vector2(iRandX, iRandY), 0.0f));
			}
			UpdateCurrentExplosions();
			m_pBottle.SetPosition(m_vPosition - new Vector3(0.0f, 0.0f, 1.0f));
			m_pBottle.Update();
		}

		protected override void OnFinish()
		{
			// Only the bottle is unregistered here; clouds are unregistered in
			// UpdateCurrentExplosions when they finish.
			m_pScene.GetRenderer().UnregisterDisplayable(m_pBottle, eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_pBottleCurve = null;
		}

		protected void CreateGazExplosion(Vector3 vPosition)
		{
			InnerExplosion pExplosion = new InnerExplosion();
			m_pCurrentExplosions.Add(pExplosion);
			// Tiles come from the bank's reserved pool and return through ReleaseReservedTile in
			// UpdateCurrentExplosions.
			BaseAnimatedTile pNewTile = m_pScene.GetTilesBank().AcquireReservedTile("EXPLOSION_Gaz") as BaseAnimatedTile;
			pNewTile.SetColor(new Vector4(ConfPowers.F_SLIDE_DOWN_GAZ_COLOR_R,
										  ConfPowers.F_SLIDE_DOWN_GAZ_COLOR_G,
										  ConfPowers.F_SLIDE_DOWN_GAZ_COLOR_B,
										  ConfPowers.F_SLIDE_DOWN_GAZ_COLOR_A));
			pNewTile.SetPosition(vPosition);
			pNewTile.PlayAnimation("Appears", new BaseAnimatedTile.AnimationEndedCallback(pExplosion.StartLoop));
			m_pScene.GetRenderer().RegisterDisplayable(pNewTile, eRenderingPoolOperationType.ePoolOperationsTransparent);
			pExplosion.pTile = pNewTile;
			
			Vector2 vPos = new Vector2(vPosition.X, vPosition.Y);
			// Each cloud gets its own clone of the area model, centred on the cloud, so the
			// power's MultipleAreaEffect covers every current cloud.
			GlobalAreaEffect pEffect = GetEffectAreaModel().Clone();
			pEffect.SetCenterPosition(vPos);
			(GetEffectArea() as MultipleAreaEffect).AddAreaEffect(pEffect);
			pExplosion.pArea = pEffect;
		}

		protected void UpdateCurrentExplosions()
		{
			List<InnerExplosion> pCleanup = new List<InnerExplosion>();

			foreach(InnerExplosion pExplosion in m_pCurrentExplosions)
			{
				pExplosion.pTile.Update();

				bool bIsFinished = pExplosion.m_bIsFinished;
				if (bIsFinished)
				{
					// A finished cloud is unregistered, its tile returned and its area removed. It
					// leaves the list only after the loop, so the foreach is not disturbed.
					m_pScene.GetRenderer().UnregisterDisplayable(pExplosion.pTile, eRenderingPoolOperationType.ePoolOperationsTransparent);
					m_pScene.GetTilesBank().ReleaseReservedTile(pExplosion.pTile);
					(GetEffectArea() as MultipleAreaEffect).RemoveAreaEffect(pExplosion.pArea);
					pCleanup.Add(pExplosion);
				}
			}

			foreach (InnerExplosion p in pCleanup)
			{
				m_pCurrentExplosions.Remove(p);
			}
			pCleanup.Clear();
		}
	}
}
