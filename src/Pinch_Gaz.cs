/*
 * Throws a bottle along an arc from the bunker's power start point to the pinch point. Once it has
 * struck, it keeps spawning gas clouds at random offsets around that point until the power's
 * duration is over. GestureDetected stores the target, OnLaunch builds the curve, OnStrike arms
 * the spawn timer, and OnUpdateRunning spawns clouds and updates them. The power finishes only
 * after the last cloud is gone.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Pinch: SlideDown_Gaz's bottle thrown at the centre of the pinch, where its gas clouds gather for the power's duration.
	public class Pinch_Gaz : SlideDown_Gaz
	{
		public static readonly int I_PINCH_GAZ_SPREAD = 50;

		public Pinch_Gaz(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "Pinch_Gaz";
			m_ePower = PowerType.E_POWER_LOGISTICIAN_FIRST;
		}

		protected override bool IsFinished()
		{
			// Both conditions are needed, so clouds still alive when the duration runs out can
			// play to their end.
			return m_fPowerCurrentTime >= m_pPowerDuration.GetValue() && m_pCurrentExplosions.Count == 0;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				m_vShowScorePosition = (pGesture as PinchGesture).GetEndingPoint();
				// The target's Z copies its Y.
				m_vStartPosition = new Vector3(m_vShowScorePosition, m_vShowScorePosition.Y);
			}
		}

		protected override void OnLaunch()
		{
			m_vShootPosition = new Vector3(m_pWWIIMap.GetBunkerController().GetPosStartPower(), m_vStartPosition.Y);

			m_pBottle.SetPosition(m_vShootPosition);
			m_pScene.GetRenderer().RegisterDisplayable(m_pBottle, eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_fLaunchElapsedTime = 0.0f;

			// The chord's midpoint is pushed 30 units along its normal to bend the throw. The Z
			// part of that push is the negated Y part of the normal.
			Vector2 vNormal = new Vector2((m_vStartPosition - m_vShootPosition).X, (m_vStartPosition - m_vShootPosition).Y).Perpendicular().Normalize() * 30.0f;
			m_pBottleCurve = new QuadraticBezierCurve(m_vShootPosition, Vector3.Zero, m_vStartPosition);
			m_pBottleCurve.ChangeControlPointWithMidPointContraint(Vector3.Lerp(m_vShootPosition, m_vStartPosition, 0.5f) + new Vector3(vNormal, -vNormal.Y));
		}

		protected override void OnStrike()
		{
			m_vPosition = m_vStartPosition;
			// Starting the timer full makes the first cloud spawn on the first running update, not
			// one interval later.
			m_fTimeSinceLastExplosion = ConfPowers.F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS;
			m_fDTSinceStrike = 0.0f;
		}

		protected override void OnUpdateRunning()
		{
			m_fTimeSinceLastExplosion += m_oDeltaTime.GetTimeElapsedInSeconds();
			m_fDTSinceStrike += m_oDeltaTime.GetTimeElapsedInSeconds();

			// After the duration, spawning stops but existing clouds keep updating.
			if (m_fTimeSinceLastExplosion >= ConfPowers.F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS && m_fPowerCurrentTime < m_pPowerDuration.GetValue())
			{
				// Subtracting keeps the leftover time, so frame length doesn't shift the rhythm.
				// Example: interval 0.5 and 0.6 accumulated leave 0.1.
				m_fTimeSinceLastExplosion -= ConfPowers.F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS;
				Random pRd = new Random();
				// Random.Next excludes its upper bound, so the +1 gives offsets from -50 to 50
				// inclusive.
				Vector2 vOffset = new Vector2(pRd.Next(-I_PINCH_GAZ_SPREAD, I_PINCH_GAZ_SPREAD + 1), pRd.Next(-I_PINCH_GAZ_SPREAD, I_PINCH_GAZ_SPREAD + 1));
				CreateGazExplosion(new Vector3(new Vector2(m_vPosition.X, m_vPosition.Y) + vOffset, 0.0f));
			}
			UpdateCurrentExplosions();
			m_pBottle.Update();
		}
	}
}
