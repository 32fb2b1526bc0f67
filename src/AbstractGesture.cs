/*
 * Declares the base class for touch gestures that GestureManager registers by name and tests
 * against recorded finger paths. Subclasses implement CheckGesture, which returns 1.0 on a match,
 * and may override CheckFeedback to report a partial match while fingers are still down. The
 * shared helper InputFlowToPoints reduces a raw path to a few sampled control points. The feedback
 * flag is read and written only by GestureManager, which uses it to decide between show, update
 * and cancel events.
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
	public abstract class AbstractGesture : IDisposable
	{
		/// <summary>
		/// Number of points InputFlowToPoints keeps from a path; below 2 that helper refuses to
		/// run.
		/// </summary>
		protected int 													m_iControlsPoints;
		private	string															m_sName;
		private bool													m_bFeedbackSent;
	 
		public AbstractGesture( string sName		)
		{
			m_sName = sName;
			m_iControlsPoints = 2;

			m_bFeedbackSent = false;
		}

		public AbstractGesture( string sName, int iControlPoint	)
		{
			m_sName = sName;
			m_iControlsPoints = iControlPoint;
		}

		public string GetName()
		{
			return m_sName;
		}

		public void SetFeedbackEventSent( bool bFeedbackSent )
		{
			m_bFeedbackSent = bFeedbackSent;
		}

		public bool GetFeedbackEventSent()
		{
			return m_bFeedbackSent ;
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// The fixed default is used by gestures that do not override it; PinchGesture returns its
		/// own midpoint instead.
		/// </summary>
		public virtual Vector2 GetFeedBackPosition()
		{
			return new Vector2(320,480);
		}

		/// <summary>
		/// The base version never matches, so gestures that do not override it never raise feedback
		/// events.
		/// </summary>
		public virtual	bool CheckFeedback( List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds )
		{
			return false;
		}

		public abstract float CheckGesture( List<Vector2> vFinger1, List<Vector2> vFinger2, float fTimeElapsedInSeconds );

		public abstract AbstractGesture Clone();

		/// <summary>
		/// Empty input gives distPerPoint 0 and returns false, which guards vInput[0]. Example with
		/// 10 points and 2 control points: distPerPoint is 10 and iPas is 10, so it adds vInput[0],
		/// moves to vInput[9] and leaves the loop; i is then 1, so the last point is appended,
		/// giving [first, last].
		/// </summary>
		protected bool InputFlowToPoints( List<Vector2> vInput, ref List<Vector2> vOut )
		{
			if( m_iControlsPoints < 2 )
				return false;
			float distPerPoint = (float)vInput.Count / (float)(m_iControlsPoints-1);
			if( distPerPoint == 0 )
				return false;
			int iPas = (int)Math.Floor(distPerPoint + 0.5f);
			if( iPas < 1 )
				iPas = 1;
			
			int i = 0;
			int iMax = vInput.Count;
			Vector2 vTemp = vInput[0];
			while( i*iPas < iMax )
			{
				// IndexOf finds the first equal point, so when a path repeats a position the walk
				// restarts from that earlier index.
				if( vInput.IndexOf(vTemp)+(iPas-1) < iMax)
				{
					vOut.Add( vTemp );
					vTemp = vInput[vInput.IndexOf(vTemp)+(iPas-1)];
					i++;
				}
				else
					break;
			}
			if( i < m_iControlsPoints)
				vOut.Add( vInput[ vInput.Count -1] );
			return true;
		}

		protected bool InputFlowToVectors( List<Vector2> vInput, List<Vector2> vOut )
		{
			if( m_iControlsPoints < 2 )
				return false;

			return false;
					
		}
	

	}


}
