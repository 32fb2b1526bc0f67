/*
 * Keeps Tap_Tesla's strike but takes its position from a pinch. A gesture is accepted only while
 * the power is idle, and the pinch's ending point becomes m_vGesturePosition.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Pinch: Tap_Tesla's bolt and electrified floor, struck at the centre of the pinch.
	public class Pinch_Electricity : Tap_Tesla
	{
		public Pinch_Electricity(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "Pinch_Electricity";
			m_ePower = PowerType.E_POWER_LOGISTICIAN_FIRST;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				m_vGesturePosition = (pGesture as PinchGesture).GetEndingPoint();
			}
		}
	}
}
