/*
 * Models a non-vertical line as y = a·x + b. It can be built from a slope and a point, from two
 * coefficients, from a point and an angle in radians, or from two points. Every rotation,
 * direction, reflection and evaluation method works from these two coefficients alone.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    //This class handles line with an equation of the form (Y = mX + p)
    public class Line
    {
        private float m_fCoeffA;
        private float m_fCoeffB;

        public Line(float fSlope, Vector2 vPointInLine)
        {
            m_fCoeffA = fSlope;
            m_fCoeffB = vPointInLine.Y - vPointInLine.X * fSlope;
        }

        public Line(float fCoeffA, float fCoeffB)
        {
            m_fCoeffA = fCoeffA;
            m_fCoeffB = fCoeffB;
        }

        public Line(Vector2 vPoint, float fRotation)
        {
            m_fCoeffA = (float)Math.Tan(fRotation);
            m_fCoeffB = vPoint.Y - m_fCoeffA * vPoint.X;
        }

        public Line(Vector2 vP1, Vector2 vP2)
        {
            // Equal X values would cause a division by zero, so the second point is moved left by
            // 0.01, which gives a very steep line.
            if(vP2.X == vP1.X)
                vP2.X = vP2.X-0.01f;
            m_fCoeffA = (vP2.Y - vP1.Y) / (vP2.X - vP1.X);
            m_fCoeffB = vP2.Y - m_fCoeffA * vP2.X;
        }

        public float GetRotation()
        {
            return (float) Math.Atan(m_fCoeffA);
        }

        /// <summary>
        /// Only the slope changes, so the line pivots around its Y-intercept (0, b).
        /// </summary>
        public void SetRotation(float fAngle)
        {
            m_fCoeffA = (float)Math.Tan(fAngle);
        }

        public Vector2 GetUnitDirectorVector()
        {
            Vector2 vDirectorVector = new Vector2(GetDirectorVector().X, GetDirectorVector().Y);
            vDirectorVector = vDirectorVector.Normalize();
            return vDirectorVector;
        }

        /// <summary>
        /// With a nonzero intercept, returns the vector from (0, b) to the X-intercept; for example
        /// a = 2, b = 4 gives (-2, -4). With b equal to zero it returns (1, a). When a is zero and
        /// b is not, the X component becomes float.MaxValue.
        /// </summary>
        public Vector2 GetDirectorVector()
        {
            if (m_fCoeffB != 0)
                return (new Vector2(GetXValue(0), 0) - new Vector2(0, m_fCoeffB));
            return new Vector2(1, GetYValueFromX(1));
        }

        /// <summary>
        /// Reflects a point across the line in three steps: shift so that (0, b) is the origin,
        /// take twice the projection onto the unit direction minus the vector, then shift back. For
        /// y = x, the point (1, 0) maps to (0, 1).
        /// </summary>
        public Vector2 GetSymmetry(Vector2 vVector)
        {
            Vector2 vDirector = GetUnitDirectorVector();

            Vector2 vPointRelativeToIntersection= Vector2.Subtract(vVector, new Vector2(0, m_fCoeffB));

            Vector2 vTmpProj = vDirector * vPointRelativeToIntersection.Dot(vDirector);
            Vector2 vTmp2 = 2.0f * vTmpProj - vPointRelativeToIntersection;

            return vTmp2 + new Vector2(0, m_fCoeffB);
        }

        public float GetYValueFromX(float fXValue)
        {
            return m_fCoeffA * fXValue + m_fCoeffB;
        }

        public float GetXValue(float fYValue)
        {
            // A horizontal line has no single X for a given Y, so float.MaxValue is returned
            // instead.
            if (m_fCoeffA == 0)
                return float.MaxValue;
            return (fYValue - m_fCoeffB) / m_fCoeffA;
        }
    }
}
