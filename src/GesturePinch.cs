/*
 * Recognises a two-finger pinch by comparing the distance between the fingers at the start and at
 * the end of their sampled paths. Spreading and closing both match when the distance changes by
 * more than 150 units. CheckGesture and CheckFeedback apply the same test, so feedback appears as
 * soon as a pinch in progress qualifies. Each successful test also stores the midpoint of the two
 * end points for GetFeedBackPosition.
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
	public class PinchGesture : AbstractGesture
	{



		/// <summary>
		/// This is the zero vector until a test succeeds, and afterwards it keeps the midpoint from
		/// the latest success.
		/// </summary>
		Vector2 vEndingPoint;

		public PinchGesture(		)
			:base( "Pinch", 2		)
		{
		}

		//----------------------------------------------
		// param 1 - Doigt 1
		// param 2	- Doigt 2
		// param 3	- temps écoulé
		//----------------------------------------------
		public override float CheckGesture(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
		{
			if( vFinger1.Count != 0 && vFinger2.Count != 0 )
			{
				List<Vector2> vPoints1 = new List<Vector2>();
				List<Vector2> vPoints2 = new List<Vector2>();

				bool bOKgest1 = InputFlowToPoints( vFinger1, ref vPoints1 );
				bool bOKgest2 = InputFlowToPoints( vFinger2, ref vPoints2 );
				
				if ( bOKgest1 && bOKgest2 )
				{

					Vector2 vStart1 = vPoints1[ 0 ];
					Vector2 vEnd1 = vPoints1[ vPoints1.Count -1 ];
					Vector2 vStart2 = vPoints2[ 0 ];
					Vector2 vEnd2 = vPoints2[ vPoints2.Count -1 ];


					float fDistStart = Vector2.Distance( vStart1, vStart2 );
					float fDistEnd = Vector2.Distance( vEnd1, vEnd2 );

					// Example: fingers 100 apart at the start and 300 apart at the end give a
					// change of 200, which matches; a change of 150 or less does not match.
					if( Math.Abs( fDistStart - fDistEnd ) > 150)
					{
						// This is the midpoint between the two end points.
						vEndingPoint = vEnd1 + (vEnd2-vEnd1)*0.5f;
						return 1.0f;
					}
					else
						return 0.0f;
				}
				else
				{
					return 0.0f;
				}
			}
			else
				return 0.0f;

		}


		/// <summary>
		/// This returns true under exactly the same condition that gives CheckGesture a score of
		/// 1.0.
		/// </summary>
		public override bool CheckFeedback(List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds)
		{
			if( vFinger2.Count != 0 && vFinger1.Count != 0 )
			{
				List<Vector2> vPoints1 = new List<Vector2>();
				List<Vector2> vPoints2 = new List<Vector2>();

				bool bOKgest1 = InputFlowToPoints( vFinger1, ref vPoints1 );
				bool bOKgest2 = InputFlowToPoints( vFinger2, ref vPoints2 );
				
				if ( bOKgest1 && bOKgest2 )
				{

					Vector2 vStart1 = vPoints1[ 0 ];
					Vector2 vEnd1 = vPoints1[ vPoints1.Count -1 ];
					Vector2 vStart2 = vPoints2[ 0 ];
					Vector2 vEnd2 = vPoints2[ vPoints2.Count -1 ];


					float fDistStart = Vector2.Distance( vStart1, vStart2 );
					float fDistEnd = Vector2.Distance( vEnd1, vEnd2 );

					if( Math.Abs( fDistStart - fDistEnd ) > 150)
					{
					
						vEndingPoint = vEnd1 + (vEnd2-vEnd1)*0.5f;
						return true;
						
					}
					else	
					{ 
						return false;
 					}

				}
				else	
					return false;
			}
			else
				return false;
		}

		public Vector2 GetEndingPoint()
		{
			return vEndingPoint;
		}

		public override Vector2 GetFeedBackPosition()
		{
			return vEndingPoint;
		}

		public override AbstractGesture Clone()
		{
			return new PinchGesture();
		}

	}
}
