/*
 * Shows a five-second trophy popup: a tile that scales in, holds and then fades, with the trophy
 * title in a label. ShowAchievement sets the title and resets the timer and progress; Update turns
 * elapsed seconds into a 0-to-1 ratio of the five seconds and ends the popup past it; Display
 * picks the phase from that ratio. Init must run first, since it creates the tile and label the
 * other methods use, and Unload disposes them.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace HillsOfGloryPSM
{
    public class TrophiesFeedBack
    {
        const float fDuration = 5.0f;

        private bool m_bHasUnlockATrophy;
        private eTrophies m_eWhichTrophy;
        private TimeManager m_oTimer;
        private  DynamicTile m_pTile;
        private Label m_pLabel;
        /// <summary>
        /// Progress through the popup, elapsed seconds over fDuration; reset to 0 when a popup
        /// starts and when it ends.
        /// </summary>
        private float m_fRatio;

        public TrophiesFeedBack()
        {
            m_oTimer = new TimeManager();
            m_bHasUnlockATrophy = false;
            m_pTile = null;
        }

        public void Init(Scene pScene,UIScene pUIScene)
        {
            m_bHasUnlockATrophy = false;
            m_pTile = pScene.GetTilesBank().CreateTilesByIdentifier("Trophy",true) as DynamicTile;
            m_pLabel = new Label();
            pUIScene.AddWidgetToScene(m_pLabel);
            m_pLabel.SetFont("KitLocalisation");
            m_pLabel.SetSize(new Vector2(640.0f, 50.0f));
            // Centres the 640 by 50 label on (320, 420) by taking half its size off, giving a
            // location of (0, 395).
            m_pLabel.SetLocation(new Vector2(320.0f, 420.0f)-(m_pLabel.GetSize()/2.0f));
            m_pLabel.SetVisible(false);
            m_pLabel.SetMode(AlignMode.eAlignModeCenter|AlignMode.eAlignModeVerticalCenter);
            m_pLabel.SetTextColor(new Vector4(1.0f,1.0f,1.0f,1.0f));

        }
        public void Unload()
        {
            m_pTile.Dispose();
            m_pTile = null;
            m_pLabel.Dispose();
            m_pLabel = null;
        }
        public void Update()
        {
            if (m_bHasUnlockATrophy)
            {
                float currentTimeSecond = m_oTimer.GetTimeElapsedInSeconds();

                m_fRatio = currentTimeSecond / fDuration;
                // Past five seconds the popup ends: the flag is cleared, so Display draws nothing,
                // and the label is hidden.
                if (currentTimeSecond > fDuration)
                {
                    m_fRatio = 0.0f;
                    m_bHasUnlockATrophy = false;
                    m_pLabel.SetVisible(false);
                }
                
            }

        }
        public void Display()
        {
            float fTransitionPercentage = 0.1f;
            float fStayPercentage = 0.7f;

            // Slope of the fade line through (0.7, 1) and (1, 0): 1/(0.7 - 1) is about -3.33, so
            // alpha = m*ratio - m; ratio 0.85 gives 0.5.
            float fLeaveFactorAffinMove = 1.0f/(fStayPercentage - 1.0f);
 

            Vector2 vPosition = new Vector2(320.0f, 480.0f);
            if (m_bHasUnlockATrophy)
            {
                if (m_fRatio < fTransitionPercentage)
                {
                    float fCoeff = m_fRatio / fTransitionPercentage;
                    // Restores full tile opacity, which an earlier popup's fade may have left
                    // below 1.
                    m_pTile.SetColor(new Vector4(1,1,1,1));
                    m_pTile.SetScale(fCoeff);
                    // Subtracting half the scaled size keeps the tile centred on (320, 480) while
                    // it grows; at ratio 0.05 the scale is 0.5.
                    m_pTile.SetPosition(new Vector3((vPosition - (fCoeff * m_pTile.GetSize() / 2.0f)), 0.0f));
                    m_pLabel.SetTextColor(new Vector4(1.0f, 1.0f, 1.0f, fCoeff));
                }
                else if (m_fRatio < fStayPercentage)
                {
                    m_pTile.SetScale(1.0f);
                    m_pTile.SetPosition(new Vector3((vPosition - (m_pTile.GetSize() / 2.0f)), 0.0f));
                    m_pLabel.SetTextColor(new Vector4(1.0f, 1.0f, 1.0f,1.0f));
                }
                else
                {
                    //y = mx + b
                    float fCoeff = fLeaveFactorAffinMove * m_fRatio - fLeaveFactorAffinMove;
                    // The fade phase changes only alpha; scale and position stay as the earlier
                    // phases left them.
                    m_pTile.SetColor(new Vector4(1, 1, 1, fCoeff));
                    m_pLabel.SetTextColor(new Vector4(1.0f, 1.0f, 1.0f, fCoeff));
                }
                m_pTile.Display();
            }
            
        }
        public void Start()
        {
            m_oTimer.Start();
        }
        public void Stop()
        {
            m_oTimer.Stop();
        }

        public void ShowAchievement(eTrophies eTrophyId)
        {
            m_eWhichTrophy = eTrophyId;
            m_bHasUnlockATrophy = true;
            // Replaces the timer so elapsed time is measured from the new TimeManager; a trophy
            // shown during a popup restarts the sequence with the new title.
            m_oTimer = new TimeManager();
            m_fRatio = 0.0f;
            m_pLabel.SetVisible(true);

            m_pLabel.SetText(Trophies.oTrophyTable[(int)eTrophyId].title);

		}
    }   
}
