using System.Collections.Generic;
using Sce.PlayStation.Core.Input;

namespace HillsOfGloryPSM.Input
{
	// Reads the touch screen once a frame (Application.Frame), keeps the fingers in a stable order (ReorderTouchInput)
	// and hands the list to every registered ITouchDetector (GestureManager's GestureTouch, the UI scenes).
	// The debug console switches the touch trace (DebugTouchProcessing) in and out of the chain.
	public class InputManager
	{
		/// <summary>
		/// ReorderTouchInput runs first, and the debug trace is appended after it, so the trace
		/// sees reordered touches.
		/// </summary>
		private List<ITouchProcessing>	m_oTouchProcessings	= new List<ITouchProcessing>();
		private List<ITouchDetector>	m_oTouchDetectors	= new List<ITouchDetector>();
		private DebugTouchProcessing	m_pDebugTouches		= null;

		public InputManager()
		{
			m_oTouchProcessings.Add(new ReorderTouchInput());
		}

		public void Update()
		{
			List<InputTouchData> oTouches = new List<InputTouchData>();
			foreach(TouchData oData in Touch.GetData(0))
			{
				oTouches.Add(new InputTouchData(oData));
			}
			foreach(ITouchProcessing pProcessing in m_oTouchProcessings)
			{
				oTouches = pProcessing.Process(oTouches);
			}
			// A detector may register or unregister detectors while it reacts
			foreach(ITouchDetector pDetector in m_oTouchDetectors.ToArray())
			{
				// Skips detectors removed earlier in this frame. Detectors added during the loop
				// start next frame.
				if(m_oTouchDetectors.Contains(pDetector))
				{
					pDetector.Update(oTouches);
				}
			}
		}

		public void SwitchTouchDebug()
		{
			if(m_pDebugTouches == null)
			{
				m_pDebugTouches = new DebugTouchProcessing();
				m_oTouchProcessings.Add(m_pDebugTouches);
			}
			else
			{
				m_oTouchProcessings.Remove(m_pDebugTouches);
				m_pDebugTouches = null;
			}
		}

		public void RegisterTouchDetector(ITouchDetector pDetector)
		{
			m_oTouchDetectors.Add(pDetector);
		}

		public void UnregisterTouchDetector(ITouchDetector pDetector)
		{
			m_oTouchDetectors.Remove(pDetector);
			// Term runs even if pDetector was not registered.
			pDetector.Term();
		}
	}
}
