using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace HillsOfGloryPSM.Input {
    //its purpose is to be used as a filter to make sure that the order of inputs is respected between the frames
    public class ReorderTouchInput : ITouchProcessing {
        private List<InputTouchData> _lastOrderedTouchData = null;
        public ReorderTouchInput() {

        }
        public List<InputTouchData> Process( List<InputTouchData> rawData ) {
            //first frame: initialize lastFrame
            if ( _lastOrderedTouchData == null || _lastOrderedTouchData.Count == 0 ) {
                // Stored as a copy so that later changes to the caller's list do not alter the
                // remembered order.
                _lastOrderedTouchData = new List<InputTouchData>( rawData );
                return rawData;
            }

            //are fingers released in this frame ?
            if ( rawData.Count == 0 ) {
                // Resetting to null makes the next non-empty frame count as a first frame.
                _lastOrderedTouchData = null;
                return rawData;
            }
            //clear the touches in release state of the last update, those fingers have been released in RAW Data by PSM Library - those states will be replace after this frame
            ClearLastFrameData();

            //find new touches and save them aside
            List<InputTouchData> newTouchDatas = FindAndRemoveNewInputs( rawData );
            // After removing new Down touches from this frame and Up touches from the last, every
            // remaining touch must pair one to one.
            if ( rawData.Count != _lastOrderedTouchData.Count ) {
                // raw data and last ordered inputs should be equal after removing the new inputs and the released inputs
                throw new ArgumentOutOfRangeException("Problem in reordering inputs, should have the same number of inputs after removing the last update touches up and the new up");
            }
            //changing size ?
            bool increaseIndex = rawData.Count > _lastOrderedTouchData.Count;

            //now reorder the touches in order to be similar to _lastOrderedTouchData

            //init usedTouch
            int[]         rawDataTouchMapping   = new int[ rawData.Count ];
            List<InputTouchData> orderedTouchDatas = new List<InputTouchData>();
            int             i;
            InputTouchData t;
            // Greedy matching: each previous touch, in its stored order, takes the nearest
            // remaining raw touch. Earlier fingers therefore win ties of proximity, and the output
            // keeps the previous frame's indices.
            for ( i = 0; i < _lastOrderedTouchData.Count; i++ ) {
                t = _lastOrderedTouchData[i];
                int indexBestMatch = FindClosestResultForTouch( t, rawData );
                orderedTouchDatas.Add( rawData[indexBestMatch] );
                // Removing the match stops one raw touch from being assigned twice. This empties
                // the caller's list in place.
                rawData.RemoveAt( indexBestMatch );
            }

            //needed for the first frames (before the last update has been released), we must be still able to reorder inputs, so we add the new states just before beging processed ...
            //hack in the order but should not break too much too much stuff
            foreach ( InputTouchData t2 in newTouchDatas ) {
                // New touches go last, so existing fingers keep their indices.
                orderedTouchDatas.Add( t2 );
            }
            //copy the vector we want to use, it is the original vector that we want to use in the next frame
            _lastOrderedTouchData.Clear();
            _lastOrderedTouchData = orderedTouchDatas;

            return orderedTouchDatas;
        }

        /// <summary>
        /// Touches released last frame no longer appear in this frame's raw data, so they cannot be
        /// matched.
        /// </summary>
        protected void ClearLastFrameData() {
            for ( int i = 0; i < _lastOrderedTouchData.Count; ) {
                InputTouchData t = _lastOrderedTouchData[i];
                if ( t.Status == TouchStatus.Up ) {
                    t = null;
                    _lastOrderedTouchData.RemoveAt( i );
                }
                else {
                    i++;
                }
            }
        }

        /// <summary>
        /// rawData must be non-empty. On equal distances the lower index is kept because the
        /// comparison is strict.
        /// </summary>
        protected int FindClosestResultForTouch( InputTouchData touch, List<InputTouchData> rawData ) {
            //init to the first element
            float smallestDistance = GetSquareDistanceBetweenTouches( touch, rawData[0] );
            int   indexBestMatch   = 0;
            for ( int i = 1; i < rawData.Count; i++ ) {
                InputTouchData t2       = rawData[i];
                float          distance = GetSquareDistanceBetweenTouches( touch, t2 );
                if ( distance < smallestDistance ) {
                    smallestDistance = distance;
                    indexBestMatch   = i;
                }
            }
            return indexBestMatch;
        }
        private List<InputTouchData> FindAndRemoveNewInputs( List<InputTouchData> rawData ) {
            List<InputTouchData> output = new List<InputTouchData>();
            // The index only advances when nothing was removed, because RemoveAt shifts later
            // items down.
            for ( int i = 0; i < rawData.Count; ) {
                InputTouchData t = rawData[i];
                if ( t.Status == TouchStatus.Down ) {
                    output.Add( t );
                    rawData.RemoveAt( i );
                }
                else {
                    i++;
                }
            }
            return output;
        }
        protected float GetSquareDistanceBetweenTouches( InputTouchData touch0, InputTouchData touch1 ) {
            // Squared distance keeps the same ordering without a square root. For example, (0,0)
            // to (3,4) gives 25.
            return ( touch0.X - touch1.X )*( touch0.X - touch1.X ) + ( touch0.Y - touch1.Y )*( touch0.Y - touch1.Y );
        }
    }
}
