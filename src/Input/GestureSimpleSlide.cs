using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace HillsOfGloryPSM.Input
{
	public class GestureSimpleSlide : ITouchDetector
	{
		public delegate void OnSlideEventsHandler(float x, float y);
		public delegate void OnSlideEventsHandlerMove(float x, float y, float deltaX, float deltaY);


		public event OnSlideEventsHandler OnSlideBegin;
		public event OnSlideEventsHandlerMove OnSlideMove;
		public event OnSlideEventsHandler OnSlideEnd;

		public void SlideBegin(float x, float y)
		{
			if(OnSlideBegin != null)
				OnSlideBegin(x, y);
		}

		public void SlideMove(float x, float y, float deltaX, float deltaY)
		{
			if(OnSlideMove != null)
				OnSlideMove(x, y, deltaX, deltaY);
		}

		public void SlideEnd(float x, float y)
		{
			if(OnSlideEnd != null)
				OnSlideEnd(x, y);
		}


		double _minSqrMoveDistante = 0.0025;

		bool _ignoreOtherFingersInSlide = false;

		public GestureSimpleSlide(double moveDistance, bool ignoreOtherFingersInSlide = false)
		{
			// Squared to compare against the squared length without a square root; moveDistance
			// 0.05 gives 0.0025.
			_minSqrMoveDistante = moveDistance * moveDistance;
			_ignoreOtherFingersInSlide = ignoreOtherFingersInSlide;
		}

		//staff for finite state automat
		#region State

		public enum SimpleSlideState
		{
			E_WAIT_FINGER = 0,
			E_CHECK_BEGIN = 1,
			E_SLIDE = 2,
		}

		SimpleSlideState _currentState = SimpleSlideState.E_WAIT_FINGER;

		public bool Update(List<InputTouchData> touchData)
		{
			switch(_currentState)
			{
			case SimpleSlideState.E_WAIT_FINGER:
				UpdateWaitFinger(touchData);
				break;
			case SimpleSlideState.E_CHECK_BEGIN:
				CheckSlideBegin(touchData);
				break;
			case SimpleSlideState.E_SLIDE:
				UpdateSliding(touchData);
				break;
			}

			return true;
		}

		#endregion

		//fingers start position
		float _tempFingerX;
		float _tempFingerY;

		//state: wait first finger participate in slide
		public void UpdateWaitFinger(List<InputTouchData> touchData)
		{

			if(touchData.Count != 1)
				return;

			// Any status, not only Down, starts tracking; this frame's position becomes the
			// reference for the begin threshold.
			_currentState = SimpleSlideState.E_CHECK_BEGIN;

			_tempFingerX = touchData[0].X;
			_tempFingerY = touchData[0].Y;
		}

		//state: test first finger length become greater then _minMoveDistance. If yes - slide start
		public void CheckSlideBegin(List<InputTouchData> touchData)
		{
			//we resive slide only if in that moment established only one finger
			if(touchData.Count != 1)
			{
				// The next single-finger frame records a fresh start point.
				_currentState = SimpleSlideState.E_WAIT_FINGER;
				return;
			}

			InputTouchData sl = touchData[0];

			float sqrLength = (sl.X - _tempFingerX) * (sl.X - _tempFingerX) + (sl.Y - _tempFingerY) * (sl.Y - _tempFingerY);
			// Strictly greater, so a move of exactly moveDistance does not start a slide.
			if(sqrLength > _minSqrMoveDistante) //move leanth greater than minLength 
			{
				// Begin is reported at the first recorded point, then the first move carries the
				// whole delta from it.
				SlideBegin(_tempFingerX, _tempFingerY);

				_currentState = SimpleSlideState.E_SLIDE;

				float deltaX = sl.X - _tempFingerX;
				float deltaY = sl.Y - _tempFingerY;

				// notify of first move chage
				SlideMove(sl.X, sl.Y, deltaX, deltaY);

				// From here deltas are per frame, measured from the previous position.
				_tempFingerX = sl.X;
				_tempFingerY = sl.Y;
			}
		}

		//state: slide updates while hold one finger
		public void UpdateSliding(List<InputTouchData> touchData)
		{
			//if we have more then one finger, or zero
			if(!_ignoreOtherFingersInSlide && touchData.Count != 1)
			{
				// Ends at the last tracked position, since no single finger can be read.
				EndSlide(_tempFingerX, _tempFingerY);
				return;
			}

			// Still needed when other fingers are ignored, because the check above is skipped and
			// touchData[0] would throw on an empty list.
			if(touchData.Count == 0)
			{
				EndSlide(_tempFingerX, _tempFingerY);
				return;
			}

			//we have only one finger
			InputTouchData sl = touchData[0];

			// Ends at the release point without a final move event.
			if((sl.Status == TouchStatus.Up) || (sl.Status == TouchStatus.Canceled))
			{
				EndSlide(sl.X, sl.Y);
				return;
			}

			float deltaX = sl.X - _tempFingerX;
			float deltaY = sl.Y - _tempFingerY;

			//linear dependece
			SlideMove(sl.X, sl.Y, deltaX, deltaY);

			_tempFingerX = sl.X;
			_tempFingerY = sl.Y;
		}

		void EndSlide(float x, float y)
		{
			SlideEnd(x, y);
			_currentState = SimpleSlideState.E_WAIT_FINGER;
		}

		public void Term()
		{
			//do nothing
		}
	}
}
