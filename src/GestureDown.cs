/*
 * Recognises a two-finger stroke in which both fingers travel more than 200 units towards smaller
 * Y within an angle window. Each finger's path is reduced to its first and last sampled points,
 * and the stroke is scored from their difference. The method returns 1.0 only when both fingers
 * pass the test and 0.0 otherwise.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
//---------------------------------------------------------------
namespace HillsOfGloryPSM
{
	public class DoubleSlideDownGesture : AbstractGesture
	{

		public DoubleSlideDownGesture(		)
			:base( "DoubleSlideDown", 2		)
		{
		}

		//----------------------------------------------
		// param 1 - Doigt 1
		// param 2	- Doigt 2
		// param 3	- temps écoulé
		//----------------------------------------------
		public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
		{
			// Without a second finger this cannot be a double slide; an empty first finger makes
			// InputFlowToPoints fail, so it also scores 0.
			if( vFinger2.Count == 0)
				return 0.0f;

			List<Vector2> vPoints1 = new List<Vector2>();
			bool bFinger1_OK = false;
			bool bFinger2_OK = false;
			//----------------------------------------
			// Doigt 1

			if ( InputFlowToPoints( vFinger1, ref vPoints1 ) )
			{
				if ( vPoints1.Count == 0)
					return 0.0f;
				// The reference direction is the unit vector towards negative Y.
				Vector3 vRef = new Vector3( 0.0f, -1.0f, 0.0f );

				Vector2 vStart = vPoints1[ 0 ];
				Vector2 vEnd = vPoints1[ vPoints1.Count -1 ];
				Vector2 vTem3 = Vector2.Subtract( vEnd, vStart );
				Vector3 vPoint = new Vector3(vTem3,0.0f );
				Vector2 vDiff = Vector2.Subtract( vStart, vEnd );

				// Only strokes whose end Y is smaller than their start Y go on to the angle test.
				if( vDiff.Y > 0.0f )
				{

						Vector3 vTemp = new Vector3( vPoint.X, vPoint.Y, vPoint.Z );
						vTemp = vTemp.Normalize();
						
						vTemp = Vector3.Subtract( vRef, vTemp );
						// The factor 360/π makes the value twice the angle in degrees. Straight
						// along -Y gives vTemp (0,0) and an angle of 0. A direction of (-0.6,-0.8)
						// gives about 36.9, and (0.6,-0.8) gives about 323.1; both pass. A
						// direction of (0.8,-0.6) gives about 306.9 and fails.
						float fAngle = -1.0f * (float)Math.Atan2( vTemp.Y, vTemp.X ) * 360 / 3.1415927f;
						if( ( fAngle < 50 || fAngle > 310) && vPoint.Length() > 200 )
						{
							bFinger1_OK = true;
						}
				}
			}
			// The same list is reused for the second finger, so it must be emptied first.
			vPoints1.Clear();
			//-------------------------------------------------
			// Doigt 2
			if ( InputFlowToPoints( vFinger2, ref vPoints1 ) )
			{
				if ( vPoints1.Count == 0)
					return 0.0f;
				Vector3 vRef = new Vector3( 0.0f, -1.0f, 0.0f );

				Vector2 vStart = vPoints1[ 0 ];
				Vector2 vEnd = vPoints1[ vPoints1.Count -1 ];
				Vector2 vTem3 = Vector2.Subtract( vEnd, vStart );
				Vector3 vPoint = new Vector3(vTem3,0.0f );
				Vector2 vDiff = Vector2.Subtract( vStart, vEnd );

				if( vDiff.Y > 0.0f )
				{

					Vector3 vTemp = new Vector3( vPoint.X, vPoint.Y, vPoint.Z );
					vTemp = vTemp.Normalize();
					
					vTemp = Vector3.Subtract( vRef, vTemp );

					float fAngle = -1.0f * (float)Math.Atan2( vTemp.Y, vTemp.X ) * 360 / 3.1415927f;
					if( ( fAngle < 50 || fAngle > 310)&& vPoint.Length() > 200	)
					{
						bFinger2_OK = true;
					}
				}
			}

			if ( bFinger1_OK && bFinger2_OK   )
				return 1.0f;
			return 0.0f;

		}

		//-----------------------------------------------
		public override AbstractGesture Clone()
		{
			return new DoubleSlideDownGesture();
		}

	}
}
