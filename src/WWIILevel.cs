/*
 * Drives one playable level as a stage. Init loads tiles, save settings, the map, power manager,
 * gestures and in-game menu, and restores a save when asked. It then stops everything and calls
 * IntroFXOver to start play. Update moves the level through playing, fading and finished, and
 * IsFinished reports the last state. Each frame the power manager's score and kill counts are
 * added to running totals and checked against trophy thresholds in the shared "Save" settings.
 * Dispose calls BeforeFinish to fill the exit stage and persist statistics before releasing the
 * subsystems.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM {
    public class WWIILevel : AbstractStage
    {
        /// <summary>
        /// The end window fades in over this many seconds once the level is over.
        /// </summary>
        private const float D_FADE_TIME = 2f;
        /// <summary>
        /// After the fade the window holds for this many seconds, so about four seconds pass from
        /// level over to finished.
        /// </summary>
        private const float D_STAY_TIME = 2f;

        protected PowerManager m_pPowerManager;
        protected WWIIMap m_pWWIIMap;
        protected InGameMenu m_pInGameMenu;

        /// <summary>
        /// This timer is restarted at each phase. It measures one-second ticks while playing in
        /// endless mode, and fade and hold progress while fading.
        /// </summary>
        protected TimeManager m_oTime;
        protected TrophiesFeedBack m_oTrophiesFeedBack; 

        /// <summary>
        /// Tracks whether the subsystems are stopped for pause; Update compares it with the menu's
        /// pause state so Stop and Start run only on a change.
        /// </summary>
        protected bool m_bPaused;
        protected bool m_bFading;

        /// <summary>
        /// Holds the "Save" user settings, fetched in Init; map, powers, score and trophy flags are
        /// read from and written to it.
        /// </summary>
        protected UserSettings m_pDict;

        /// <summary>
        /// Starts as a screen-sized camera centred on the screen; SetCamera must be called before
        /// Init to replace the one handed to the menu.
        /// </summary>
        Camera2D m_pCamera = null;

        private ResourceStringManager m_pResource;
        private GestureManager m_pGestureManager;

        /// <summary>
        /// Filled in by BeforeFinish and handed out by GetLevelExit for the stage that follows the
        /// level.
        /// </summary>
        protected LevelExitStage m_oExit;

        /// <summary>
        /// Set when Init restores a save, and cleared on the first playing frame.
        /// </summary>
        private bool m_bHasRestoredGame;

        /// <summary>
        /// Seconds of the run timer; it wraps to 0 at 60.
        /// </summary>
        protected int m_iCurrentScoreS;
        /// <summary>
        /// Whole minutes of the run timer; these feed the played-time trophies and statistics,
        /// while seconds are dropped there.
        /// </summary>
        protected int m_iCurrentScoreM;
        /// <summary>
        /// Running score, made from the power manager's per-frame score plus SetScore and
        /// AddToScore.
        /// </summary>
        protected int m_iScore;

        protected Multiplicator m_oMultiplicator;
        /// <summary>
        /// Selects the elapsed-time display instead of wave progression in Update.
        /// </summary>
        protected bool m_bEndlessMode;

        //- STATE ---
        private WWIILevel.eLevelState m_eLevelState;

        protected Window m_pFakeWin;

        //- Achievements Kill Comptor
        int m_iMaxKilled,
            m_iSoldiersKilled,
            m_iTanksKilled,
            m_iOfficersKilled,
            m_iSSKilled,
            m_iVTBKilled,
            m_iFlameKills,
            m_iElectricityKills = 0;

        /// <summary>
        /// The previous-sessions flags come from the save in CheckAchivements, and the this-session
        /// flags are set on unlock; a trophy fires only if both are false.
        /// </summary>
        protected UnlockedTrophysInLastSession m_sUnlockedAchivementsInPreviousSessions, m_sUnlockedAchivementsInThisSession;

        // Number of time a power has been used
        private int[] m_iPowerUses = new int[6];

        protected short m_iRegistredCurrentFloor;

        protected string m_sPlaylistName;

        /// <summary>
        /// Drawn by the renderer through DisplayGroundPower; it is registered in Init and
        /// unregistered in Dispose.
        /// </summary>
        private CallBackRenderable m_oBackground;

        /// <summary>
        /// Set once when bunker life drops below half; it is reset in Init.
        /// </summary>
        private bool m_bMusicChange;

        public WWIILevel(string levelName, ResourceStringManager resourceStringMan, string musicalTheme) : base(levelName, musicalTheme)
        {
            m_oTrophiesFeedBack = new TrophiesFeedBack();
            m_oMultiplicator = new Multiplicator();

            m_pResource = resourceStringMan;
            
            // Create Camera, the projection will be set to the Application-Camera
            Vector2 cameraSize = new Vector2(AppMain.application.Graphic.Width, AppMain.application.Graphic.Height);

            m_pCamera = new Camera2D();
            m_pCamera.SetSize(cameraSize);
            // The position is half the size, so the view is centred; for example, a 960x544 screen
            // gives a camera at (480, 272).
            m_pCamera.SetPosition(cameraSize / 2f);

            // Create Level Exit
            m_oExit = new LevelExitStage();

            m_bEndlessMode = false;

            m_oBackground = new CallBackRenderable(0f, new CallBackRenderable.RenderOperationDisplayCallback(DisplayGroundPower));

            m_sPlaylistName = "Level";
        }


        public void SetCamera(Camera2D pCamera)
        {
            m_pCamera = pCamera;
        }

        /// <summary>
        /// Subsystems start only if the game is not paused, but the state becomes playing in either
        /// case; after a pause, the resume branch in Update starts them.
        /// </summary>
        public void IntroFXOver()
        {
            if (m_bPaused == false)
                Start();
            m_eLevelState = WWIILevel.eLevelState.ePlaying;
        }

        /// <summary>
        /// Halts the powers, map, multiplier and trophy feedback, and blocks gesture input; Start
        /// reverses each step.
        /// </summary>
        protected virtual void Stop()
        {
            m_pPowerManager.Stop();
            m_pWWIIMap.Stop();
            m_pGestureManager.SetInib(true);
            m_oMultiplicator.Stop();
            m_oTrophiesFeedBack.Stop();
        }

        public override void Start()
        {
            m_pPowerManager.Start();
            m_pWWIIMap.Start();
            m_pGestureManager.SetInib(false);
            m_oMultiplicator.Start();
            m_oTrophiesFeedBack.Start();
        }

        /// <summary>
        /// Runs once per frame and always returns true; the level's end is reported through
        /// IsFinished instead.
        /// </summary>
        public override bool Update()
        {
            // A quit request goes straight to finished, skipping the fade; the flag is reset so
            // the request is handled only once.
            if (m_pInGameMenu.ShouldQuit())
            {
                m_pInGameMenu.ResetShouldQuit();
                m_eLevelState = WWIILevel.eLevelState.eFinished;
            }
            else if (m_eLevelState == WWIILevel.eLevelState.ePlaying)
            {
                if (m_pInGameMenu.GetPause() && !m_bPaused)
                {
                    Stop();
                    m_bPaused = true;
                }
                else if (!m_pInGameMenu.GetPause() && m_bPaused)
                {
                    Start();
                    m_bPaused = false;
                    // The timer is restarted on resume so time spent paused is not counted as an
                    // elapsed second.
                    m_oTime = new TimeManager();
                }

                if (m_bHasRestoredGame)
                {
                    m_bHasRestoredGame = false;
                }

                //update all
                m_pWWIIMap.Update();
                // The map, scene, gestures and menu keep updating while paused, so the menu stays
                // responsive.
                Scene.Update();
                m_pGestureManager.Update();
                m_pInGameMenu.Update();

                if (!m_pInGameMenu.GetPause())
                {
                    bool bShowFeedBack = false;
                    Vector2 pFeedBackPos = new Vector2();

                    m_oMultiplicator.Update();
                    m_oTrophiesFeedBack.Update();

                    int iScoreResult = 0, iScoreCount = 0;

                    // The power manager reports through ref arguments whether to show score
                    // feedback, the points and count to show, and where to show them; the current
                    // multiplier is passed in.
                    m_pPowerManager.Update(ref bShowFeedBack, ref iScoreCount, m_oMultiplicator.GetMultiplicator(), ref iScoreResult, ref pFeedBackPos);
                    if (bShowFeedBack)
                    {
                        m_pInGameMenu.ShowScore(pFeedBackPos, iScoreResult, iScoreCount);
                    }                   


                    // Kill counters are added only on frames with a nonzero score, and they add to
                    // the totals loaded from the save in Init.
                    if (m_pPowerManager.GetScore() != 0)
                    {
                        m_iScore += m_pPowerManager.GetScore();
                        m_pInGameMenu.SetDeathCount(m_iScore);
                        m_iSoldiersKilled += m_pPowerManager.GetSoldiersKilled();
                        m_iTanksKilled += m_pPowerManager.GetTanksKilled();
                        m_iVTBKilled += m_pPowerManager.GetVTBKilled();
                        m_iOfficersKilled += m_pPowerManager.GetOfficersKilled();
                        m_iSSKilled += m_pPowerManager.GetSSKilled();
                        m_iElectricityKills += m_pPowerManager.GetElectricityKills();
                        m_iFlameKills += m_pPowerManager.GetFlameKills();
                    }

                    // Runs every unpaused frame; the flags in each check keep a trophy from firing
                    // twice.
                    UpdateAchivements();

                    if (m_bEndlessMode)
                    {
                        // One second is counted per frame that finds more than a second elapsed,
                        // then the timer restarts, so any overshoot is dropped; 1.03 s counts as 1
                        // s and the 0.03 is lost.
                        if (m_oTime.GetTimeElapsedInSeconds() > 1f)
                        {
                            ++m_iCurrentScoreS;

                            // For example, the 60th tick turns 2:59 into 3:00.
                            if (m_iCurrentScoreS >= 60)
                            {
                                ++m_iCurrentScoreM;
                                m_iCurrentScoreS = 0;
                            }
                            // The display stops updating past 99 minutes, but the counters keep
                            // running.
                            if (m_iCurrentScoreM <= 99)
                            {
                                m_pInGameMenu.SetCurrentScore(m_iCurrentScoreM, m_iCurrentScoreS);
                            }

                            m_oTime = new TimeManager();
                        }
                    }
                    else
                    {
                        m_pInGameMenu.SetCurrentProgression(m_pWWIIMap.GetWavesManager().GetProgression());
                    }

                    // This only raises the flag once, the first time bunker life falls below 0.5.
                    if (!m_bMusicChange && m_pWWIIMap.GetBunkerController().GetLifePerc() < 0.5f)
                    {
                        m_bMusicChange = true;
                    }
                }

                // Entering the fade hides the header and label, restarts the timer, and plays a
                // victory or game-over sound.
                if (IsLevelOver())
                {
                    m_eLevelState = WWIILevel.eLevelState.eFading;
                    m_pInGameMenu.GameOverFade();
                    m_bFading = true;
                    m_oTime = new TimeManager();
                    m_pInGameMenu.GetUIScene().GetWidgetAtPath("Root.EndWindow.HeaderPicture").SetBackColor(new Vector4(1.0f,1.0f,1.0f, 0.0f));
                    m_pInGameMenu.GetUIScene().GetWidgetAtPath("Root.EndWindow.GameOverLabel").SetAlpha(0.0f);

                    String sEffect = m_pWWIIMap.IsVictorious() ? "MissionVictory" : "Gameover";
                    AbstractBasicSoundEffect pSound = AppMain.application.GetSoundEngine().GetEffectByName(sEffect, SoundType.SOUND_TYPE_EFFECT, this);
                    if (pSound != null)
                    {
                        pSound.Start();
                        // The effect is started before being released to the sound engine; the
                        // lines that play officer and difficulty sounds use the same pattern.
                        AppMain.application.GetSoundEngine().ReleaseASoundEffect(pSound, this);
                    }
                }
            }

            // This also runs in the same frame the level became over, so the fade begins at once.
            if (m_eLevelState == WWIILevel.eLevelState.eFading)
            {
                if (m_bFading)
                {
                    Window pMenu = m_pInGameMenu.GetUIScene().GetWidgetAtPath<Window>("Root.EndWindow");
                    pMenu.GetWidgetAtPath<Label>("GameOverLabel").SetText(GetGameOverString());
                    // The window reaches only half opacity by the end of the fade, while the
                    // header and label reach full; at 1 s the window is at 0.25 and the label at
                    // 0.5.
                    pMenu.SetAlpha(m_oTime.GetTimeElapsedInSeconds() / WWIILevel.D_FADE_TIME / 2f);
                    pMenu.GetWidgetAtPath("HeaderPicture").SetAlpha(m_oTime.GetTimeElapsedInSeconds() / WWIILevel.D_FADE_TIME);
                    pMenu.GetWidgetAtPath("GameOverLabel").SetAlpha(m_oTime.GetTimeElapsedInSeconds() / WWIILevel.D_FADE_TIME);

                    // The timer is restarted so the hold time is measured from the end of the
                    // fade.
                    if (m_oTime.GetTimeElapsedInSeconds() >= WWIILevel.D_FADE_TIME)
                    {
                        m_bFading = false;
                        m_oTime = new TimeManager();
                    }
                }                
                else
                {
                    if (m_oTime.GetTimeElapsedInSeconds() >= WWIILevel.D_STAY_TIME)
                    {
                        m_eLevelState = WWIILevel.eLevelState.eFinished;
                    }
                }

                // Keep updating inputs
                Scene.Update();
                m_pInGameMenu.Update();

            
            }

            return true;
        }

        /// <summary>
        /// Only the power manager reads its state back from the save here; the score and timer are
        /// not read back.
        /// </summary>
        public virtual void Restore()
        {
            m_pPowerManager.Restore(m_pDict);
        }

        /// <summary>
        /// Writes map and power state, sets both resume flags to false, and stores score and timer
        /// before saving to storage.
        /// </summary>
        public virtual void Serialize()
        {
            // Map
            m_pWWIIMap.Serialize(m_pDict);

            //Power
            m_pPowerManager.Serialize(m_pDict);

            m_pDict.SetBoolSetting("SavedData", false);
            m_pDict.SetBoolSetting("WasInMenu", false);

            m_pDict.SetIntSetting("NumberOfDeath", m_iScore);
            m_pDict.SetIntSetting("TimerSecond", m_iCurrentScoreS);
            m_pDict.SetIntSetting("TimerMinute", m_iCurrentScoreM);

            // Passing false keeps this run's score out of TotalPoints; only BeforeFinish adds it.
            SaveAchivements(false);

            UserSettingsHelper.Save();
        }

        virtual protected bool IsLevelOver()
        {
            return m_pWWIIMap.IsVictorious() || m_pWWIIMap.IsDefeated();
        }

        virtual protected string GetGameOverString()
        {
            return m_pWWIIMap.IsVictorious() ? "winTitle" : "looseTitle";
        }

        /// <summary>
        /// This is the callback for m_oBackground, so the ground layer of powers is drawn by the
        /// scene renderer.
        /// </summary>
        void DisplayGroundPower()
        {
            m_pPowerManager.DisplayGround();
        }

        /// <summary>
        /// Each flag is read from the save under "TrophySuccess" followed by the trophy's enum
        /// value as an integer; the same key is written on unlock.
        /// </summary>
        private void CheckAchivements()
        {
            m_sUnlockedAchivementsInPreviousSessions.DestroyProps = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyDestroyProps);
            m_sUnlockedAchivementsInPreviousSessions.SoldiersKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillSoldiers);
            m_sUnlockedAchivementsInPreviousSessions.TanksKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillTanks);
            m_sUnlockedAchivementsInPreviousSessions.VTBKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillVTB);
            m_sUnlockedAchivementsInPreviousSessions.OfficerKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillOfficers);
            m_sUnlockedAchivementsInPreviousSessions.SSKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillSS);

            m_sUnlockedAchivementsInPreviousSessions.ElectricityKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyElectricity);
            m_sUnlockedAchivementsInPreviousSessions.FlameKills = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyFlame);

            m_sUnlockedAchivementsInPreviousSessions.TimeEndless = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyTimeEndless);
            m_sUnlockedAchivementsInPreviousSessions.ScoreEndless = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyScoreEndless);
            m_sUnlockedAchivementsInPreviousSessions.TimePlayed = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyTimePlayed);
        }

        /// <summary>
        /// Each check needs the trophy locked in earlier sessions, not yet won this session, and
        /// its counter at or over the threshold. It then shows the trophy, sets the session flag,
        /// and writes the save flag.
        /// </summary>
        protected virtual void UpdateAchivements()
        {
            // Played time is the saved total plus this run's whole minutes, so seconds do not
            // count toward the threshold.
            if (!m_sUnlockedAchivementsInPreviousSessions.TimePlayed &&
                !m_sUnlockedAchivementsInThisSession.TimePlayed &&
                AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("TotalPlayedTime") + m_iCurrentScoreM >= Trophies.TROPHY_REQUIRED_TIME)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyTimePlayed);
                m_sUnlockedAchivementsInThisSession.TimePlayed = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyTimePlayed, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.SoldiersKills &&
                !m_sUnlockedAchivementsInThisSession.SoldiersKills &&
                m_iSoldiersKilled >= Trophies.TROPHY_REQUIRED_SOLDIER_KILL)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyKillSoldiers);
                m_sUnlockedAchivementsInThisSession.SoldiersKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyKillSoldiers, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.TanksKills &&
                !m_sUnlockedAchivementsInThisSession.TanksKills &&
                m_iTanksKilled >= Trophies.TROPHY_REQUIRED_TANK_KILL)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyKillTanks);
                m_sUnlockedAchivementsInThisSession.TanksKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyKillTanks, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.VTBKills &&
                !m_sUnlockedAchivementsInThisSession.VTBKills &&
                m_iVTBKilled >= Trophies.TROPHY_REQUIRED_VTB_KILL)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyKillVTB);
                m_sUnlockedAchivementsInThisSession.VTBKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyKillVTB, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.OfficerKills &&
                !m_sUnlockedAchivementsInThisSession.OfficerKills &&
                m_iOfficersKilled >= Trophies.TROPHY_REQUIRED_OFFICER_KILL)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyKillOfficers);
                m_sUnlockedAchivementsInThisSession.OfficerKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyKillOfficers, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.SSKills &&
                !m_sUnlockedAchivementsInThisSession.SSKills &&
                m_iSSKilled >= Trophies.TROPHY_REQUIRED_SUPER_SOLDIER_KILL)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyKillSS);
                m_sUnlockedAchivementsInThisSession.SSKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyKillSS, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.FlameKills &&
                !m_sUnlockedAchivementsInThisSession.FlameKills &&
                m_iFlameKills >= Trophies.TROPHY_REQUIRED_SOLDIER_BURN)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyFlame);
                m_sUnlockedAchivementsInThisSession.FlameKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyFlame, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.ElectricityKills &&
                !m_sUnlockedAchivementsInThisSession.ElectricityKills &&
                m_iElectricityKills >= Trophies.TROPHY_REQUIRED_SOLDIER_ELECTRIC)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyElectricity);
                m_sUnlockedAchivementsInThisSession.ElectricityKills = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyElectricity, true);
            }
        }

        public override bool Init()
        {
            // The background renderable must be registered before the scene renders, and Dispose
            // removes it again.
            Scene.GetRenderer().RegisterDisplayable(m_oBackground, eRenderingPoolOperationType.ePoolOperationsProjector);

            m_bPaused = false;
            m_bFading = false;

            m_bMusicChange = false;

            // Tiles are loaded before the map and power manager, which are built from
            // Scene.TilesBank.
            Scene.TilesBank.Load(new ResourceInfo("LevelTilesBank"));

            // Get save
            m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");          

            // Create and initialize the map.
            m_pWWIIMap = new WWIIMap(Scene);
            // GetLevelInfo is virtual and may read m_pDict, so the save must be fetched before
            // this point.
            ResourceInfo missionInfo = new ResourceInfo(GetLevelInfo());
            ResourceInfo sequenceInfo = new ResourceInfo(GetWaveSequenceInfo());
            ResourceInfo waveInfo = new ResourceInfo("WavesSettings");
            ResourceInfo powerInfo = new ResourceInfo("PowersSettings");

            // Load base data from files.
            m_pWWIIMap.LoadWaves(waveInfo);            
            m_pWWIIMap.LoadMission(missionInfo, sequenceInfo);
            // The map stays stopped until IntroFXOver or the resume branch in Update starts it.
            m_pWWIIMap.Stop();

            // Create and initialize the Power Manager.
            ResourceInfo powerManagerInfo = new ResourceInfo("PowersSettings");
            
            // -- Create and initialize the Gesture Manager.
            m_pGestureManager = new GestureManager(2);

            // These counters are loaded from the save and written back in SaveAchivements, so
            // power-use and kill totals build up across sessions.
            UserSettingsHelper.GetSavedInt("FireballsCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerFire]);
            UserSettingsHelper.GetSavedInt("CrushCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerExplosion]);
            UserSettingsHelper.GetSavedInt("TsunamiCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerWater]);
            UserSettingsHelper.GetSavedInt("WindCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerWind]);
            UserSettingsHelper.GetSavedInt("LightningCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerElectricity]);
            UserSettingsHelper.GetSavedInt("EarthCount", out m_iPowerUses[(int)GesturesDetail.ePower.ePowerEarthquake]);

            UserSettingsHelper.GetSavedInt("MaxComboKill", out m_iMaxKilled);
            UserSettingsHelper.GetSavedInt("SoldiersKilled", out m_iSoldiersKilled);
            UserSettingsHelper.GetSavedInt("TanksKilled", out m_iTanksKilled);
            UserSettingsHelper.GetSavedInt("VTBKilled", out m_iVTBKilled);
            UserSettingsHelper.GetSavedInt("OfficersKilled", out m_iOfficersKilled);
            UserSettingsHelper.GetSavedInt("SSKilled", out m_iSSKilled);
            UserSettingsHelper.GetSavedInt("ElectricityKills", out m_iElectricityKills);
            UserSettingsHelper.GetSavedInt("FlameKills", out m_iFlameKills);

            // Flags from earlier sessions must be loaded before the first UpdateAchivements, or
            // unlocked trophies would show again.
            CheckAchivements();

            // -- Create and initialize the Power Manager.
            m_pPowerManager = new PowerManager(Scene.TilesBank, m_pWWIIMap, Scene, m_pGestureManager, m_iMaxKilled);
            // Power settings come from the resource file, with the save passed in as well.
            m_pPowerManager.LoadFromFile(powerManagerInfo, m_pDict);
            m_pPowerManager.Stop();

            // -- Register gesture proccessing for each input gesture.
            m_pGestureManager.RegisterGesture(new SingleTapGesture());
            m_pGestureManager.RegisterGesture(new SingleSlideDownGesture());
            m_pGestureManager.RegisterGesture(new SingleLongPressGesture());
            m_pGestureManager.RegisterGesture(new SingleHorizontalGesture());
            m_pGestureManager.RegisterGesture(new SingleSlideUpGesture());
            m_pGestureManager.RegisterGesture(new PinchGesture());
            m_pGestureManager.RegisterGesture(new DoubleSlideDownGesture());

            m_iCurrentScoreS = 0;
            m_iCurrentScoreM = 0;
            m_iScore = 0;

            m_bHasRestoredGame = false;

            // Create and initialize the Menu.
            m_pInGameMenu = new InGameMenu(m_pResource, this, Scene, m_pPowerManager, m_pWWIIMap);
            m_pInGameMenu.SetCamera(m_pCamera);

            // Restore runs when a saved game was left outside the menu, or on a restart from the
            // tutorial; that restart flag is cleared so the next Init does not restore again.
            if ((m_pDict.GetBoolByName("SavedData") && (!m_pDict.GetBoolByName("WasInMenu"))) || (m_pDict.GetBoolByName("RestartFromTuto")))
            {
                m_bHasRestoredGame = true;
                Restore();
                m_pDict.SetBoolSetting("RestartFromTuto", false);
            }

            // Everything is stopped before the intro; IntroFXOver starts it again unless the game
            // is paused.
            Stop();

            AppMain.application.GetSoundEngine().StopMusic();
            AppMain.application.GetSoundEngine().CurrentMusic = "Ambiance";
            AppMain.application.GetSoundEngine().LaunchMusic();
            AppMain.application.GetSoundEngine().PlaySound("MissionBegin");
            RegisterSoundEventListener();

            // Starts the first timing interval for the endless clock.
            m_oTime = new TimeManager();

            m_pInGameMenu.SetDeathCount(m_iScore);
            m_oMultiplicator.Init(m_pWWIIMap, Scene, m_pInGameMenu.GetUIScene());
            m_oTrophiesFeedBack.Init(Scene, m_pInGameMenu.GetUIScene());

            // LAUNCH INTRO
            // If no intro set the IntroFXOver method call
            IntroFXOver();

            // Persists the cleared restart flag and any other settings changed during Init.
            UserSettingsHelper.Save();

            return true;
        }

        /// <summary>
        /// Looks up the mission file name in the mission table by the saved CurrentMission index;
        /// GetWaveSequenceInfo reads the same entry.
        /// </summary>
        virtual protected string GetLevelInfo()
        {
            return WWIIEnum.oMissionTable[m_pDict.GetIntByName("CurrentMission")].filename;
        }

        virtual protected string GetWaveSequenceInfo()
        {
            return WWIIEnum.oMissionTable[m_pDict.GetIntByName("CurrentMission")].filename;
        }

        virtual protected void BeforeFinish()
        {
            //- SET LEVEL EXIT DATAS ---

            // -- Trophy Action
            m_oExit.SetUnlockedTrophy(m_sUnlockedAchivementsInThisSession);

            // -- Graph
            m_oExit.SetVictory(m_pWWIIMap.IsVictorious());
            m_oExit.SetScore(m_iScore);
            // The time is stored in seconds; for example, 3 minutes 25 seconds gives 205.
            m_oExit.SetTime(m_iCurrentScoreM * 60 + m_iCurrentScoreS);

            // -- Save Trophy Stats
            SaveAchivements(true);
        }

        /// <summary>
        /// BeforeFinish runs first, while the map still exists, so the exit data and saved
        /// statistics come from the finished run.
        /// </summary>
        public override void  Dispose()
        {
            BeforeFinish();

            Scene.GetRenderer().UnregisterDisplayable(m_oBackground, eRenderingPoolOperationType.ePoolOperationsProjector);

            m_oMultiplicator.Unload();
            m_oMultiplicator = null;
            m_oTrophiesFeedBack.Unload();
            m_oTrophiesFeedBack = null;
            m_pWWIIMap.Dispose();
            m_pWWIIMap = null;
            m_pGestureManager.Dispose();
            m_pGestureManager = null;
            m_pPowerManager.Dispose();
            m_pPowerManager = null;
            m_pInGameMenu.Dispose();
            m_pInGameMenu = null;

            base.Dispose();
        }

        public override void Term()
        {
            
        }

        /// <summary>
        /// True only in the finished state, reached after the fade and hold or straight away on a
        /// quit request.
        /// </summary>
        public override bool IsFinished
        {
            get
            {
                if (m_eLevelState == WWIILevel.eLevelState.eFinished)
                {
                    return true;                    
                }

                return false;
            }
        }

        /// <summary>
        /// This replaces the score outright; AddToScore adds to it.
        /// </summary>
        public void SetScore(int iDeathCount)
        {
            m_iScore = iDeathCount;
        }

        public void AddToScore(int iNewDeath)
        {
            m_iScore += iNewDeath;
        }

        public LevelExitStage GetLevelExit()
        {
            return m_oExit;
        }

        public bool GetLoadingNeeded()
        {
            return true;
        }

        /// <summary>
        /// Saves statistics through UserSettingsHelper. It keeps the best combo and longest run,
        /// adds this run's minutes to the total played time, and overwrites power-use and kill
        /// counts.
        /// </summary>
        private void SaveAchivements(bool bSaveScore)
        {
            int iSavedScore;

            // Max Combo.
            UserSettingsHelper.GetSavedInt("MaxComboKill", out iSavedScore);
            if (iSavedScore < m_iMaxKilled)
                UserSettingsHelper.SetSavedInt("MaxComboKill", m_iMaxKilled);

            // Total points.
            UserSettingsHelper.GetSavedInt("TotalPoints", out iSavedScore);
            // The score is added to TotalPoints only when bSaveScore is true.
            if (bSaveScore)
                UserSettingsHelper.SetSavedInt("TotalPoints", m_iScore + iSavedScore);

            UserSettingsHelper.GetSavedInt("MaxPlayedTime", out iSavedScore);
            // Only whole minutes are compared, so a run of 2:59 counts as 2.
            if (iSavedScore < m_iCurrentScoreM)
                UserSettingsHelper.SetSavedInt("MaxPlayedTime", m_iCurrentScoreM);

            UserSettingsHelper.GetSavedInt("TotalPlayedTime", out iSavedScore);
            // Every call adds the current minutes to the saved total.
            UserSettingsHelper.SetSavedInt("TotalPlayedTime", iSavedScore + m_iCurrentScoreM);

            // Power Count
            UserSettingsHelper.SetSavedInt("FireballsCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerFire]);
            UserSettingsHelper.SetSavedInt("CrushCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerExplosion]);
            UserSettingsHelper.SetSavedInt("WindCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerWind]);
            UserSettingsHelper.SetSavedInt("TsunamiCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerWater]);
            UserSettingsHelper.SetSavedInt("LightningCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerElectricity]);
            UserSettingsHelper.SetSavedInt("EarthCount", m_iPowerUses[(int)GesturesDetail.ePower.ePowerEarthquake]);

            // Trophies Action Count
            UserSettingsHelper.SetSavedInt("SoldiersKilled", m_iSoldiersKilled);
            UserSettingsHelper.SetSavedInt("TanksKilled", m_iTanksKilled);
            UserSettingsHelper.SetSavedInt("VTBKilled", m_iVTBKilled);
            UserSettingsHelper.SetSavedInt("OfficersKilled", m_iOfficersKilled);
            UserSettingsHelper.SetSavedInt("SSKilled", m_iSSKilled);
            UserSettingsHelper.SetSavedInt("ElectricityKills", m_iElectricityKills);
            UserSettingsHelper.SetSavedInt("FlameKills", m_iFlameKills);
        }



        public void NextWavePressed()
        {
            m_oMultiplicator.NextWaveHasBeenHit();
        }

        /// <summary>
        /// Pauses through the menu's pause button, then stops the subsystems; setting m_bPaused
        /// lets Update's resume branch restart them when the menu unpauses.
        /// </summary>
        public void Suspend()
        {
            m_pInGameMenu.PauseButtonClick(null);
            Stop();
            m_bPaused = true;
        }

        /// <summary>
        /// The waves manager calls these handlers by event name while waves run.
        /// </summary>
        protected void RegisterSoundEventListener()
        {
            m_pWWIIMap.GetWavesManager().ListenEvent("OfficerSound", new WavesManager.CallBackWaveEvent(PlayOfficerSound));
            m_pWWIIMap.GetWavesManager().ListenEvent("DifficultySound", new WavesManager.CallBackWaveEvent(PlayDifficultySound));
        }

        private void PlayOfficerSound(string sEventName)
        {
            AbstractBasicSoundEffect oOfficerSound = AppMain.application.GetSoundEngine().GetEffectByName("Officier_motiv01", SoundType.SOUND_TYPE_EFFECT, this);
            if (oOfficerSound != null)
            {
                oOfficerSound.Start();
                AppMain.application.GetSoundEngine().ReleaseASoundEffect(oOfficerSound, this);
            }
        }

        private void PlayDifficultySound(string sEventName)
        {
            AbstractBasicSoundEffect oOfficerSound = AppMain.application.GetSoundEngine().GetEffectByName("Info02", SoundType.SOUND_TYPE_EFFECT, this);
            if (oOfficerSound != null)
            {
                oOfficerSound.Start();
                AppMain.application.GetSoundEngine().ReleaseASoundEffect(oOfficerSound, this);
            }
        }

        #region AbstractStage Functions

        public override void PostInit()
        {
        }

        public override bool Restart()
        {
            return true;
        }

        /// <summary>
        /// Only the map is stopped here; Resume starts only the map again.
        /// </summary>
        public override bool Pause()
        {
            m_pWWIIMap.Stop();

            return true;
        }

        public override void Resume()
        {
            m_pWWIIMap.Start();
        }

        public override bool Render()
        {
            // Graphics state is reset to white colour, identity matrices and no depth buffer
            // before drawing.
            AppMain.application.Graphic.SetCurrentColor(Vector4.One);
            AppMain.application.Graphic.SetModelViewMatrix(Matrix4.Identity);
            AppMain.application.Graphic.SetTextureMatrix(Matrix4.Identity);
            AppMain.application.Graphic.SetCurrentColor(Vector4.One);
            AppMain.application.Graphic.DisableZBuffer();

            // The finished state draws only the menu; otherwise layers are drawn from back to
            // front, ending with the UI.
            if (m_eLevelState == WWIILevel.eLevelState.eFinished)
            {
                m_pInGameMenu.Display();
            }
            else
            {
                // Powers
                if (m_eLevelState == WWIILevel.eLevelState.ePlaying)
                {
                   // The back layer of powers is drawn only while playing, not during the fade.
                   m_pPowerManager.DisplayBack();
                }

                // WWIIMap
                m_pWWIIMap.DisplayBackground();


                // Scene
                Scene.GetRenderer().Render();

                // Buildings
                Scene.GetBackgroundManager().Display();

                // Powers
                m_pPowerManager.Display();

                // UI
                m_oMultiplicator.Display();
                m_oTrophiesFeedBack.Display();
                m_pInGameMenu.Display();
            }
            return true;
        }       

        public override string GetExitName()
        {
            // When background music is enabled, the current music stops, the victory sound plays,
            // and "Musique" starts; the exit name is the same either way.
            if (!AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled())
            {
                AppMain.application.GetSoundEngine().StopMusic();
                if (!AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled())
                {
                    AppMain.application.GetSoundEngine().PlaySound("MissionVictory");
                }
                AppMain.application.GetSoundEngine().PlayMusic("Musique");
            }
            return "EndGame";
        }

        #endregion

        /// <summary>
        /// Update moves forward through these states, with eFinished as the last one.
        /// </summary>
        public enum eLevelState
        {
            ePlaying,
            eFading,
            eFinished
        };
    }
}
