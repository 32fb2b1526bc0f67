using System;

namespace HillsOfGloryPSM
{
	//! GaussIntegrator integrates a function over [a, b] by Gauss-Legendre quadrature
	//! (exact for polynomials of degree up to 2n - 1 with n points).
	public class GaussIntegrator
	{
		public delegate float FunctionToIntegrate(float fValue);

		public float Eval(FunctionToIntegrate oFunction, float fStart, float fEnd, float fPointCount)
		{
			int iPointCount = (int)fPointCount;
			// Maps t in [-1, 1] to middle + half * t. For example, [2, 6] gives middle 4 and half
			// 2, and half also scales the final sum.
			double dHalfLength = 0.5 * (fEnd - fStart);
			double dMiddle = 0.5 * (fEnd + fStart);
			double dSum = 0.0;

			for (int i = 1; i <= iPointCount; ++i)
			{
				//! i-th root of the Legendre polynomial P_n, by Newton's method from Tricomi's guess
				double dX = Math.Cos(Math.PI * (i - 0.25) / (iPointCount + 0.5));
				double dDerivative = 1.0;
				for (int iIteration = 0; iIteration < 100; ++iIteration)
				{
					double dPrevious = 1.0;
					double dLegendre = dX;
					// Three-term recurrence. Afterwards dLegendre is P_n and dPrevious is P_(n-1).
					// For n = 1 the loop is skipped, leaving P_1 = x and P_0 = 1.
					for (int k = 2; k <= iPointCount; ++k)
					{
						double dNext = ((2 * k - 1) * dX * dLegendre - (k - 1) * dPrevious) / k;
						dPrevious = dLegendre;
						dLegendre = dNext;
					}
					dDerivative = iPointCount * (dX * dLegendre - dPrevious) / (dX * dX - 1.0);

					double dStep = dLegendre / dDerivative;
					dX -= dStep;
					if (Math.Abs(dStep) < 1e-15)
						break;
				}

				// For n = 2 the nodes are ±1/√3, each with weight 1.
				double dWeight = 2.0 / ((1.0 - dX * dX) * dDerivative * dDerivative);
				dSum += dWeight * oFunction((float)(dMiddle + dHalfLength * dX));
			}

			return (float)(dHalfLength * dSum);
		}
	}
}
