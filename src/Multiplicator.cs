/*
 * Tracks a score multiplier that goes from 1 up to at most 3 each time the next-wave button is
 * hit, shows a matching badge that pops in and fades out, and drops back to 1 after ten seconds.
 * NextWaveHasBeenHit raises the value and swaps in a fresh timer, Update polls that timer to end
 * the bonus, and Display reads the ratio that Update stores. Reaching 3 disables the next-wave
 * button, and Update re-enables it only after a further ten-second cooldown that starts when the
 * bonus at 3 ends. Init must run before the other calls, since it supplies the map, UI scene and
 * tiles.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
    public class Multiplicator
    {
        private const float fMultiplicatorDuration = 10.0f;
        private const float fPostMultiplicatorDuration = 10.0f;
        private const int MAXMULTIPLICATOR = 3;

        private WWIIMap m_pWWIIMap;
        private UIScene m_pUIScene;

        private bool m_bPostMultiplicator;
        private int m_iMultiplicator;
        private TimeManager m_oMultiplicatorTimer;
        /// <summary>
        /// Fraction of the ten-second window already elapsed, written by Update and read by
        /// Display; it is reset to 0 whenever the multiplier returns to 1.
        /// </summary>
        private float m_fMultiplicatorRatio;
        /// <summary>
        /// Badge tiles indexed by multiplier minus 2: slot 0 holds Multiplicator2 for a value of 2,
        /// and slot 1 holds Multiplicator3 for 3.
        /// </summary>
        private DynamicTile[] m_pTiles;

        public Multiplicator()
        {
            m_bPostMultiplicator = false;
            m_iMultiplicator = 1;
            m_fMultiplicatorRatio = 0.0f;
            m_oMultiplicatorTimer = new TimeManager();
        }

        public void Init(WWIIMap pMap, Scene pScene, UIScene pUIScene)
        {
            m_pUIScene = pUIScene;
            m_pWWIIMap = pMap;
            m_bPostMultiplicator = false;
            m_iMultiplicator = 1;
            m_fMultiplicatorRatio = 0.0f;
            m_oMultiplicatorTimer = new TimeManager();

            m_pTiles = new DynamicTile[3];

            for (int i = 2; i < 4; i++)
            {
                string sName = "Multiplicator" + i;
                BaseTile pTile = pScene.GetTilesBank().CreateTilesByIdentifier(sName, true);
                m_pTiles[i - 2] = pTile as DynamicTile;
            }
        }

        public void Unload()
        {
            m_pWWIIMap = null;
            m_bPostMultiplicator = false;
            m_iMultiplicator = 1;
            m_fMultiplicatorRatio = 0.0f;

            for (int i = 0; i < 2; i++)
            {
                m_pTiles[i].Dispose();
                m_pTiles[i] = null;
            }
            m_pTiles = null;
        }

        public void Update()
        {
            if (m_iMultiplicator > 1)
            {
                float fDuration = m_oMultiplicatorTimer.GetTimeElapsedInSeconds();

                m_fMultiplicatorRatio = fDuration / fMultiplicatorDuration;

                // When the window ends the bonus resets to 1, and only the top value earns the
                // cooldown, measured by a new timer from this moment.
                if (fDuration > fMultiplicatorDuration)
                {
                    if (m_iMultiplicator == MAXMULTIPLICATOR)
                    {
                        m_oMultiplicatorTimer = new TimeManager();
                        m_bPostMultiplicator = true;
                    }
                    m_iMultiplicator = 1;
                    m_fMultiplicatorRatio = 0.0f;
                }
            }
            else if(m_bPostMultiplicator)
            {
                // After the cooldown the next-wave button is switched back on, undoing what
                // NextWaveHasBeenHit did at the cap.
                if(m_oMultiplicatorTimer.GetTimeElapsedInSeconds() > fPostMultiplicatorDuration)
                {
                    m_bPostMultiplicator = false;
                    OnOffButton pNextWave = m_pUIScene.GetWidgetAtPath<OnOffButton>("Root.IGMenu.NextWave");
                    pNextWave.SetStateOff(false);
                    pNextWave.SetEnabled(true);

                    
                }
            }
        }

        public void Display()
        {
            // Multiplicateur
            float fDisplayPuncher = 0.1f;
            float fDisplayHide = 0.7f;
            // fAlpha is 1/(0.7-1), about -3.33, so fAlpha*ratio - fAlpha equals 3.33*(1-ratio):
            // alpha is 1 at ratio 0.7, 0.5 at 0.85 and 0 at 1.
            float fAlpha = 1.0f / (fDisplayHide - 1.0f);
            Vector2 vCenterScreen = new Vector2(320.0f, 480.0f);

            if (m_iMultiplicator > 1)
            {
                // First tenth of the window, one second: the scale grows linearly, so ratio 0.05
                // gives scale 0.5, and half the scaled size is subtracted so the badge stays
                // centred on (320, 480).
                if (m_fMultiplicatorRatio < fDisplayPuncher)
                {
                    float fScale = m_fMultiplicatorRatio / fDisplayPuncher;
                    m_pTiles[m_iMultiplicator - 2].SetColor(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                    m_pTiles[m_iMultiplicator - 2].SetScale(fScale);
                    m_pTiles[m_iMultiplicator - 2].SetPosition(new Vector3(vCenterScreen - fScale * m_pTiles[m_iMultiplicator - 2].GetSize() / 2.0f, 0.0f));
                }
                else if (m_fMultiplicatorRatio < fDisplayHide)
                {
                    m_pTiles[m_iMultiplicator - 2].SetScale(1.0f);
                    m_pTiles[m_iMultiplicator - 2].SetPosition(new Vector3(vCenterScreen - m_pTiles[m_iMultiplicator - 2].GetSize() / 2.0f, 0.0f));
                }
                else
                {
                    // Last 30 percent: scale and position stay as the hold phase left them, and
                    // only the alpha fades.
                    m_pTiles[m_iMultiplicator - 2].SetColor(new Vector4(1.0f, 1.0f, 1.0f, fAlpha * m_fMultiplicatorRatio - fAlpha));
                }

                m_pTiles[m_iMultiplicator - 2].Display();
            }
        }

        /// <summary>
        /// Forwards to whichever timer is current; Update and NextWaveHasBeenHit swap in new
        /// timers, so Start and Stop affect only the one in use.
        /// </summary>
        public void Start()
        {
            m_oMultiplicatorTimer.Start();
        }

        public void Stop()
        {
            m_oMultiplicatorTimer.Stop();
        }

        //do the multiplication
        public void NextWaveHasBeenHit()
        {
            // Ignored at the cap or during the cooldown; otherwise each hit advances the wave and
            // restarts the window, so the bonus lasts ten seconds from the latest hit.
            if (m_iMultiplicator < MAXMULTIPLICATOR && !m_bPostMultiplicator)
            {
                m_oMultiplicatorTimer = new TimeManager();
                m_pWWIIMap.GetWavesManager().NextWave();
                m_iMultiplicator++;

                // At the cap the button is turned off until Update ends the cooldown.
                if (m_iMultiplicator == MAXMULTIPLICATOR)
                {
                    OnOffButton pNextWave = m_pUIScene.GetWidgetAtPath<OnOffButton>("Root.IGMenu.NextWave");
                    pNextWave.SetStateOff(true);
                    pNextWave.SetEnabled(false);
                }
            }
        }

        public int GetMultiplicator()
        {
            return m_iMultiplicator;
        }
    }
}
