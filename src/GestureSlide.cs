/*
 * Exposes slide begin, move and end as static, parameterless events that fire only when code calls
 * the matching method, since Update ignores its touches.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using HillsOfGloryPSM.Input;


namespace HillsOfGloryPSM
{
	public class GestureSlide : ITouchDetector
	{
		public delegate void OnSlideEventsHandler();

		/// <summary>
		/// Static, so handlers are shared across all instances.
		/// </summary>
		public static event OnSlideEventsHandler OnSlideBegin;
		public static event OnSlideEventsHandler OnSlideMove;
		public static event OnSlideEventsHandler OnSlideEnd;

		public void SlideBegin()
		{
			if(OnSlideBegin != null)
				OnSlideBegin();
		}

		public void SlideMove()
		{
			if(OnSlideMove != null)
				OnSlideMove();
		}

		public void SlideEnd()
		{
			if(OnSlideEnd != null)
				OnSlideEnd();
		}

		//slide
		public GestureSlide()
		{
		}

		public void Init()
		{
		}

		public bool Update(List<InputTouchData> touchData)
		{
			// Never reads touchData, so an empty or null list is accepted.
			return true;
		}



		//implemet destructor
		public void Term()
		{
		}
	}
}
