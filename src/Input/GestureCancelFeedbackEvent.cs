/*
 * Wraps an AbstractGesture in an Event whose IsGlobalEvent always returns true. Clone builds a new
 * event that holds the same gesture object, not a copy of it.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM.Input
{
	public class GestureCancelFeedbackEvent : Event
	{
		AbstractGesture m_oGesture;
		public GestureCancelFeedbackEvent (AbstractGesture oGesture) 
		{
			m_oGesture = oGesture;
		}

		public override bool IsGlobalEvent()
		{
			return true;
		}
		public override Event Clone()
		{
			return new GestureCancelFeedbackEvent(m_oGesture);
		}
		public AbstractGesture GetGesture()
		{
			return m_oGesture;
		}
	}
}
