/*
 * Turns each frame's list of touches into single-finger slide events and two-finger pinch events
 * through a small state machine. Update is called once per frame and dispatches on the current
 * state: while waiting, exactly one touch starts a slide and exactly two start a pinch, and the
 * slide and pinch handlers then raise move events and track the last known positions until the
 * gesture ends. After a slide the detector waits for a new finger at once, while after a pinch it
 * waits until every finger is lifted.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM.Input {
    public class GestureTouch : ITouchDetector {
        public enum SimpleSlideState { E_WAIT_FINGER, E_CHECK_BEGIN, E_WAIT_RELEASE_FINGER, E_SLIDE, E_PINCH }
        public delegate void OnTouchEventsHandler( Vector2 pos );
        public event OnTouchEventsHandler OnTouchBegin;
        public event OnTouchEventsHandler OnTouchEnd;
        public event OnTouchEventsHandlerMove OnTouchMove;
        public delegate void OnTouchEventsHandlerMove( Vector2 pos1, Vector2 pos2 );
        public event OnTouchEventsHandlerMove OnPinchBegin;
        public event OnTouchEventsHandlerMove OnPinchMove;
        public event OnTouchEventsHandlerMove OnPinchEnd;

        /// <summary>
        /// Last known positions of the first and second finger; end events use them when the touch
        /// list no longer holds the fingers.
        /// </summary>
        float _tempFinger1X;
        float _tempFinger1Y;
        float _tempFinger2X;
        float _tempFinger2Y;

        public void TouchBegin( float x, float y ) {
            if ( OnTouchBegin != null )
                OnTouchBegin( new Vector2( x, y ) );
        }
        /// <summary>
        /// Passes the previous and the current position, not a delta.
        /// </summary>
        public void TouchMove( float oldX, float oldY, float x, float y ) {
            if ( OnTouchMove != null )
                OnTouchMove( new Vector2( oldX, oldY ), new Vector2( x, y ) );
        }
        public void TouchEnd( float x, float y ) {
            if ( OnTouchEnd != null )
                OnTouchEnd( new Vector2( x, y ) );
        }
        public void PinchBegin( float x1, float y1, float x2, float y2 ) {
            if ( OnPinchBegin != null )
                OnPinchBegin( new Vector2( x1, y1 ), new Vector2( x2, y2 ) );
        }
        public void PinchMove( float x1, float y1, float x2, float y2 ) {
            if ( OnPinchMove != null )
                OnPinchMove( new Vector2( x1, y1 ), new Vector2( x2, y2 ) );
        }
        public void PinchEnd( float x1, float y1, float x2, float y2 ) {
            if ( OnPinchEnd != null )
                OnPinchEnd( new Vector2( x1, y1 ), new Vector2( x2, y2 ) );
        }


        //configuration
        bool _considerNewFingers = false;//if set, the gesture will be valid only if just one finger is touched
        bool _considerReleasedFingers = false;//if set, the pinch ends as soon as one of its fingers is released
        /// <summary>
        /// When a pinch ends because _considerReleasedFingers saw fewer than two touches, decides
        /// whether PinchEnd is raised.
        /// </summary>
        bool _sendFeedbackOnReleasedFingers = false;
        /// <summary>
        /// When a slide ends because _considerNewFingers saw a touch count other than one, decides
        /// whether TouchEnd is raised; this includes the case where all fingers were lifted.
        /// </summary>
        bool _sendFeedbackOnNewFigners = false;
        //state
        private SimpleSlideState _currentState = SimpleSlideState.E_WAIT_FINGER;
        public GestureTouch( bool considerNewFingers, bool considerReleasedFingers, bool sendFeedbackOnNewFingers, bool sendFeedBackOnReleasedFigners ) {
            _considerNewFingers = considerNewFingers;
            _considerReleasedFingers = considerReleasedFingers;
            _sendFeedbackOnNewFigners = sendFeedbackOnNewFingers;
            _sendFeedbackOnReleasedFingers = sendFeedBackOnReleasedFigners;
        }
        public bool Update( List<InputTouchData> touchData ) {
            switch ( _currentState ) {
            case SimpleSlideState.E_WAIT_FINGER:
                // Each check needs an exact touch count, two for the pinch and one for the slide,
                // so at most one fires in a frame; any other count leaves the state waiting.
                UpdateWaitPinch( touchData );
                UpdateWaitFinger( touchData );
                break;
            case SimpleSlideState.E_WAIT_RELEASE_FINGER:
                UpdateWaitRelease( touchData );
                break;
            case SimpleSlideState.E_PINCH:
                UpdatePinchSliding( touchData );
                break;
            case SimpleSlideState.E_SLIDE:
                UpdateSliding( touchData );
                break;
            }
            return true;
        }
        public void UpdateWaitRelease( List<InputTouchData> touchData ) {
            // Entered only after a pinch ends, so a finger left down from the pinch cannot start a
            // slide until all touches are gone.
            if ( touchData.Count == 0 )
                _currentState = SimpleSlideState.E_WAIT_FINGER;
        }
        public void UpdateWaitFinger( List<InputTouchData> touchData ) {
            if ( touchData.Count != 1 ) return;
            _currentState = SimpleSlideState.E_SLIDE;
            _tempFinger1X = touchData[ 0 ].X;
            _tempFinger1Y = touchData[ 0 ].Y;
            TouchBegin( _tempFinger1X, _tempFinger1Y );
        }
        public void UpdateWaitPinch( List<InputTouchData> touchData ) {
            if ( touchData.Count != 2 ) return;
            _currentState = SimpleSlideState.E_PINCH;
            _tempFinger1X = touchData[ 0 ].X;
            _tempFinger1Y = touchData[ 0 ].Y;
            _tempFinger2X = touchData[ 1 ].X;
            _tempFinger2Y = touchData[ 1 ].Y;
            PinchBegin( _tempFinger1X, _tempFinger1Y, _tempFinger2X, _tempFinger2Y );
        }
        public void UpdatePinchSliding( List<InputTouchData> touchData ) {
            // is one of our fingers released ?
            if ( _considerReleasedFingers && touchData.Count < 2 ) {
                // With this flag set, lifting one of two pinching fingers ends the pinch at the
                // last stored positions; without it, the pinch holds until the list is empty.
                EndPinchSlide( _tempFinger1X, _tempFinger1Y, _tempFinger2X, _tempFinger2Y, _sendFeedbackOnReleasedFingers );
            }
            // are all fingers released ?
            else if ( touchData.Count == 0 ) {
                EndPinchSlide( _tempFinger1X, _tempFinger1Y, _tempFinger2X, _tempFinger2Y );
            }
            // one finger still down, keep the pinch until all are released
            else if ( touchData.Count < 2 ) {
                // The pinch stays active but neither moves nor updates stored positions while only
                // one finger is down.
                return;
            }
            // compute pinch slide
            else {
                InputTouchData f1InputData = touchData[ 0 ];
                InputTouchData f2InputData = touchData[ 1 ];
                // pinch has been release probably a special release, end the process !
                if ( ( f1InputData.Status == TouchStatus.Up && f2InputData.Status == TouchStatus.Up ) ||
                    ( f1InputData.Status == TouchStatus.Canceled && f2InputData.Status == TouchStatus.Canceled ) ) {
                    // Only a frame where both fingers are Up, or both Canceled, ends the pinch
                    // here, using the reported positions.
                    EndPinchSlide( f1InputData.X, f1InputData.Y, f2InputData.X, f2InputData.Y );
                }
                else {
                    PinchMove( f1InputData.X, f1InputData.Y, f2InputData.X, f2InputData.Y );
                    // Stored after raising the event, so a later end with an empty list reports
                    // these positions.
                    _tempFinger1X = f1InputData.X;
                    _tempFinger1Y = f1InputData.Y;
                    _tempFinger2X = f2InputData.X;
                    _tempFinger2Y = f2InputData.Y;
                }
            }
        }
        public void UpdateSliding( List<InputTouchData> touchData ) {
            // is there a new finger touching ?
            if ( _considerNewFingers && touchData.Count != 1 ) {
                // With the flag set this also catches a count of zero, so a plain release then
                // follows the feedback setting instead of always raising TouchEnd.
                EndSlide( _tempFinger1X, _tempFinger1Y, _sendFeedbackOnNewFigners );
            }
            // is the finger released ?
            else if ( touchData.Count == 0 ) {
                EndSlide( _tempFinger1X, _tempFinger1Y );
            }
            // compute slide
            else {
                // Only the first touch is read; extra fingers are ignored when _considerNewFingers
                // is off.
                InputTouchData fInputData = touchData[ 0 ];
                // slide has been release probably a special release, end the process !
                if ( fInputData.Status == TouchStatus.Up || fInputData.Status == TouchStatus.Canceled ) {
                    EndSlide( fInputData.X, fInputData.Y );
                }
                else {
                    // A finger going from (0.1, 0.2) to (0.15, 0.2) raises TouchMove with both
                    // points, then (0.15, 0.2) becomes the stored start for the next frame.
                    TouchMove( _tempFinger1X, _tempFinger1Y, fInputData.X, fInputData.Y );
                    _tempFinger1X = fInputData.X;
                    _tempFinger1Y = fInputData.Y;
                }
            }
        }

        void EndSlide( float x, float y, bool sendFeedBack = true ) {
            if ( sendFeedBack ) {
                TouchEnd( x, y );
            }
            _currentState = SimpleSlideState.E_WAIT_FINGER;
        }
        void EndPinchSlide( float x1, float y1, float x2, float y2, bool sendFeedBack = true ) {
            if ( sendFeedBack ) {
                PinchEnd( x1, y1, x2, y2 );
            }
            // Unlike EndSlide, goes to the release-waiting state rather than straight back to
            // waiting for a finger.
            _currentState = SimpleSlideState.E_WAIT_RELEASE_FINGER;
        }
        public void Term() {

        }

    }
}
