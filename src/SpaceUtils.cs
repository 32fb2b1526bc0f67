using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM {
    /// <summary>
    /// Input and screen space share the same center and differ by a factor of 2, with y negated.
    /// Input y also has the opposite sign of pixel y, while screen and pixel y run the same way.
    /// </summary>
    public static class SpaceUtils {
        /// <summary>
        /// Read on every call, so the conversions follow the current renderer display size.
        /// </summary>
        static int ScreenWidth {
            get { return Renderer.DisplayWidth; }
        }
        static int ScreenHeight {
            get { return Renderer.DisplayHeight; }
        }

        /***************** Coordinate Conversions ******************/

        /********** CONVERSIONS FROM INPUT SPACE ***********/
        //from input space to screen space
        public static Vector2 FromInputSpaceToScreenSpace( float x, float y ) {
            // Example: input (0.25, 0.25) gives screen (0.5, -0.5).
            return new Vector2( 2.0f*x, -2.0f*y );
        }
        //from input space to screen space
        public static Vector2 FromInputSpaceToScreenSpace( Vector2 inputSpacePos ) {
            return FromInputSpaceToScreenSpace( inputSpacePos.X, inputSpacePos.Y );
        }

        /********** CONVERSIONS TOWARDS INPUTSPACE *********/
        //from screen space to input space
        public static Vector2 FromScreenSpaceToInputSpace( float x, float y ) {
            return new Vector2( x/2.0f, -y/2.0f );
        }

        //from screen space to input space
        public static Vector2 FromScreenSpaceToInputSpace( Vector2 screenSpacePos ) {
            return FromScreenSpaceToInputSpace( screenSpacePos.X, screenSpacePos.Y );
        }
        //from screen space to pixel space
        public static Vector2 FromScreenSpaceToPixelSpace( float x, float y ) {
            // Example on a 960x544 display: screen (0.5, -0.5) gives pixel (720, 136), the same
            // point as input (0.25, 0.25).
            return new Vector2( ( x + 1.0f )*0.5f*ScreenWidth, ( y + 1.0f )*0.5f*ScreenHeight );
        }
        //from screen space to pixel space
        public static Vector2 FromScreenSpaceToPixelSpace( Vector2 screenSpacePos ) {
            return FromScreenSpaceToPixelSpace( screenSpacePos.X, screenSpacePos.Y );
        }


        /**** CONVERSIONS TOWARDS PIXEL SPACE ******/
        //from input space to pixel space
        public static Vector2 FromInputSpaceToPixelSpace( float x, float y ) {
            // Input -0.5 maps to pixel 0 on x, and input 0.5 maps to pixel 0 on y.
            return new Vector2( ( x + 0.5f )*ScreenWidth, ( -y + 0.5f )*ScreenHeight );
        }
        //from input space to pixel space
        public static Vector2 FromInputSpaceToPixelSpace( Vector2 inputSpacePos ) {
            return FromInputSpaceToPixelSpace( inputSpacePos.X, inputSpacePos.Y );
        }

        /**** CONVERSIONS FROM PIXEL SPACE TO INPUT SPACE ******/
        //from pixel space to input space
        public static Vector2 FromPixelSpaceToInputSpace( float x, float y ) {
            // Inverse of FromInputSpaceToPixelSpace. Example: pixel (480, 272) on a 960x544
            // display gives input (0, 0).
            return new Vector2( x / ScreenWidth - 0.5f, 0.5f - y / ScreenHeight );
        }
        //from pixel space to input space
        public static Vector2 FromPixelSpaceToInputSpace( Vector2i pixelSpacePoint ) {
            return FromPixelSpaceToInputSpace( pixelSpacePoint.X, pixelSpacePoint.Y );
        }


        /**** CONVERSIONS TO SCREEN SPACE ******/
        public static Vector2 FromPixelSpaceToScreenSpace( float x, float y ) {
            // Unlike the input conversions, y keeps its sign here: pixel 0 maps to -1 and the
            // display height maps to 1.
            return new Vector2( 2.0f*x / ScreenWidth - 1.0f, 2.0f*y/ScreenHeight - 1.0f );
        }
        public static Vector2 FromPixelSpaceToScreenSpace( Vector2 pixelSpacePoint ) {
            return FromPixelSpaceToScreenSpace( pixelSpacePoint.X, pixelSpacePoint.Y );
        }

    }
}
