/*
 * Stores a straight segment between two 3D points. Its center and half length are computed once at
 * construction and never change afterward. Points along the segment come from linear
 * interpolation, where 0 gives the start and 1 the end.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class Segment
    {
        private Vector3 m_vStartPoint;
        private Vector3 m_vEndPoint;
        private Vector3 m_vCenter;
        private float m_fHalfLenght;

        public Segment(Vector3 v1, Vector3 v2)
        {
            m_vStartPoint = v1;
            m_vEndPoint = v2;
            m_vCenter = (m_vEndPoint+m_vStartPoint)*0.5f;
            m_fHalfLenght = (m_vEndPoint-m_vStartPoint).Length() * 0.5f;
        }

        /// <summary>
        /// Samples the line at the two integer X values and puts both endpoints at Z = 0. For
        /// example, y = 2x + 1 with X values 0 and 3 gives (0,1,0) and (3,7,0), with center
        /// (1.5,4,0).
        /// </summary>
        public Segment(Line oLine, int iX1, int iX2)
        {
            m_vStartPoint = new Vector3(iX1, oLine.GetYValueFromX(iX1), 0);
            m_vEndPoint = new Vector3(iX2, oLine.GetYValueFromX(iX2), 0);
            m_vCenter =  (m_vEndPoint + m_vStartPoint) * 0.5f;
            m_fHalfLenght = (m_vEndPoint - m_vStartPoint).Length() * 0.5f;

        }

        public Vector3 GetPointAtParametricValue(float fParametricValue)
        {
            return Vector3.Lerp(m_vStartPoint, m_vEndPoint, fParametricValue);
        }

        public Vector3 GetTangentVector()
        {
            Vector3 vTmp = (m_vEndPoint - m_vStartPoint);
            vTmp = vTmp.Normalize();
            return vTmp;
        }

        public Vector3 GetCenter()
        {
            return m_vCenter;
        }

        public float GetHalfLength()
        {
            return m_fHalfLenght;
        }

        public Vector3 GetVertex1()
        {
            return m_vStartPoint;
        }

        public Vector3 GetVertex2()
        {
            return m_vEndPoint;
        }
    }

}
