/*
 * Shows an XML-described UI scene while it loads textures and initialises the stage that follows,
 * and reports itself finished only once loading is done and a minimum display time has passed.
 * Init builds the UI scene and a stopped timer, and the first Render starts that timer, so the
 * minimum time counts from the first drawn frame. Update counts its calls and, on the third one,
 * runs the whole loading step for the selected splash id, then calls the next stage's InitScene
 * and Init. Dispose releases the UI scene, clears the shared resource string variables and removes
 * every texture registered through AddTextureDependency.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using System.Diagnostics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
    public class SplashScreen : AbstractStage
    {
        /// <summary>
        /// Set once the time on oTime exceeds m_iMinDuration and never reset, so once true it stays
        /// true.
        /// </summary>
        private bool m_bIsFinished = false;
        /// <summary>
        /// Set after the loading step has run; it makes Update load only once and stops the frame
        /// counter from advancing.
        /// </summary>
        private bool m_bIsLoaded = false;
        /// <summary>
        /// Counts Update calls until loading starts; the pre-increment in Update makes the third
        /// call the one that loads.
        /// </summary>
        private int m_INbUpdate = 0;
        /// <summary>
        /// Stays stopped from Init until the first Render; Update compares its elapsed seconds with
        /// m_iMinDuration.
        /// </summary>
        private TimeManager oTime;
        private UIScene m_UIScene;
        /// <summary>
        /// The same instance the rest of the application reaches through AppMain; Dispose clears
        /// its variables.
        /// </summary>
        private ResourceStringManager m_oResourceStringManager;
        /// <summary>
        /// Texture names added through AddTextureDependency; each one is removed from the scene's
        /// texture bank in Dispose.
        /// </summary>
        private List<string> m_oTextureDependencies;

        /// <summary>
        /// Only stores its arguments; the UI scene is not built until Init. minDuration is compared
        /// against seconds, and splashId picks the texture set loaded in Update (0 or 1; 2 or any
        /// other value loads none).
        /// </summary>
        public SplashScreen(string name, AbstractStage nextStage, string uiScene, float minDuration, int splashId) : base(name)
        {
            NextStage = nextStage;
            m_oTextureDependencies = new List<string>();
            m_oResourceStringManager = AppMain.application.ResourceStringManager;

            m_sUIScene = uiScene;
            m_iMinDuration = minDuration;
            m_iSplashId = splashId;
        }

        /// <summary>
        /// The stage this splash prepares; this class only initialises it and never switches to it.
        /// </summary>
        public AbstractStage NextStage { get; private set; }

        public override void PostInit()
        {
        }

        /// <summary>
        /// Returns true on every call. Loading runs inside a single call, so that frame lasts as
        /// long as the texture requests and the next stage's initialisation take; the stopwatch
        /// measures exactly that span for the log line.
        /// </summary>
        public override bool Update()
        {
            //On attend 2 frames après le renderer avant de commencer le loading car l'écran est pas tout de suite affiché
            if (!m_bIsLoaded && ++m_INbUpdate==3)
            {
                Stopwatch oStopwatch = new Stopwatch();
                oStopwatch.Start();

                // Each id requests a fixed set of textures from the scene's texture bank; the
                // returned textures are discarded, so the calls are made only for their effect on
                // the bank. Id 2 and any unlisted id request nothing and go straight to
                // initialising the next stage.
                switch (m_iSplashId)
                {
                    case 0:
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Background01"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("OBSTACLES"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MOTORIZED_UNIT"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MainMenuBouttonNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MainMenuBouttonClick"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MainMenuBouttonOff"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Chain"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("BombButtonNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("BombButtonPressed"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("TapGesture"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Logo_Valbezo_fblanc_matiere-transparent512x256"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("BG_rank"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tap_Rifle"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideDown_MachineGun"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("LongPress_Frag"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideHorizontal_Mortar"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Pinch_Napalm"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("DoubleSlideDown_Helicopter"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tap_CallOfNinja"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideDown_Shuriken"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("LongPress_Molotov"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideHorizontal_Plane"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Pinch_Gaz"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("DoubleSlide_Mortar"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tap_ShotGun"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideDown_Frag"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("LongPress_Mortar"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideHorizontal_Mine"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Pinch_Electricity"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("DoubleSlide_Nuke"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tap_Tesla"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideDown_Gaz"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("LongPress_Helicopter"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideHorizontal_Napalm"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Pinch_Trap"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("DoubleSlide_ET"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tap_Rocket"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SlideDown_Tesla"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoOff"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoNormal"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign1"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign2"));
                        break;
                    case 1:
                        // Case 1 first takes this texture out of the bank; no other case removes
                        // one.
                        this.Scene.GetTextureBank().RemoveTexture(new ResourceInfo("AmaLogo"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("EXPLOSIONS"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign3"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("CampaignHighlight"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Button_PriceNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Button_PricePressed"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuSoldierBackground"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuSeparatorUp"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuSeparatorUpHighlight"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuHeader"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("XPGaugeFill"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("TrophyLock"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("TrophyUnlock"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("FEEDBACK_LongPress"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Frame"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("SymetricPaper"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Tampon"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("XPGauge"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuDownArrowClick"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuDownArrowNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuDownArrowOff"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuLeftArrowClick"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuSeparatorDownHighlight"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("facebook"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("IconCardBoardCastle"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Button_PriceNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Button_PricePressed"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_highPrice"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_lowPrice"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("InputNameFrame"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MoreGamesNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MoreGamesPressed"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuBackPaper"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MainMenuHeader"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuFrameNormal"));

                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuBouttonSmallOff"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuBouttonSmallNormal"));
                        this.Scene.GetTextureBank().GetTexture(new ResourceInfo("MenuBouttonSmallClick"));

                        // Requests Hero1 through Hero13: i runs from 0 to 12 and i + 1 is
                        // appended, so i = 0 gives "Hero1" and i = 12 gives "Hero13".
                        for (int i = 0; i < 13; ++i)
                        {
                            this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Hero" + (i + 1)));
                        }

                        // Requests Grade01 through Grade09; the "0" is part of the literal prefix,
                        // so i = 8 gives "Grade09", while a tenth entry would give "Grade010".
                        for (int i = 0; i < 9; ++i)
                        {
                            this.Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade0" + (i + 1)));
                        }
                        break;
                    case 2:
                        break;
                }

                // The next stage is initialised inside the splash's own frame, so it is already
                // set up when IsFinished turns true; InitScene runs before Init.
                NextStage.InitScene();
                NextStage.Init();

                oStopwatch.Stop();
                SLogger.Log(LogCategory.E_LOADING, "Loading took " + oStopwatch.ElapsedMilliseconds + "ms >> splash" + m_iSplashId);
                // Set only after NextStage.Init returns, so IsFinished cannot report true while
                // the next stage is only partly initialised.
                m_bIsLoaded = true;
            }

            // Strict comparison that counts only once Render has started the timer: with
            // m_iMinDuration = 2.0, an elapsed 2.0 is not enough but 2.01 is.
            if (oTime.IsRunning && oTime.GetTimeElapsedInSeconds() > m_iMinDuration)
            {
                m_bIsFinished = true;                                 
            }
            // The UI scene is updated on every call, whether or not loading has happened yet.
            m_UIScene.Update();
            return true;
        }

        public override void Dispose()
        {
            // Needs Init to have run, since m_UIScene is created there.
            m_UIScene.Dispose();

            m_oResourceStringManager.ClearVariables();

            // One removal per registration, so a name added twice is removed twice.
            foreach (string sTexture in m_oTextureDependencies)
            {
                this.Scene.GetTextureBank().RemoveTexture(new ResourceInfo(sTexture));
            }

            base.Dispose();
        }

        public override string GetExitName()
        {
            return "";
        }

        public override void Term()
        {
        }

        /// <summary>
        /// Restart and Pause do nothing and report success.
        /// </summary>
        public override bool Restart()
        {
            return true;
        }

        /// <summary>
        /// The first call starts oTime, so the minimum display time is measured from the first
        /// frame drawn, not from construction or Init; later calls only draw.
        /// </summary>
        public override bool Render()
        {
            if (!oTime.IsRunning)
            {
                oTime.Start();
            }

            m_UIScene.DisplayScene();
            return true;
        }

        /// <summary>
        /// Only records the name; nothing is loaded here, and the texture is removed from the bank
        /// in Dispose.
        /// </summary>
        public void AddTextureDependency(string name)
        {
            m_oTextureDependencies.Add(name);
        }

        /// <summary>
        /// Both flags are needed: a splash whose minimum time has passed still waits for loading,
        /// and a quick load still waits for the minimum time.
        /// </summary>
        public override bool IsFinished
        {
            get
            {
                return m_bIsFinished && m_bIsLoaded;
            }
        }

        /// <summary>
        /// Creates a fresh timer and stops it so Render can start it on the first drawn frame, then
        /// builds the UI scene on the stage's _Scene from the XML resource named by uiScene. Update
        /// and Render use m_UIScene and oTime, so Init must run before either of them.
        /// </summary>
        public override bool Init()
        {
            oTime = new TimeManager();

            oTime.Stop();
            m_UIScene = new UIScene(m_oResourceStringManager, _Scene);
            m_UIScene.SetEnabled(true);
            m_UIScene.ParseXMLMenu(new ResourceInfo(m_sUIScene));
            return true;
        }

        public override void Start()
        {
        }

        public override bool Pause()
        {
            return true;
        }

        public override void Resume()
        {
        }

        /// <summary>
        /// Resource name of the XML menu parsed in Init.
        /// </summary>
        private string m_sUIScene;
        /// <summary>
        /// Minimum display time in seconds, compared against oTime; the stage cannot finish before
        /// it has passed.
        /// </summary>
        private float m_iMinDuration;
        /// <summary>
        /// Selects the texture set loaded in Update and appears in the loading log line.
        /// </summary>
        private int m_iSplashId;
    }
}
