/*
 * Draws a life bar over a trailing damage bar inside a frame, each one a tile from the tiles bank.
 * The life bar's width and color follow each new percentage at once. The damage bar waits a short
 * delay, then shrinks with rising speed until it meets the life bar. A single TimeManager drives
 * both the delay and the per-frame step: it is stopped while the bars match, resumed by
 * SetPercentage, stopped by Pause and started again by Restart.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics; 
using Sce.PlayStation.HighLevel.GameEngine2D; 
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
    public class LifeGauge : Widget
    {
        /// <summary>
        /// The life color runs from V_END_COLOR at 0 to V_INITIAL_COLOR at 1; at 0.5 it is about
        /// (0.5, 0.83, 0.13, 1).
        /// </summary>
        private static Vector4 V_INITIAL_COLOR = new Vector4(0f, 1f, 0.2509804f, 1f);
        private static Vector4 V_END_COLOR = new Vector4(1f, 0.6509804f, 0f, 1f);
        
        public override void Dispose()
        {
            m_pGaugeBox.Dispose();
            m_pDamageGauge.Dispose();
            m_pLifeGauge.Dispose();
            base.Dispose ();
        }

        TimeManager m_oTime = new TimeManager ();
        private Vector2 m_vPosition;
        
        private StaticTile m_pGaugeBox;
        private StaticTile m_pLifeGauge;
        private StaticTile m_pDamageGauge;
        
        /// <summary>
        /// Shrink speed in fraction of full width per second; reset to m_fLowerBaseSpeed when a
        /// drop starts and raised by m_fLowerAcceleration per second while lowering.
        /// </summary>
        private float m_fLowerSpeed;
        private float m_fLowerBaseSpeed;
        private float m_fLowerAcceleration;
        /// <summary>
        /// Seconds the damage bar holds before it starts to shrink.
        /// </summary>
        private float m_fTimeBeforeLower;
        private bool m_bLowering;
        
        private float m_fLifeGaugePercentage;
        private float m_fDamageGaugePercentage;
        
        /// <summary>
        /// Full-width sizes; each bar's width is its size times its percentage.
        /// </summary>
        private Vector2 m_vLifeGaugeInitialSize, m_vDamageGaugeInitialSize;
        
        private TilesBank m_pTilesBank;
            
        public LifeGauge (TilesBank pProvider)
        {
            m_fLowerSpeed = 0.1f;
            m_fLowerBaseSpeed = 0.005f;
            m_fLowerAcceleration = 0.3f;
            m_fTimeBeforeLower = 0.1f;
            m_fLifeGaugePercentage = 1;
            m_fDamageGaugePercentage = 1;

            m_pTilesBank = pProvider;
            
            m_pGaugeBox = m_pTilesBank.CreateTilesByIdentifier("Gauge_Box", false) as StaticTile;
            m_pLifeGauge = m_pTilesBank.CreateTilesByIdentifier("Life_Gauge", false) as StaticTile;
            m_pDamageGauge = m_pTilesBank.CreateTilesByIdentifier("Damage_Gauge", false) as StaticTile;
            
            m_vLifeGaugeInitialSize = m_pLifeGauge.GetSize();
            m_vDamageGaugeInitialSize = m_pDamageGauge.GetSize();
            
            // Z values -1, -2 and -3 set the frame, damage and life tiles apart at the same X and
            // Y.
            m_pGaugeBox.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -1));
            m_pDamageGauge.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -2));
            m_pLifeGauge.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -3));
            
            m_pLifeGauge.SetColor(V_INITIAL_COLOR);

			// The timer stays stopped until the first SetPercentage, so Update measures no time
			// before then.
			m_oTime.Stop ();
        }
        
        public override void SetLocation (Vector2 vLocation)
        {
            base.SetLocation (vLocation);
            
            m_pGaugeBox.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -1));
            m_pDamageGauge.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -2));
            m_pLifeGauge.SetPosition(new Vector3(m_vLocation.X, m_vLocation.Y, -3));
        }
        
        /// <summary>
        /// Both full sizes become the given size, replacing the tiles' own sizes, and the current
        /// percentages are applied again so each bar keeps its fraction.
        /// </summary>
        public override void SetSize (Vector2 vSize)
        {
            base.SetSize (vSize);
            
            m_vLifeGaugeInitialSize = m_vDamageGaugeInitialSize = vSize;
            
            m_pGaugeBox.SetSize(vSize);
            m_pLifeGauge.SetSize(vSize);
            m_pDamageGauge.SetSize(vSize);
            
            ResizeLifeGauge(m_fLifeGaugePercentage);
            ResizeDamageGauge(m_fDamageGaugePercentage);
        }
        
        /// <summary>
        /// Only the life bar moves here; Update closes the gap to the damage bar. If a drop is
        /// already under way, its speed is kept, so a further hit does not slow it back to the base
        /// speed.
        /// </summary>
        public void SetPercentage(float fPercentage)
        {
			m_oTime.Resume();
            
            ResizeLifeGauge(fPercentage);
            
            if (!m_bLowering)
            {
                m_fLowerSpeed = m_fLowerBaseSpeed;
            }     
        }
        
        /// <summary>
        /// Sets both bars together so no trailing effect shows; Update then sees equal values and
        /// does nothing.
        /// </summary>
        public void SetPercentageWithoutEffect(float fPercentage)
        {
            ResizeLifeGauge(fPercentage);
            ResizeDamageGauge(fPercentage);
            
            m_bLowering = false;
        }
        
        /// <summary>
        /// Worked step: after SetPercentage(0.6) from 1.0, the timer runs until more than 0.1 s
        /// have passed, and then lowering starts. On the next call with, say, 0.12 s elapsed, the
        /// speed becomes 0.005 + 0.3 * 0.12 = 0.041, and the damage bar drops by 0.12 * 0.041,
        /// about 0.005.
        /// </summary>
        public override void Update ()
        {
            float fDamageGaugePercentage = m_fDamageGaugePercentage;
            
            if (m_fLifeGaugePercentage != fDamageGaugePercentage)  
            {
                float fTime = m_oTime.GetTimeElapsedInSeconds ();
                
                if (m_bLowering)
                {                
                    m_fLowerSpeed += m_fLowerAcceleration * fTime;
                    
                    fDamageGaugePercentage -= fTime * m_fLowerSpeed;
                    
                    // The clamp also covers a life bar that has risen above the damage bar: the
                    // damage bar jumps up to it and lowering ends.
                    if (fDamageGaugePercentage < m_fLifeGaugePercentage)
                    {
                        fDamageGaugePercentage = m_fLifeGaugePercentage;
                        m_bLowering = false;
                    }

                    ResizeDamageGauge(fDamageGaugePercentage);
                    // A new timer on each lowering frame makes the next elapsed time the gap since
                    // this frame, not since the drop began.
                    m_oTime = new TimeManager ();
                                    
                    if (!m_bLowering)
                    {
                        m_oTime.Stop();
                    }
                }
                else if (fTime > m_fTimeBeforeLower)
                {
                    m_bLowering = true;
                }
            }
        }
        
        public void Pause()
        {
            m_oTime.Stop();
        }
        
        /// <summary>
        /// Starts the timer only when a drop is pending; while the bars match it stays stopped.
        /// </summary>
        public void Restart()
        {
            if (m_fLifeGaugePercentage != m_fDamageGaugePercentage)
                m_oTime.Start();
        }
        
        /// <summary>
        /// The percentage is not clamped: the width is that fraction of the full width, e.g. 0.25
        /// of a 200-wide bar gives 50. The color is lerped from the end color toward the initial
        /// one.
        /// </summary>
        public void ResizeLifeGauge(float fPercentage)
        {
            float fGaugeWidth = fPercentage * m_vLifeGaugeInitialSize.X;
            
            m_pLifeGauge.SetSize(new Vector2(fGaugeWidth, m_vLifeGaugeInitialSize.Y));

            m_pLifeGauge.SetColor(V_END_COLOR + fPercentage * (V_INITIAL_COLOR - V_END_COLOR));
            
            m_fLifeGaugePercentage = fPercentage;
        }
        
        public void ResizeDamageGauge(float fPercentage)
        {
            float fGaugeWidth = fPercentage * m_vDamageGaugeInitialSize.X;
            
            m_pDamageGauge.SetSize(new Vector2(fGaugeWidth, m_vDamageGaugeInitialSize.Y));

            m_fDamageGaugePercentage = fPercentage;
        }

        /// <summary>
        /// Draws the damage bar first, then the life bar, then the frame.
        /// </summary>
        public override void Draw ()
        {
            m_pDamageGauge.Display();
            m_pLifeGauge.Display();
            m_pGaugeBox.Display();
        }
    }
}
