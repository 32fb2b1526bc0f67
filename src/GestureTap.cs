using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using System.Diagnostics;
using HillsOfGloryPSM.Input;


namespace HillsOfGloryPSM
{
	/// <summary>
	/// Base Class implements logic for cross tap manipulation type
	/// </summary>
	public class GestureTap : ITouchDetector
	{

		public delegate void OnTapEventHander(float x, float y);
		public event OnTapEventHander OnGestureTap;

		public void Tap(float x, float y)
		{
			if(OnGestureTap != null)
				OnGestureTap(x, y);
		}

		double _maxTimeTap = 0.3;
		/// <summary>
		/// Holds a squared distance so the move check needs no square root.
		/// </summary>
		double _maxSqrMoveDistante = 0.2;

		/// <summary>
		/// maxTimeTap is in seconds, compared with the stopwatch milliseconds divided by 1000.
		/// </summary>
		public GestureTap(double maxTimeTap, double moveDistance)
		{
			_maxTimeTap = maxTimeTap;

			// Squared here to match the squared length in TapTesting; moveDistance 0.05 gives
			// 0.0025.
			_maxSqrMoveDistante = moveDistance * moveDistance;
		}

		float _tapXStart;
		float _tapYStart;

		Stopwatch timer = null;


		#region State

		/// <summary>
		/// State for gsm, difine what we recieve from base medhods
		/// </summary>
		private enum TapState
		{
			E_IDLE = 0,
			E_TAPTESTING = 1,
		}

		TapState _currentState = TapState.E_IDLE;

		public bool Update(List<InputTouchData> touchData)
		{
			switch(_currentState)
			{
			case TapState.E_IDLE:
				CheckTapCondition(touchData);
				break;
			case TapState.E_TAPTESTING:
				TapTesting(touchData);
				break;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Check staztup conditions
		/// </summary>
		public void CheckTapCondition(List<InputTouchData> touchDataList)
		{
			//we resive slide only if in that moment established only one finger
			if(touchDataList.Count != 1)
				return;

			InputTouchData sl = touchDataList[0];
			// Only a Down starts a test, so a finger already held when the state returns to idle
			// never becomes a tap.
			if(sl.Status == TouchStatus.Down)
			{
				StartTap(sl);
			}
		}

		public void StartTap(InputTouchData touchData)
		{
			timer = new Stopwatch();
			timer.Start();
			_currentState = TapState.E_TAPTESTING;

			_tapXStart = touchData.X;
			_tapYStart = touchData.Y;

		}
		public void StopTap()
		{
			// Assumes a running timer; it is only reached from E_TAPTESTING, which StartTap
			// entered after creating one.
			timer.Stop();
			timer = null;
			_currentState = TapState.E_IDLE;
		}

		public void TapTesting(List<InputTouchData> touchDataList)
		{
			//if we have more then one finger, or zero
			if(touchDataList.Count != 1)
			{
				StopTap();
				return;
			}

			//check for max tap time
			double deltatime = timer.ElapsedMilliseconds / 1000.0;
			// Checked before the Up test, so a release after maxTimeTap gives no tap.
			if(deltatime > _maxTimeTap)
			{
				StopTap();
				return;
			}

			//check for move
			InputTouchData sl = touchDataList[0];

			//linear dependece
			float sqrLength = (sl.X - _tapXStart) * (sl.X - _tapXStart) + (sl.Y - _tapYStart) * (sl.Y - _tapYStart);
			if(sqrLength > _maxSqrMoveDistante)
			{
				StopTap();
				return;
			}

			// check for tap
			if(sl.Status == TouchStatus.Up)
			{
				// Reports the press position, not the release point.
				Tap(_tapXStart, _tapYStart);
				StopTap();
				return;
			}
		}

		//implemet destructor
		public void Term()
		{
			if(timer != null)
				timer = null;

			// Drops every subscribed handler.
			OnGestureTap = null;
		}
	}
}
