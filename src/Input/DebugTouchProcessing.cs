/*
 * Draws each touching finger's path on screen as a debug line set, one color per finger index,
 * while passing the touch list through unchanged. Process hands each finger to UpdateFinger by its
 * position in the list: a Down creates a set named "Finger" plus the index, a Move appends the
 * point converted to screen space, and an Up removes the set.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using HillsOfGloryPSM.Debug;

namespace HillsOfGloryPSM.Input {
    public class DebugTouchProcessing : ITouchProcessing {
        Vector4[] _colorTable = {
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Blue,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Red,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Green,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Cyan,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Magenta,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Lime,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Pink,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Yellow,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Orange,
            Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Purple
        };
        public DebugTouchProcessing() {

        }
        public List<InputTouchData> Process( List<InputTouchData> rawData ) {
            // Stops at the size of the color table, so fingers beyond the tenth are not drawn.
            for ( int i = 0; i < rawData.Count && i < _colorTable.GetLength( 0 ); i++ ) {
                InputTouchData fingerData = rawData[i];
                UpdateFinger( i, fingerData );
            }
            return rawData;
        }
        public void UpdateFinger( int index, InputTouchData data ) {
            string lineSetName = "Finger" + index;
            switch ( data.Status ) {
            case TouchStatus.Down:
                NewLineSet( index, lineSetName, data );
                break;
            case TouchStatus.Move:
                AddTouchPositionToLineSet( lineSetName, data );
                break;
            case TouchStatus.Up:
                DebugInfo.Lines.RemoveLineSet( lineSetName );
                break;
            }
        }
        public void NewLineSet( int index, string lineSetName, InputTouchData data ) {
            // The index picks the color, so finger 0 is blue and finger 1 red.
            DebugInfo.Lines.CreateLineSet( lineSetName, _colorTable[index] );
            AddTouchPositionToLineSet( lineSetName, data );
        }
        public void AddTouchPositionToLineSet( string lineSetName, InputTouchData data ) {
            // Input coordinates are scaled by two and the Y axis flipped, for example (0.25, 0.1)
            // becomes (0.5, -0.2).
            Vector2 pos = SpaceUtils.FromInputSpaceToScreenSpace( data.X, data.Y );
            DebugInfo.Lines.AddPointToSet( lineSetName, pos );
        }

    }
}
