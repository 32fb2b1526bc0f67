/*
 * Represents a quadratic Bézier curve by its three control points and computes positions, unit
 * tangents, the second derivative and arc length from them. Points are found by repeated linear
 * interpolation between the control points. The tangent is the difference of the two intermediate
 * points. Length comes in closed form from GetLenght, or numerically from
 * GetLenghtByApproximation. The numeric version stores derivative coefficients in fields that
 * ToBeIntegrated reads, so those fields are valid only once that call has set them.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class QuadraticBezierCurve
    {
        /// <summary>
        /// Set only in the constructor from the initial control points. GetSecondDerivativeVector
        /// computes its value afresh from the current points.
        /// </summary>
        protected Vector3 m_oSecDerivativeVector;

        protected Vector3 m_oBezierCoeffs1;
        protected Vector3 m_oBezierCoeffs2;

        protected Vector3[] controlPoints = new Vector3[3];

        public QuadraticBezierCurve(Vector3 vPoint1, Vector3 vPoint2, Vector3 vPoint3)
        {
            controlPoints = new Vector3[3];

            controlPoints[0] = vPoint1;
            controlPoints[1] = vPoint2;
            controlPoints[2] = vPoint3;

            m_oSecDerivativeVector = (controlPoints[2] - controlPoints[1]) - (controlPoints[1] - controlPoints[0]);
        }

        public Vector3 GetPointAtParametricValue(float fValue)
        {
            Vector3 vTmp1 = Vector3.Lerp(controlPoints[0], controlPoints[1], fValue);
            Vector3 vTmp2 = Vector3.Lerp(controlPoints[1], controlPoints[2], fValue);

            return Vector3.Lerp(vTmp1, vTmp2, fValue);
        }

        public void GetPointAndTangentAtParametricValue(ref Vector3 vPoint, ref Vector3 vTangent, float fValue)
        {
            Vector3 firstPoint = Vector3.Lerp(controlPoints[0], controlPoints[1], fValue);
            Vector3 secondPoint = Vector3.Lerp(controlPoints[1], controlPoints[2], fValue);

            vPoint = Vector3.Lerp(firstPoint, secondPoint, fValue);

            // The difference of the two intermediate points is half the derivative at fValue, so
            // normalizing it gives the unit tangent.
            vTangent = secondPoint - firstPoint;
            vTangent = vTangent.Normalize();
        }

        public Vector3 GetControlPoint(int index)
        {
            return controlPoints[index];
        }

        public void ChangeControlPointWithMidPointContraint(Vector3 midPointPosition)
        {
            // B(0.5) = 0.25·P0 + 0.5·P1 + 0.25·P2, solved here for P1 so the curve passes through
            // midPointPosition at t = 0.5. For example, P0 (0,0,0), P2 (2,0,0) and midpoint
            // (1,1,0) give P1 (1,2,0).
            controlPoints[1] = 2.0f * midPointPosition - 0.5f * (controlPoints[0] + controlPoints[2]);
        }

        public Vector3 GetTangentVectorAtParametricValue(float fValue)
        {
            Vector3 vTmp1 = Vector3.Lerp(controlPoints[0], controlPoints[1], fValue);
            Vector3 vTmp2 = Vector3.Lerp(controlPoints[1], controlPoints[2], fValue);

            Vector3 vTmp3 = vTmp2 - vTmp1;
            vTmp3 = vTmp3.Normalize();

            return vTmp3;
        }

        public Vector3 GetSecondDerivativeVector()
        {
            return 2.0f * (controlPoints[0] - 2.0f * controlPoints[1] + controlPoints[2]);
        }

        public float GetLenghtByApproximation()
        {
            // These fields hold the derivative B'(t) = coeffs1 + 2·coeffs2·t. They must be set
            // before the integrator calls ToBeIntegrated.
            m_oBezierCoeffs1 = (2.0f * (controlPoints[1] - controlPoints[0]));
            m_oBezierCoeffs2 = controlPoints[0] - 2.0f * controlPoints[1] + controlPoints[2];

            GaussIntegrator lengthIntegrator = new GaussIntegrator();

            return lengthIntegrator.Eval(new GaussIntegrator.FunctionToIntegrate(ToBeIntegrated), 0.0f, 1.0f, 5.0f);
        }

        public float GetLenght()
        {
            // Closed-form integral over t in [0, 1] of the speed sqrt(A·t² + B·t + C), where A, B
            // and C are the coefficients of the squared derivative.
            Vector3 vecA = GetSecondDerivativeVector() / 2.0f;
            Vector3 vecB = 2.0f * (controlPoints[1] - controlPoints[0]);

            float A = 4.0f * vecA.LengthSquared();
            float B = 4.0f * (vecA.X * vecB.X + vecA.Y * vecB.Y);
            float C = vecB.LengthSquared();

            float Sabc = 2f * (float)Math.Sqrt(A + B + C);
            float A2 = (float)Math.Sqrt(A);
            float A32 = 2f * A * A2;
            float C2 = 2f * (float)Math.Sqrt(C);
            float BA = B / A2;

            return (A32 * Sabc + A2 * B * (Sabc - C2) + (4f * C * A - B * B) * (float)Math.Log((2f * A2 + BA + Sabc) / (BA + C2))) / (4f * A32);
        }

        private float ToBeIntegrated(float fValue)
        {
            // Gives the speed in the X–Y plane only; the Z component of the derivative is left
            // out.
            float fXValue = m_oBezierCoeffs1.X + 2.0f * m_oBezierCoeffs2.X * fValue;
            float fYValue = m_oBezierCoeffs1.Y + 2.0f * m_oBezierCoeffs2.Y * fValue;

            return (float)Math.Sqrt(fXValue * fXValue + fYValue * fYValue);
        }
    }
}
