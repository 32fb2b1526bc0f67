/*
 * Draws a ring, the band between two circles sharing a center, filled from angle 0 up to a current
 * angle, for example as a progress indicator. The full ring is built once as a triangle strip with
 * two vertices per angular step. Display draws only the first m_iStepNumber steps of that strip,
 * and a small extra piece, the sub-step geometry, covers the gap between the last whole step and
 * the exact angle. Changing the step, radius or center rebuilds the full ring, while changing the
 * angle rebuilds only the sub-step piece. Colors are set on AppMain's graphics before drawing and
 * reset to Vector4.One afterwards.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM 
{
    public class ConcentricCirclesShape: IDisposable
    {
        /// <summary>
        /// π/36 is 5 degrees, which gives 72 steps per full turn.
        /// </summary>
        private const float m_fDefaultStepAngle = (float)Math.PI/36f;

        public ConcentricCirclesShape(Vector3 vCenter, float fRadius1, float fRadius2, float fAngle)
        {
            m_oCircle1 = new Circle(vCenter, fRadius1);
            m_oCircle2 = new Circle(vCenter, fRadius2);
            // The step must be set before both builds, since both divide by it. Building here also
            // guarantees both geometries exist before Display or Dispose is called.
            m_fStepAngle = m_fDefaultStepAngle;
            m_pGeometryCompleteCircle = null;
            m_pSubStepGeometry = null;
            BuildGlobalGeometry();
            SetAngle(fAngle);
            m_bDisplayBackground = false;
            m_bInverseFill = false;
        }

        /// <summary>
        /// Both geometries are assumed to exist, which the constructor guarantees.
        /// </summary>
        public void Dispose()
        {
            m_pGeometryCompleteCircle.Dispose();
            m_pSubStepGeometry.Dispose();
        }

        /// <summary>
        /// t is a fraction of a full turn. For example, 0.5 becomes π radians.
        /// </summary>
        public void SetParametricAngleValue(float t)
        {
            SetAngle(t * (float)Math.PI*2);
        }
        public void SetStepAngle(float fStepAngle)
        {
            m_fStepAngle = fStepAngle;
            // m_iStepNumber keeps the count computed with the old step until SetAngle is called
            // again.
            BuildGlobalGeometry();
        }

        public void SetAngle(float fAngle)
        {
            m_fCurrentAngle = fAngle;
            // The cast truncates toward zero. For example, 0.2 rad with the default step of about
            // 0.0873 gives 2.29, so 2 whole steps, and the remaining 0.0255 rad is left to the
            // sub-step geometry.
            m_iStepNumber = (int)(m_fCurrentAngle / m_fStepAngle);
            BuildSubStepGeometry();
        }

        public void Display()
        {
            AppMain.application.Graphic.SetActiveTexture(null);
            // The background is the whole ring drawn in the back color before the fill, so the
            // fill lies on top of it.
            if (m_bDisplayBackground)
            {
                AppMain.application.Graphic.SetCurrentColor(m_vBackColor);
                m_pGeometryCompleteCircle.Display();
            }

            AppMain.application.Graphic.SetCurrentColor(m_vColor);

            if (m_pGeometryCompleteCircle != null)
            {
                if (m_bInverseFill)
                {
                    // Convert.ToInt32 rounds. With the default step, 2π divided by π/36 gives 72.
                    int nbTotalStep = Convert.ToInt32((((float)Math.PI * 2) / m_fStepAngle));
                    int nbStepRemaining = nbTotalStep - m_iStepNumber;
                    // Each step contributes two strip indices, so step counts are doubled here.
                    // For example, with 72 steps and m_iStepNumber 18, the call receives 36 and
                    // 108.
                    m_pGeometryCompleteCircle.Display((nbTotalStep - nbStepRemaining) * 2, nbStepRemaining * 2);

                }
                else if (m_iStepNumber != 0)
                {
                    // With zero whole steps nothing is drawn from the full ring, and only the
                    // sub-step piece can show.
                    m_pGeometryCompleteCircle.Display(m_iStepNumber * 2);
                }
            }

            if (m_pSubStepGeometry != null)
            {
                // In inverse mode the partial step is not drawn.
                if (!m_bInverseFill)
                    m_pSubStepGeometry.Display();
            }

            AppMain.application.Graphic.SetCurrentColor(Vector4.One);
        }
        public void SetColor(Vector4 vColor)
        {
            m_vColor = vColor;
        }
        public Vector4 GetColor()
        {
            return m_vColor;
        }
        public void BuildGlobalGeometry()
        {

            if (m_pGeometryCompleteCircle != null)
                m_pGeometryCompleteCircle.Dispose();

            m_pGeometryCompleteCircle = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);

            Vector3 oFirstVertexCircle1 = m_oCircle1.GetPointAtParametricValue(0);
            Vector3 oFirstVertexCircle2 = m_oCircle2.GetPointAtParametricValue(0);
            
            // For the first value of the parametric angle, we add the two points of the two circles and the bond them together 
            m_pGeometryCompleteCircle.AddVertex(new VertexEntry(oFirstVertexCircle1));
            m_pGeometryCompleteCircle.AddVertex(new VertexEntry(oFirstVertexCircle2));
            
            ushort uShortCount = 0;
            m_pGeometryCompleteCircle.AddTriangleStripIndice(uShortCount++);
            m_pGeometryCompleteCircle.AddTriangleStripIndice(uShortCount++);
            
            // t advances by one step as a fraction of a turn, 1/72 for the default step, up to and
            // including 1. Float accumulation decides whether the exact value 1 is reached.
            for (float t = m_fStepAngle / ((float)Math.PI * 2); t <= 1.0f; t += m_fStepAngle/((float)Math.PI*2) )
            {
                Vector3 oVertexCircle1 = m_oCircle1.GetPointAtParametricValue(t);
                Vector3 oVertexCircle2 = m_oCircle2.GetPointAtParametricValue(t);
                
                m_pGeometryCompleteCircle.AddVertex(new VertexEntry(oVertexCircle1));
                m_pGeometryCompleteCircle.AddVertex(new VertexEntry(oVertexCircle2));

                m_pGeometryCompleteCircle.AddTriangleStripIndice(uShortCount++);
                m_pGeometryCompleteCircle.AddTriangleStripIndice(uShortCount++);
            }

            // Repeating the first two vertices at the end joins the end of the strip back to its
            // start.
            m_pGeometryCompleteCircle.AddTriangleStripIndice(1);
            m_pGeometryCompleteCircle.AddTriangleStripIndice(0);
            m_pGeometryCompleteCircle.UpdatePtr();
        
        }
        public void BuildSubStepGeometry()
        {
            if (m_pSubStepGeometry != null)
                m_pSubStepGeometry.Dispose();

            // The piece starts at the last whole step boundary and ends at the exact current
            // angle. Both angles are turned into parametric t by dividing by 2π.
            Vector3 oCircle1BeginPosition = m_oCircle1.GetPointAtParametricValue(m_iStepNumber*m_fStepAngle/((float)Math.PI*2));
            Vector3 oCircle1EndPosition = m_oCircle1.GetPointAtParametricValue(m_fCurrentAngle / ((float)Math.PI * 2));
            Vector3 oCircle2BeginPosition = m_oCircle2.GetPointAtParametricValue(m_iStepNumber*m_fStepAngle/((float)Math.PI*2));
            Vector3 oCircle2EndPosition = m_oCircle2.GetPointAtParametricValue(m_fCurrentAngle/((float)Math.PI*2));
            
            m_pSubStepGeometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
            
            m_pSubStepGeometry.AddVertex(new VertexEntry(oCircle1BeginPosition));
            m_pSubStepGeometry.AddVertex(new VertexEntry(oCircle2BeginPosition));
            m_pSubStepGeometry.AddVertex(new VertexEntry(oCircle1EndPosition));
            m_pSubStepGeometry.AddVertex(new VertexEntry(oCircle2EndPosition));

            ushort uShortCount = 0;
            m_pSubStepGeometry.AddTriangleStripIndice(uShortCount++);
            m_pSubStepGeometry.AddTriangleStripIndice(uShortCount++);

            m_pSubStepGeometry.UpdatePtr();
        }
        public void SetInnerRadius(float fRadius)
        {
            m_oCircle1.SetRadius(fRadius);
            BuildGlobalGeometry();
            BuildSubStepGeometry();
        }

        public void SetOuterRadius(float fRadius)
        {
            m_oCircle2.SetRadius(fRadius);
            BuildGlobalGeometry();
            BuildSubStepGeometry();
        }
        public void SetCenter(Vector3 vCenter)
        {
            m_oCircle1.SetCenter(vCenter);
            m_oCircle2.SetCenter(vCenter);
            BuildGlobalGeometry();
            BuildSubStepGeometry();

        }

        public void SetInverseFilling(bool bInverseFill)
        {
            m_bInverseFill = bInverseFill;
            BuildSubStepGeometry();
        }
        public void SetBackColor(Vector4 vBackColor)
        {
            m_vBackColor = vBackColor;
        }
        public Vector4 GetBackColor()
        {
            return m_vBackColor;
        }
        public void SetDisplayBackground(bool bDisplayBackground)
        {
            m_bDisplayBackground = bDisplayBackground;
        }
        private bool m_bInverseFill;
        private Geometry m_pGeometryCompleteCircle;
        private Geometry m_pSubStepGeometry;
        private Circle m_oCircle1;
        private Circle m_oCircle2;
        private float m_fStepAngle;
        private float m_fCurrentAngle;
        private int m_iStepNumber;
        private Vector4 m_vColor;
        private Vector4 m_vBackColor;
        private bool m_bDisplayBackground;
    }
}
