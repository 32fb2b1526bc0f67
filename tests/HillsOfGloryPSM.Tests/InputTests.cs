/*
 * Drives touch input through the application's InputManager. A theory replays scripted finger
 * paths and checks which single gesture, if any, the GestureManager reports. A fact checks that a
 * touch detector can unregister itself while touches are dispatched. Each loop calls
 * SystemEvents.CheckEvents, then Input.Update, then the gesture update, so a frame's events reach
 * the input manager before gestures read it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using HillsOfGloryPSM.Input;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class InputTests
	{

		/// <summary>
		/// The two-finger cases join a finger 0 and a finger 1 script. Pinch moves the fingers from
		/// 80 apart (280 and 360) to 320 apart (160 and 480). Long press keeps the finger still and
		/// passes 30 where the others pass 0. Any other name, here the too-short slide, moves 120
		/// pixels (600 to 480) where "slide down" moves 350, and must yield nothing.
		/// </summary>
		private static string Script(string sCase)
		{
			switch(sCase)
			{
			case "tap":
				return TestGame.Finger(0, new Vector2(320, 480), new Vector2(320, 480), 3, 0);
			case "slide down":
				return TestGame.Finger(0, new Vector2(320, 700), new Vector2(320, 350), 8, 0);
			case "horizontal slide":
				return TestGame.Finger(0, new Vector2(150, 480), new Vector2(490, 480), 8, 0);
			case "long press":
				return TestGame.Finger(0, new Vector2(320, 480), new Vector2(320, 480), 1, 30);
			case "pinch":
				return TestGame.Finger(0, new Vector2(280, 480), new Vector2(160, 480), 8, 0) + TestGame.Finger(1, new Vector2(360, 480), new Vector2(480, 480), 8, 0);
			case "double slide down":
				return TestGame.Finger(0, new Vector2(250, 700), new Vector2(250, 350), 8, 0) + TestGame.Finger(1, new Vector2(390, 700), new Vector2(390, 350), 8, 0);
			default:
				return TestGame.Finger(0, new Vector2(320, 600), new Vector2(320, 480), 8, 0);
			}
		}

		// The script goes through the stand-in's Touch, InputManager (ReorderTouchInput), GestureManager's GestureTouch
		// and the gestures WWIILevel registers, one frame per ~16 ms as the gestures time themselves with Stopwatch.
		[Theory]
		[InlineData("tap", "SingleTap")]
		[InlineData("slide down", "SingleSlideDown")]
		[InlineData("horizontal slide", "SingleSlideHorizontal")]
		[InlineData("long press", "SingleLongPress")]
		[InlineData("pinch", "Pinch")]
		[InlineData("double slide down", "DoubleSlideDown")]
		[InlineData("slide down too short", "")]
		public void TouchScript_IsRecognisedByItsGestureOnly(string sCase, string sExpected)
		{
			TestGame.Start();
			GestureManager pGestures = new GestureManager(2);
			pGestures.RegisterGesture(new SingleTapGesture());
			pGestures.RegisterGesture(new SingleSlideDownGesture());
			pGestures.RegisterGesture(new SingleLongPressGesture());
			pGestures.RegisterGesture(new SingleHorizontalGesture());
			pGestures.RegisterGesture(new SingleSlideUpGesture());
			pGestures.RegisterGesture(new PinchGesture());
			pGestures.RegisterGesture(new DoubleSlideDownGesture());
			List<string> oRecognised = new List<string>();
			// Names are joined with commas, so two recognitions, or a gesture firing twice, would
			// fail the comparison with the one expected name.
			pGestures.CallbackGesture += delegate(AbstractGesture pGesture) { oRecognised.Add(pGesture.GetName()); };
			pGestures.CallbackShowFeedbackGesture += delegate(AbstractGesture pGesture) { };
			pGestures.CallbackCancelFeedbackGesture += delegate(AbstractGesture pGesture) { };
			pGestures.CallbackUpdateFeedbackGesture += delegate(AbstractGesture pGesture) { };

			TestGame.Touch(Script(sCase));
			// 40 frames of about 16 ms each, roughly 0.64 s, give every script time to finish
			// before the result is read.
			for(int i = 0; i < 40; i++)
			{
				Thread.Sleep(16);
				SystemEvents.CheckEvents();
				AppMain.application.Input.Update();
				pGestures.Update();
			}
			pGestures.Dispose();

			Assert.Equal(sExpected, string.Join(",", oRecognised));
		}

		private class Detector : ITouchDetector
		{
			public int m_iUpdates;
			public int m_iTerms;
			public bool m_bUnregisterOnTouch;

			public bool Update(List<InputTouchData> oTouches)
			{
				m_iUpdates++;
				if(m_bUnregisterOnTouch && oTouches.Count > 0)
					AppMain.application.Input.UnregisterTouchDetector(this);
				return true;
			}

			public void Term()
			{
				m_iTerms++;
			}
		}

		// A detector that unregisters itself while touches are dispatched is ended once and no longer updated; the others go on.
		[Fact]
		public void Detector_UnregisteringDuringDispatch_IsTermedAndOthersStillUpdated()
		{
			TestGame.Start();
			// The raw script is frame, position and event: the finger is down at (480, 272) on
			// frame 0 and up on frame 3.
			Detector pLeaving = new Detector { m_bUnregisterOnTouch = true };
			Detector pStaying = new Detector();
			AppMain.application.Input.RegisterTouchDetector(pLeaving);
			AppMain.application.Input.RegisterTouchDetector(pStaying);
			TestGame.Touch("0 480 272 Down\n3 480 272 Up\n");
			for(int i = 0; i < 5; i++)
			{
				SystemEvents.CheckEvents();
				AppMain.application.Input.Update();
			}
			// pStaying is removed by hand because the application is shared through
			// AppMain.application and would otherwise keep it.
			AppMain.application.Input.UnregisterTouchDetector(pStaying);

			// pLeaving already sees a touch on its first update and removes itself there, so it is
			// updated and termed once; pStaying goes through all 5 updates.
			Assert.Equal(1, pLeaving.m_iUpdates);
			Assert.Equal(1, pLeaving.m_iTerms);
			Assert.Equal(5, pStaying.m_iUpdates);
		}
	}
}
