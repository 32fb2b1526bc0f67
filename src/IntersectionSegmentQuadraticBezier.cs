using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	//! IntersectionSegmentQuadraticBezier finds where a segment crosses a quadratic Bezier curve (in the XY plane).
	//! The curve points on the segment's line solve a t^2 + b t + c = 0; the roots within [0, 1] (give or take
	//! epsilon) whose point also lies within the segment are the intersections, the first one being the smallest t.
	public class IntersectionSegmentQuadraticBezier
	{
		private Segment m_pSegment;
		private QuadraticBezierCurve m_pCurve;
		private float m_fEpsilon;
		private float m_fParametricValue1;

		public IntersectionSegmentQuadraticBezier(Segment pSegment, QuadraticBezierCurve pCurve, float fEpsilon)
		{
			m_pSegment = pSegment;
			m_pCurve = pCurve;
			m_fEpsilon = fEpsilon;
		}

		public bool ComputeIntersection()
		{
			Vector3 vP0 = m_pCurve.GetControlPoint(0);
			Vector3 vP1 = m_pCurve.GetControlPoint(1);
			Vector3 vP2 = m_pCurve.GetControlPoint(2);
			Vector3 vStart = m_pSegment.GetVertex1();
			Vector3 vDirection = m_pSegment.GetVertex2() - vStart;

			//! normal of the segment: the curve meets its line where n.(B(t) - start) = 0
			double dNormalX = -vDirection.Y;
			double dNormalY = vDirection.X;
			Vector3 vA = vP0 - 2.0f * vP1 + vP2;
			Vector3 vB = 2.0f * (vP1 - vP0);
			Vector3 vC = vP0 - vStart;
			double dA = dNormalX * vA.X + dNormalY * vA.Y;
			double dB = dNormalX * vB.X + dNormalY * vB.Y;
			double dC = dNormalX * vC.X + dNormalY * vC.Y;

			// A negative discriminant means the curve never reaches the segment's line.
			double dDiscriminant = dB * dB - 4.0 * dA * dC;
			if (dDiscriminant < 0.0)
				return false;

			//! stable roots, also when a (nearly) vanishes: q / a and c / q
			double dQ = -0.5 * (dB + (dB < 0.0 ? -1.0 : 1.0) * Math.Sqrt(dDiscriminant));
			// When dA is 0 (the curve projects onto the normal as a line), this is infinite or NaN
			// and dRoot2 holds the linear root.
			double dRoot1 = dQ / dA;
			double dRoot2 = dC / dQ;
			// Comparisons with NaN are false, so the explicit test is needed to move a NaN root
			// out of first place.
			if (dRoot2 < dRoot1 || double.IsNaN(dRoot1))
			{
				double dTmp = dRoot1;
				dRoot1 = dRoot2;
				dRoot2 = dTmp;
			}

			if (IsOnSegment(dRoot1, vStart, vDirection))
				m_fParametricValue1 = (float)dRoot1;
			else if (IsOnSegment(dRoot2, vStart, vDirection))
				m_fParametricValue1 = (float)dRoot2;
			else
				return false;

			// A root accepted within epsilon outside [0, 1] is clamped, e.g. -0.001 becomes 0.
			m_fParametricValue1 = Math.Max(0.0f, Math.Min(1.0f, m_fParametricValue1));
			return true;
		}

		public float GetParametricValueOfIntersection1OnQuadraticBezier()
		{
			return m_fParametricValue1;
		}

		private bool IsOnSegment(double dT, Vector3 vStart, Vector3 vDirection)
		{
			// Written as a negation so a NaN root is rejected.
			if (!(dT >= -m_fEpsilon && dT <= 1.0 + m_fEpsilon))
				return false;

			Vector3 vPoint = m_pCurve.GetPointAtParametricValue((float)dT) - vStart;
			// Projection of the curve point onto the segment: 0 at vertex 1, 1 at vertex 2.
			double dS = (vPoint.X * vDirection.X + vPoint.Y * vDirection.Y) / (vDirection.X * vDirection.X + vDirection.Y * vDirection.Y);

			return dS >= -m_fEpsilon && dS <= 1.0 + m_fEpsilon;
		}
	}
}
