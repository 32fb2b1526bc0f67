/*
 * Records touch and pinch positions from a GestureTouch detector into one list per finger and
 * tests them against registered gestures. Touch callbacks feed finger 1 only, while pinch
 * callbacks feed both lists in step. Callbacks throttle samples to more than 0.01 s apart and cap
 * each list. Update must be called every frame. While any finger is down, it drives the show,
 * update and cancel feedback events. On the first frame after release, it runs CheckGestures and
 * then empties both records. SetInib suppresses every event without stopping recording.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;

using HillsOfGloryPSM.Input;

namespace HillsOfGloryPSM
{
	public class GestureManager : IDisposable
	{
		/// <summary>
		/// Each event is invoked directly, with no check for subscribers, so a handler must be
		/// attached before Update runs with inhibition off.
		/// </summary>
		public delegate void GestureEvent(AbstractGesture pGesture);
		public event GestureEvent 		CallbackGesture;
		public event GestureEvent 		CallbackShowFeedbackGesture;
		public event GestureEvent 		CallbackCancelFeedbackGesture;
		public event GestureEvent 		CallbackUpdateFeedbackGesture;

		private Dictionary<string,AbstractGesture>		m_mGestures;
		private bool									m_bIsInhib;

		private bool									m_bFinger1Recording;
		private bool									m_bFinger2Recording;
		private bool									m_bNeedToCheck;

		/// <summary>
		/// m_oTime measures the time since the last stored sample. m_oGestureDuration is restarted
		/// by the begin callbacks, and its elapsed time is passed to each gesture.
		/// </summary>
		private TimeManager								m_oTime;
		private TimeManager								m_oGestureDuration;

		/// <summary>
		/// Each record holds at most this value times 100 samples; for example, 3 allows 300, and
		/// the oldest sample is dropped first.
		/// </summary>
		private int										m_iVectorLengthInSecond;

		private List<Vector2>							m_vFinger1Record;
		private List<Vector2>							m_vFinger2Record;

		private	GestureTouch							m_oTouch;
		//---------------------------------------------------------------------

		public GestureManager( int iVectorLength )
		{
			m_iVectorLengthInSecond = iVectorLength;
			m_bIsInhib = false;
			m_bNeedToCheck = false;
			m_bFinger1Recording = false;
			m_bFinger2Recording = false;
			m_mGestures = new Dictionary<string, AbstractGesture>();
			m_vFinger1Record = new List<Vector2>();
			m_vFinger2Record = new List<Vector2>();
			m_oTime = new TimeManager();
			m_oTouch = new GestureTouch( true, true, false, true );
			// The detector is unregistered, and its handlers detached, in Dispose.
			AppMain.application.Input.RegisterTouchDetector(m_oTouch );
			m_oTouch.OnPinchBegin	+= PinchBeginCallBack;
			m_oTouch.OnPinchEnd		+= PinchEndCallBack;
			m_oTouch.OnPinchMove	+= PinchMoveCallBack;
			m_oTouch.OnTouchBegin	+= TouchBeginCallBack;
			m_oTouch.OnTouchEnd		+= TouchEndCallBack;
			m_oTouch.OnTouchMove	+= TouchMoveCallBack;

		}

		/// <summary>
		/// Every field is set to null here, so the manager cannot be used after disposal.
		/// </summary>
		public void Dispose()
		{
			foreach( KeyValuePair<string,AbstractGesture > gesture in m_mGestures )
			{
				gesture.Value.Dispose();
			}
			m_mGestures.Clear();
			m_mGestures = null;

			AppMain.application.Input.UnregisterTouchDetector(m_oTouch );
			m_vFinger1Record.Clear();
			m_vFinger2Record.Clear();

			m_vFinger1Record = null;
			m_vFinger2Record = null;
			m_oTime = null;
			m_oGestureDuration = null;
			m_oTouch.OnPinchBegin	-= PinchBeginCallBack;
			m_oTouch.OnPinchEnd		-= PinchEndCallBack;
			m_oTouch.OnPinchMove	-= PinchMoveCallBack;
			m_oTouch.OnTouchBegin	-= TouchBeginCallBack;
			m_oTouch.OnTouchEnd		-= TouchEndCallBack;
			m_oTouch.OnTouchMove	-= TouchMoveCallBack;
			m_oTouch = null;
		}

		/// <summary>
		/// The gesture name is the dictionary key; Dictionary.Add throws if that name is already
		/// registered.
		/// </summary>
		public void RegisterGesture( AbstractGesture pGesture )
		{
			m_mGestures.Add( pGesture.GetName(), pGesture );
		}

		/// <summary>
		/// An unknown name is ignored, and the removed gesture is not disposed.
		/// </summary>
		public void UnRegisterGesture( string sName )
		{
			if( m_mGestures.ContainsKey( sName ) )
			{
				m_mGestures.Remove( sName );
			}
		}

		public void Update()
		{
			// m_bNeedToCheck is set only by the end callbacks, so CheckGestures runs once per
			// release. Records are cleared on every idle frame, which keeps a finished path for
			// exactly one check.
			if( m_bFinger1Recording || m_bFinger2Recording  )
			{
				CheckFeedback();
			}
			else 
			{
				if( m_bNeedToCheck )
					CheckGestures();

				m_vFinger1Record.Clear();
				m_vFinger2Record.Clear();
			}

			m_bNeedToCheck = false;
		}

		public void SetInib( bool bValue )
		{
			// Records are cleared only when the value actually changes, so a path never mixes
			// samples from before and after the switch.
			if( m_bIsInhib == true && bValue == false
			 || m_bIsInhib == false && bValue == true )
			{
				m_vFinger1Record.Clear();
				m_vFinger2Record.Clear();
			}

			m_bIsInhib = bValue;		
		}

		/// <summary>
		/// This acts as a per-gesture state machine. A first positive CheckFeedback sends show, a
		/// positive while already shown sends update, and a negative while shown sends cancel. The
		/// flag changes even while inhibited. CheckFeedback may be evaluated up to three times for
		/// each gesture per frame.
		/// </summary>
		public void CheckFeedback()
		{
			foreach( KeyValuePair<string,AbstractGesture > gesture in m_mGestures )
			{
				if ( gesture.Value.GetFeedbackEventSent() == false && gesture.Value.CheckFeedback( m_vFinger1Record, m_vFinger2Record, m_oGestureDuration.GetTimeElapsedInSeconds() ) == true )
				{
					if( m_bIsInhib == false )
					{
					CallbackShowFeedbackGesture(gesture.Value );
					}
					gesture.Value.SetFeedbackEventSent( true );
				}
				else if ( gesture.Value.GetFeedbackEventSent() == true && gesture.Value.CheckFeedback( m_vFinger1Record, m_vFinger2Record, m_oGestureDuration.GetTimeElapsedInSeconds() ) == false )
				{
					if( m_bIsInhib == false )
					{
					CallbackCancelFeedbackGesture(gesture.Value );
					}
					gesture.Value.SetFeedbackEventSent( false );
				}
				else if ( gesture.Value.GetFeedbackEventSent() == true && gesture.Value.CheckFeedback( m_vFinger1Record, m_vFinger2Record, m_oGestureDuration.GetTimeElapsedInSeconds() ) == true )
				{
					if( m_bIsInhib == false )
					{
					CallbackUpdateFeedbackGesture(gesture.Value );
					}
				}
			}
		}

		/// <summary>
		/// Feedback is cancelled on every registered gesture, not only the one that matched.
		/// </summary>
		private void ResetFeedBack( AbstractGesture pGesture )
		{
			foreach( KeyValuePair<string,AbstractGesture > gesture in m_mGestures )
			{
				if( m_bIsInhib == false )
				{
				CallbackCancelFeedbackGesture(gesture.Value );
				}
				gesture.Value.SetFeedbackEventSent( false );
			}
		}

		/// <summary>
		/// Every gesture that scores exactly 1.0 raises CallbackGesture, so several may fire from
		/// one path; pGestureOk keeps the last one. Records are cleared and feedback is reset only
		/// if at least one gesture matched.
		/// </summary>
		public void CheckGestures()
		{
			AbstractGesture pGestureOk = null;
			foreach( KeyValuePair<string,AbstractGesture > gesture in m_mGestures )
			{
				if ( gesture.Value.CheckGesture( m_vFinger1Record, m_vFinger2Record, m_oGestureDuration.GetTimeElapsedInSeconds() ) == 1.0f )
				{
					pGestureOk = gesture.Value;
					if( m_bIsInhib == false )
					{
						CallbackGesture(pGestureOk);
					}
				}
			}
			if( pGestureOk != null )
			{
				m_vFinger1Record.Clear();
				m_vFinger2Record.Clear();
				ResetFeedBack( pGestureOk );
			}
		}

		public void TouchBeginCallBack( Vector2 vPosition )
		{

			// Every callback converts positions the same way, so all recorded samples share the
			// coordinate space returned by FromScreen.
			vPosition = AppMain.application.Graphic.FromScreen( new Vector2(vPosition.X,vPosition.Y)+Vector2.One*0.5f  );
			m_bFinger1Recording = true;
			// Inside this branch, a begin that comes too soon after the last sample stores nothing
			// and leaves both timers running.
			if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
			{
				if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100 )
					m_vFinger1Record.RemoveAt(0);
				m_vFinger1Record.Add( vPosition );
				m_oTime = new TimeManager();
				m_oGestureDuration = new TimeManager();
			}
		}

		public void TouchMoveCallBack( Vector2 vOldPosition, Vector2 vNewPosition )
		{
			vOldPosition = AppMain.application.Graphic.FromScreen( new Vector2(vOldPosition.X,vOldPosition.Y)+Vector2.One*0.5f  );
			vNewPosition = AppMain.application.Graphic.FromScreen( new Vector2(vNewPosition.X,vNewPosition.Y)+Vector2.One*0.5f  );
			if( m_bFinger1Recording )
			{
				if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
				{
					if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100 )
						m_vFinger1Record.RemoveAt(0);
					m_vFinger1Record.Add( vNewPosition );
					m_oTime = new TimeManager();
				}
			}
		}

		public void TouchEndCallBack( Vector2 vPosition )
		{
			vPosition = AppMain.application.Graphic.FromScreen( new Vector2(vPosition.X,vPosition.Y)+Vector2.One*0.5f  );
			if( m_bFinger1Recording )
			{
				if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
				{
					if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100 )
						m_vFinger1Record.RemoveAt(0);
					m_vFinger1Record.Add( vPosition );
					m_oTime = new TimeManager();
				}
				// A check is requested only if a touch was actually being recorded.
				m_bNeedToCheck = true;
			}
			m_bFinger1Recording = false;
		}

		public void PinchBeginCallBack( Vector2 vPosition1, Vector2 vPosition2 )
		{
			vPosition1 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition1.X,vPosition1.Y)+Vector2.One*0.5f  );
			vPosition2 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition2.X,vPosition2.Y)+Vector2.One*0.5f  );
			// A pinch discards any single-touch samples already in finger 1, so a pinch path
			// starts from the two pinch points.
			m_vFinger1Record.Clear();
			m_vFinger2Record.Clear();
			m_bFinger1Recording = true;
			m_bFinger2Recording = true;
			if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
			{
				if( m_vFinger2Record.Count >= m_iVectorLengthInSecond *100  )
					m_vFinger2Record.RemoveAt(0);
				if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100  )
					m_vFinger1Record.RemoveAt(0);
				m_vFinger1Record.Add( vPosition1 );
				m_vFinger2Record.Add( vPosition2 );

				m_oTime = new TimeManager();
				m_oGestureDuration = new TimeManager();
			}
		}

		void PinchMoveCallBack( Vector2 vPosition1, Vector2 vPosition2 )
		{
			vPosition1 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition1.X,vPosition1.Y)+Vector2.One*0.5f  );
			vPosition2 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition2.X,vPosition2.Y)+Vector2.One*0.5f  );
			// Samples are added to both lists together, so index k of each list belongs to the
			// same moment.
			if( m_bFinger2Recording )
			{
				if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
				{
					if( m_vFinger2Record.Count >= m_iVectorLengthInSecond *100  )
						m_vFinger2Record.RemoveAt(0);
					if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100  )
						m_vFinger1Record.RemoveAt(0);
					m_vFinger1Record.Add( vPosition1 );
					m_vFinger2Record.Add( vPosition2 );
					m_oTime = new TimeManager();
				}
			}
		}

		public void PinchEndCallBack( Vector2 vPosition1, Vector2 vPosition2 )
		{
			vPosition1 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition1.X,vPosition1.Y)+Vector2.One*0.5f  );
			vPosition2 = AppMain.application.Graphic.FromScreen( new Vector2(vPosition2.X,vPosition2.Y)+Vector2.One*0.5f  );
			if( m_bFinger2Recording )
			{

				if( m_oTime.GetTimeElapsedInSeconds() > 0.01f )
				{
					if( m_vFinger2Record.Count >= m_iVectorLengthInSecond *100 )
						m_vFinger2Record.RemoveAt(0);
					if( m_vFinger1Record.Count >= m_iVectorLengthInSecond *100 )
						m_vFinger1Record.RemoveAt(0);
					m_vFinger1Record.Add( vPosition1 );
					m_vFinger2Record.Add( vPosition2 );
					m_oTime = new TimeManager();
				}
				m_bNeedToCheck = true;
			}
			// Ending a pinch stops both fingers, so Update moves to its check branch on the next
			// frame.
			m_bFinger2Recording = false;
			m_bFinger1Recording = false;
		}

		public int GetVectorLengthInSecond()
		{
			return m_iVectorLengthInSecond;
		}

		/// <summary>
		/// Lowering the value does not trim existing records. Each new sample removes one and adds
		/// one, so a longer list keeps its length.
		/// </summary>
		public void SetVectorLengthInSecond( int iVectorLength )
		{
			m_iVectorLengthInSecond = iVectorLength;
		}


	}
}
