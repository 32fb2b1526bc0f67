/*
 * Input definitions: single-bit masks for mouse and gamepad buttons, plus interfaces for
 * per-update touch detection and for transforming raw touch lists.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

/// <summary>
/// Each button is one bit (1, 2, 4, 8, 16), so held buttons combine with OR and are tested with
/// AND; eNoButton is the empty mask.
/// </summary>
public enum MouseButtons
{
    eNoButton = 0,
    eMouseButton1 = 1 << 0,
    eMouseButton2 = 1 << 1,
    eMouseButton3 = 1 << 2,
    eMouseButton4 = 1 << 3,
    eMouseButton5 = 1 << 4,
}

namespace HillsOfGloryPSM
{
    namespace Input
    {
        public interface ITouchDetector
        {
            /// <summary>
            /// Specific update
            /// </summary>
            /// <param name="touchDataList">the list of event</param>
            bool Update(List<InputTouchData> touchDataList);

            /// <summary>
            /// To call if the object is destroyed
            /// </summary>
            void Term();
        }



        /// <summary>
        /// Input and output share the List&lt;InputTouchData&gt; type, so the result of one
        /// processor can be passed to another.
        /// </summary>
        public interface ITouchProcessing
        {

            /// <summary>
            /// process raw touch data
            /// </summary>
            /// <returns>processed touch data</returns>
            List<InputTouchData> Process(List<InputTouchData> rawData);

        }

        /// <summary>
        /// One bit per button, 0x1 to 0x2000, fourteen in all; Left held with Cross is 0x81.
        /// Without the Flags attribute, ToString on a combination prints the number rather than the
        /// names.
        /// </summary>
        public enum InputGamePadState
        {
            Left = 0x00000001,
            Up = 0x00000002,
            Right = 0x00000004,
            Down = 0x00000008,
            Square = 0x00000010,
            Triangle = 0x00000020,
            Circle = 0x00000040,
            Cross = 0x00000080,
            Start = 0x00000100,
            Select = 0x00000200,
            L = 0x00000400,
            R = 0x00000800,
            AnalogLeft = 0x00001000,
            AnalogRight = 0x00002000,
        }

    }
}
