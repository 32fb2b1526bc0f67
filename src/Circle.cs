/*
 * Describes a circle in 3D by its center, radius, a start direction (the up vector) and a plane
 * normal, and maps a parameter t to a point on its rim. The two-argument constructor places the
 * circle in the XY plane with normal (0,0,-1), starting at +Y.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM 
{
    public class Circle
    {
        public Circle(Vector3 vCenter, float fRadius)
        {
            m_vUpVector = new Vector3(0.0f, 1.0f, 0.0f);
            m_vNormal = new Vector3(0.0f, 0.0f, -1.0f);
            m_vCenter = vCenter;
            m_fRadius = fRadius;
        }

        /// <summary>
        /// Only the normal is normalized here. Points lie exactly at the radius only if vUpVector
        /// is unit length and perpendicular to vNormal.
        /// </summary>
        public Circle(Vector3 vUpVector, Vector3 vNormal, Vector3 vCenter, float fRadius)
        {
            m_vCenter = vCenter;
            m_vUpVector = vUpVector;
            m_vNormal = vNormal;
            m_vNormal = m_vNormal.Normalize();
            m_fRadius = fRadius;
        }

        public Vector3 GetCenter()
        {
            return m_vCenter;
        }
        public float GetRadius()
        {
            return m_fRadius;
        }
        public Vector3 GetNormal()
        {
            return m_vNormal;
        }
        public Vector3 GetPointAtParametricValue(float t)
        {
            // t runs over [0,1] for one full turn. For example, t = 0.25 becomes π/2 radians.
            t = t * (2.0f * (float)Math.PI);
            // With the default axes, normal × up = (0,0,-1) × (0,1,0) = (1,0,0). So t = 0 gives
            // center + r·(0,1,0) and t = 0.25 gives center + r·(1,0,0).
            return m_fRadius * ((float)Math.Cos(t) * m_vUpVector + (float)Math.Sin(t) * (m_vNormal.Cross(m_vUpVector))) + m_vCenter;
        }
        public void SetRadius(float fRadius)
        {
            m_fRadius = fRadius;
        }
        public void SetCenter(Vector3 vCenter)
        {
            m_vCenter = vCenter;
        }
        private Vector3 m_vCenter;
        private Vector3 m_vUpVector;
        private Vector3 m_vNormal;
        private float m_fRadius;
    }
}
