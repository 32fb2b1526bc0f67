/*
 * Wraps an AbstractGesture in an Event that always reports itself as global. Clone creates a new
 * event that shares the same gesture instance.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM.Input
{
	public class GestureEvent : Event
	{
		AbstractGesture m_oGesture;
		public GestureEvent (AbstractGesture oGesture) 
		{
			m_oGesture = oGesture;
		}

		public override bool IsGlobalEvent()
		{
			return true;
		}
		public override Event Clone()
		{
			return new GestureEvent(m_oGesture);
		}
		public AbstractGesture GetGesture()
		{
			return m_oGesture;
		}
	}
}
