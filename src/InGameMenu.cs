/*
 * Drives the in-game HUD and its pause, quit and game-over popups, all loaded from the
 * "InGameMenu" XML layout into one UIScene. The constructor wires the button callbacks, looks up
 * the labels and six power slots, builds the life gauge for the bunker controller and prepares a
 * pool of five floating score labels. The game loop reads GetPause, GetFade and ShouldQuit and
 * calls Update each frame, which refreshes the power cooldown rings and pulsing highlights. A
 * floating score runs a chain of transitions: a short hold, then a fade and slide, and the end of
 * the fade hides the label so the pool can reuse it.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics; 
using Sce.PlayStation.HighLevel.GameEngine2D; 
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;



namespace HillsOfGloryPSM
{    
    /// <summary>
    /// Dispose releases only the UIScene created in the constructor; the level, scene, managers and
    /// map passed in are just held as references and are left alone.
    /// </summary>
    public class InGameMenu : System.IDisposable
    {
        public void Dispose()
        {
            m_pUIScene.Dispose();
        }
        
        /// <summary>
        /// Every widget lookup comes after ParseXMLMenu, since the paths name widgets defined by
        /// that layout.
        /// </summary>
        public InGameMenu (ResourceStringManager pManager, WWIILevel pLevel, Scene pScene, PowerManager pPowerManager, WWIIMap pWWIIMap)
        {
            m_pScene = pScene;
            m_pManager = pManager;
            m_pPowerManager = pPowerManager;
            m_pWWIIMap = pWWIIMap;
            m_pLevel = pLevel;
                 
            m_pUIScene = new UIScene(pManager, pScene);
            m_pUIScene.SetEnabled(true);
                 
            m_pUIScene.ParseXMLMenu(new ResourceInfo("InGameMenu"));

            // The bunker controller is handed the life gauge built below, so the gauge it drives
            // is the one placed in this HUD.
            m_pBunkerController = m_pWWIIMap.GetBunkerController();
            
            // Assigner les callbacks sur les boutons
            m_bPause = false;
            m_bFade = false;
            
            // Button flow: Pause opens PauseWindow, Resume closes it, the pause window's Button
            // swaps it for MainMenuPopup, whose OK sets the quit flag and whose Cancel goes back
            // to PauseWindow.
            m_pUIScene.GetWidgetAtPath<Button>("Root.IGMenu.NextWave").SetCallback(NextWaveButtonClick);
            m_pUIScene.GetWidgetAtPath<Button>("Root.IGMenu.Pause").SetCallback(PauseButtonClick);
            m_pUIScene.GetWidgetAtPath<Button>("Root.PauseWindow.Resume").SetCallback(ContinueButtonClick);
            m_pUIScene.GetWidgetAtPath<Button>("Root.PauseWindow.Button").SetCallback(MainMenuButtonClick);
            m_pUIScene.GetWidgetAtPath<Button>("Root.MainMenuPopup.OK").SetCallback(MainMenuButtonConfirmClick);
            m_pUIScene.GetWidgetAtPath<Button>("Root.MainMenuPopup.Cancel").SetCallback(MainMenuButtonNoClick);

            // Récupérer les labels pour les mises a jour
            m_pScoreLabel = m_pUIScene.GetWidgetAtPath<Label>("Root.IGMenu.Score");
            // The Time label holds the six-digit count written by SetDeathCount, while the Score
            // label holds the MM:SS text of SetCurrentScore or the percentage of
            // SetCurrentProgression.
            m_pDeathCount = m_pUIScene.GetWidgetAtPath<Label>("Root.IGMenu.Time");
            
            // Récupérer les images des cooldown de pouvoirs et les highlights des cooldown
            m_pPowersWidget[0] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power1");
            m_pPowersWidget[1] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power2");
            m_pPowersWidget[2] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power3");
            m_pPowersWidget[3] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power4");
            m_pPowersWidget[4] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power5");
            m_pPowersWidget[5] = m_pUIScene.GetWidgetAtPath<ConcentricLoadingWidget>("Root.IGMenu.Power6");
            
            // Every ring starts at 0.01; slots whose power is loaded are set back to 0.0 further
            // down, so the small value remains only on empty slots.
            m_pPowersWidget[0].SetParametricAngleValue(0.01f);
            m_pPowersWidget[1].SetParametricAngleValue(0.01f);
            m_pPowersWidget[2].SetParametricAngleValue(0.01f);
            m_pPowersWidget[3].SetParametricAngleValue(0.01f);
            m_pPowersWidget[4].SetParametricAngleValue(0.01f);
            m_pPowersWidget[5].SetParametricAngleValue(0.01f);
            
            m_pHighlightWidget[0] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull1");
            m_pHighlightWidget[1] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull2");
            m_pHighlightWidget[2] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull3");
            m_pHighlightWidget[3] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull4");
            m_pHighlightWidget[4] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull5");
            m_pHighlightWidget[5] = m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu.PowerFull6");
            
            // Highlights start invisible; Update pulses them only while their power is loaded.
            m_pHighlightWidget[0].SetAlpha(0.0f);
            m_pHighlightWidget[1].SetAlpha(0.0f);
            m_pHighlightWidget[2].SetAlpha(0.0f);
            m_pHighlightWidget[3].SetAlpha(0.0f);
            m_pHighlightWidget[4].SetAlpha(0.0f);
            m_pHighlightWidget[5].SetAlpha(0.0f);
            
            // Gestion nexus
            m_pLifeGauge = new LifeGauge(m_pScene.GetTilesBank());
            // SetLocation on the gauge also moves its three tiles to this position.
            m_pLifeGauge.SetLocation(new Vector2(237, 935));
            m_pBunkerController.SetLifeGauge(m_pLifeGauge);
            
            // The gauge is placed inside the IGMenu container next to the other HUD widgets.
            m_pUIScene.GetWidgetAtPath<Container>("Root.IGMenu").AddWidget(m_pLifeGauge);
            
            m_pScoreLabel.SetMode(AlignMode.eAlignModeCenter | AlignMode.eAlignModeVerticalCenter);
            // These placeholder texts have the same shape as the text produced by SetCurrentScore
            // and SetDeathCount.
            m_pScoreLabel.SetFormattedText("00:00");
            
            m_pDeathCount.SetMode(AlignMode.eAlignModeCenter | AlignMode.eAlignModeVerticalCenter);
            m_pDeathCount.SetFormattedText("000000");

            // Must run before the texture block below, which reads the slots this call fills.
            GetPowerInstance();

            // Texture des powers
            if (m_pPowers[0] != null)
            {
                // The power's name is also used as the resource name of its icon texture.
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic1").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[0].GetName())));
                m_pPowersWidget[0].SetParametricAngleValue(0.0f);
            }
            if (m_pPowers[1] != null)
            {
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic2").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[1].GetName())));
                m_pPowersWidget[1].SetParametricAngleValue(0.0f);
            }
            if (m_pPowers[2] != null)
            {
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic3").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[2].GetName())));
                m_pPowersWidget[2].SetParametricAngleValue(0.0f);
            }
            if (m_pPowers[3] != null)
            {
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic4").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[3].GetName())));
                m_pPowersWidget[3].SetParametricAngleValue(0.0f);
            }
            if (m_pPowers[4] != null)
            {
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic5").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[4].GetName())));
                m_pPowersWidget[4].SetParametricAngleValue(0.0f);
            }
            if (m_pPowers[5] != null)
            {
                m_pUIScene.GetWidgetAtPath("Root.IGMenu.PowerPic6").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo(m_pPowers[5].GetName())));
                m_pPowersWidget[5].SetParametricAngleValue(0.0f);
            }

            // Gestion Score Number
            InitScoreShow();

            // Only the OK button of MainMenuPopup sets this flag, and ResetShouldQuit clears it.
            m_bShouldQuit = false;
            m_bShowPower = true;
        }
        
        public UIScene GetUIScene()
        {
            return m_pUIScene;
        }
        
        /// <summary>
        /// Maps power types to fixed slots: 0 and 1 gunman, 2 and 3 artilleryman, 4 and 5
        /// logistician, matching widgets Power1 to Power6. A type that is not loaded leaves its
        /// slot null, which the constructor and Update treat as an empty slot.
        /// </summary>
        public void GetPowerInstance()
        {
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_GUNMAN_FIRST)) m_pPowers[0] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_GUNMAN_FIRST);
            else m_pPowers[0] = null;
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_GUNMAN_SECOND)) m_pPowers[1] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_GUNMAN_SECOND);
            else m_pPowers[1] = null;
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_ARTILLERYMAN_FIRST)) m_pPowers[2] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_ARTILLERYMAN_FIRST);
            else m_pPowers[2] = null;
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_ARTILLERYMAN_SECOND)) m_pPowers[3] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_ARTILLERYMAN_SECOND);
            else m_pPowers[3] = null;
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_LOGISTICIAN_FIRST)) m_pPowers[4] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_LOGISTICIAN_FIRST);
            else m_pPowers[4] = null;
            if (m_pPowerManager.IsPowerLoaded(PowerType.E_POWER_LOGISTICIAN_SECOND)) m_pPowers[5] = m_pPowerManager.GetPowerByType(PowerType.E_POWER_LOGISTICIAN_SECOND);
            else m_pPowers[5] = null;
        }
        
        public void ResetShouldQuit()
        {
            m_bShouldQuit = false;
        }
        
        /// <summary>
        /// Read by the caller; once set, it stays true until ResetShouldQuit is called.
        /// </summary>
        public bool ShouldQuit()
        {
            return m_bShouldQuit;
        }
        
        /// <summary>
        /// Hides the open popup and resumes sound unless sound effects are disabled, undoing what
        /// PauseButtonClick did.
        /// </summary>
        public void ContinueButtonClick(Widget pSender)
        {
            m_bPause = false;
            ContainerWithTransition pC = m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root");
            pC.HidePopup();
            
            if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
            {
                AppMain.application.GetSoundEngine().ResumeSound();
            }
        }
        
        /// <summary>
        /// Hides the pause window first so only one popup is shown at a time, then opens the quit
        /// confirmation.
        /// </summary>
        public void MainMenuButtonClick(Widget pSender)
        {
            ContainerWithTransition pC = m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root");
            Window pWindow = m_pUIScene.GetWidgetAtPath<Window>("Root.MainMenuPopup");
            pC.HidePopup();
            pC.ShowPopup(pWindow);
            
        }
        
        /// <summary>
        /// Only sets the flag; the popup stays open, and leaving the level is left to whatever
        /// reads ShouldQuit.
        /// </summary>
        public void MainMenuButtonConfirmClick(Widget pSender)
        {
            m_bShouldQuit = true;
        }
        
        /// <summary>
        /// Goes back from the confirmation to the pause window, so the game stays paused.
        /// </summary>
        public void MainMenuButtonNoClick(Widget pSender)
        {
            ContainerWithTransition pC = m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root");
            Window pWindow = m_pUIScene.GetWidgetAtPath<Window>("Root.PauseWindow");
            pC.HidePopup();
            pC.ShowPopup(pWindow);
        }
        
        /// <summary>
        /// Forwards to the level; the HUD keeps no wave state of its own.
        /// </summary>
        public void NextWaveButtonClick(Widget pSender)
        {
            m_pLevel.NextWavePressed();
        }
        
        /// <summary>
        /// Pauses like the pause button but shows no popup and plays no sound; the camera, if one
        /// was set, is moved back to the origin.
        /// </summary>
        public void Pause()
        {
            if (m_pCamera != null) m_pCamera.SetPosition(Vector2.Zero);
            m_bPause = true;
            
            if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
            {
                AppMain.application.GetSoundEngine().PauseSound();
            }
        }
        
        /// <summary>
        /// Counterpart of Pause: clears the flag and resumes sound without touching any popup.
        /// </summary>
        public void Continue()
        {
            m_bPause = false;
            
            if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
            {
                AppMain.application.GetSoundEngine().ResumeSound();
            }
        }
        
        public void Display()
        {
            m_pUIScene.DisplayScene();
        }
        
        /// <summary>
        /// The camera reset is skipped when SetCamera was never called. Sound is paused and the
        /// "InterfacePause" sound played only when sound effects are enabled.
        /// </summary>
        public void PauseButtonClick(Widget pSender)
        {
            if (m_pCamera != null) m_pCamera.SetPosition(Vector2.Zero);
            m_bPause = true;
            ContainerWithTransition pC = m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root");
            Window pWindow = m_pUIScene.GetWidgetAtPath<Window>("Root.PauseWindow");
            pC.ShowPopup(pWindow);
            
            if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
            {
                AppMain.application.GetSoundEngine().PauseSound();
                AppMain.application.GetSoundEngine().PlaySound("InterfacePause");
            }
        }
        
        /// <summary>
        /// Sets the fade flag, which freezes the power HUD in Update, and shows the end window; no
        /// method here clears the flag again.
        /// </summary>
        public void GameOverFade()
        {
            if (m_pCamera != null) m_pCamera.SetPosition(Vector2.Zero);
            m_bFade = true;
            ContainerWithTransition pC = m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root");
            Window pWindow = m_pUIScene.GetWidgetAtPath<Window>("Root.EndWindow");
            pC.ShowPopup(pWindow);
        }
        
        public bool GetPause()
        {
            return m_bPause;
        }
        
        public bool GetFade()
        {
            return m_bFade;
        }

        /// <summary>
        /// Left-pads to six digits by adding one zero for each threshold the value does not reach:
        /// 42 fails the 100000, 10000, 1000 and 100 tests and passes 10, giving "0000" + "42" =
        /// "000042". Values of a million or more print in full with no padding.
        /// </summary>
        public void SetDeathCount(int iCount)
        {
            string sString = 
                (iCount >= 100000 ? "" : "0") + 
                (iCount >= 10000 ? "" : "0") + 
                (iCount >= 1000 ? "" : "0") + 
                (iCount >= 100 ? "" : "0") + 
                (iCount >= 10 ? "" : "0") + 
                
                (iCount.ToString());
            
            m_pDeathCount.SetFormattedText(sString);
        }
        
        /// <summary>
        /// Formats as MM:SS with each part padded to two digits, e.g. (3, 7) gives "03:07"; minutes
        /// of 100 or more print all their digits.
        /// </summary>
        public void SetCurrentScore(int iScoreM, int iScoreS)
        {
            string sString = 
                (iScoreM >= 10 ? "" : "0") + 
                (iScoreM.ToString()) + ":" + 
                (iScoreS >= 10 ? "" : "0") +
                (iScoreS.ToString());
            
            m_pScoreLabel.SetFormattedText(sString);
        }
        
        /// <summary>
        /// Writes to the same label as SetCurrentScore, so whichever runs last is shown. The cast
        /// truncates toward zero: 0.456 becomes 45.6, which is shown as "45 %".
        /// </summary>
        public void SetCurrentProgression(float fProgression)
        {
            int iProgression = (int) (fProgression * 100.0f);
            string sString = iProgression.ToString() + " %";
            
            m_pScoreLabel.SetFormattedText(sString);
        }
        
        /// <summary>
        /// Optional; the pause and fade methods reset its position only when one has been set.
        /// </summary>
        public void SetCamera(Camera2D pCamera)
        {
            m_pCamera = pCamera;
        }
        
        /// <summary>
        /// During the end fade the power HUD is frozen, but the UIScene update at the bottom still
        /// runs.
        /// </summary>
        public void Update()
        {
            if (!m_bFade)
            {
                // Update de la fenetre de HUD
                for (int iI = 0 ; iI < 6 ; iI++)
                {
                    if (m_pPowers[iI] != null)
                    {
                        // The reload ratio drives the cooldown ring directly on every frame.
                        m_pPowersWidget[iI].SetParametricAngleValue(m_pPowers[iI].GetReloadRatio());
                    
                        // A fresh timer marks the moment the power finished reloading, so the
                        // pulse below starts from zero alpha.
                        if (m_pPowers[iI].HasReloaded())
                            m_oHighlightTimer[iI] = new TimeManager();
                            
                        if (m_pPowers[iI].Loaded())
                        {
                            // Alpha is |sin(3t)|, which goes from 0 to 1 and back every pi/3
                            // seconds, about 1.05 s; e.g. at t = 0.5 s, sin(1.5) is about 0.997.
                            float fAlpha = (float) System.Math.Sin(m_oHighlightTimer[iI].GetTimeElapsedInSeconds() * 3.0f);
                            
                            m_pHighlightWidget[iI].SetAlpha(fAlpha >= 0 ? fAlpha : -fAlpha);
                        }
                        else
                        {
                            // The highlight is hidden whenever Loaded reports false.
                            m_pHighlightWidget[iI].SetAlpha(0.0f);
                        }
                    }
                }
           }
            
            m_pUIScene.Update();
        }
        
        /// <summary>
        /// Builds the pool of five floating score labels, hidden and parked off screen at (-50,
        /// -50). ShowScore uses the hidden state to find a free label.
        /// </summary>
        public void InitScoreShow()
        {
            string sFont = "KitLocalisation";
            
            m_pLabelScore[0] = new Label();
            m_pLabelScore[0].SetLocation(new Vector2(-50.0f, -50.0f));
            m_pLabelScore[0].SetSize(new Vector2(320.0f, 40.0f));
            m_pLabelScore[0].SetVisible(false);
            m_pUIScene.AddWidgetToScene(m_pLabelScore[0]);
            
            m_pLabelScore[1] = new Label();
            m_pLabelScore[1].SetLocation(new Vector2(-50.0f, -50.0f));
            m_pLabelScore[1].SetSize(new Vector2(320.0f, 40.0f));
            m_pLabelScore[1].SetVisible(false);
            m_pUIScene.AddWidgetToScene(m_pLabelScore[1]);
            
            m_pLabelScore[2] = new Label();
            m_pLabelScore[2].SetLocation(new Vector2(-50.0f, -50.0f));
            m_pLabelScore[2].SetSize(new Vector2(320.0f, 40.0f));
            m_pLabelScore[2].SetVisible(false);
            m_pUIScene.AddWidgetToScene(m_pLabelScore[2]);
            
            m_pLabelScore[3] = new Label();
            m_pLabelScore[3].SetLocation(new Vector2(-50.0f, -50.0f));
            m_pLabelScore[3].SetSize(new Vector2(320.0f, 40.0f));
            m_pLabelScore[3].SetVisible(false);
            m_pUIScene.AddWidgetToScene(m_pLabelScore[3]);
            
            m_pLabelScore[4] = new Label();
            m_pLabelScore[4].SetLocation(new Vector2(-50.0f, -50.0f));
            m_pLabelScore[4].SetSize(new Vector2(320.0f, 40.0f));
            m_pLabelScore[4].SetVisible(false);
            m_pUIScene.AddWidgetToScene(m_pLabelScore[4]);
            
            // Transition callbacks take no arguments, so each label index gets its own wrapper
            // method to pass the index on. Both callback arrays are indexed like m_pLabelScore.
            m_oLabelScoreStayEndedCallbacks[0] = Score0StayEnded;
            m_oLabelScoreStayEndedCallbacks[1] = Score1StayEnded;
            m_oLabelScoreStayEndedCallbacks[2] = Score2StayEnded;
            m_oLabelScoreStayEndedCallbacks[3] = Score3StayEnded;
            m_oLabelScoreStayEndedCallbacks[4] = Score4StayEnded;
            
            m_oLabelScoreDisappearEndedCallbacksPart2[0] = Score0FadeEnded;
            m_oLabelScoreDisappearEndedCallbacksPart2[1] = Score1FadeEnded;
            m_oLabelScoreDisappearEndedCallbacksPart2[2] = Score2FadeEnded;
            m_oLabelScoreDisappearEndedCallbacksPart2[3] = Score3FadeEnded;
            m_oLabelScoreDisappearEndedCallbacksPart2[4] = Score4FadeEnded;

            m_pLabelScore[0].SetFont(sFont);
            m_pLabelScore[1].SetFont(sFont);
            m_pLabelScore[2].SetFont(sFont);
            m_pLabelScore[3].SetFont(sFont);
            m_pLabelScore[4].SetFont(sFont);
        }

        public void Score0StayEnded()
        {
            ScoreXStayEnded(0);
        }
        
        public void Score1StayEnded()
        {
            ScoreXStayEnded(1);
        }
        
        public void Score2StayEnded()
        {
            ScoreXStayEnded(2);
        }
        
        public void Score3StayEnded()
        {
            ScoreXStayEnded(3);
        }
        
        public void Score4StayEnded()
        {
            ScoreXStayEnded(4);
        }
        
        /// <summary>
        /// Second stage of a floating score, run when its hold ends: fades the text alpha from 1 to
        /// 0 over one second while sliding the label 20 units along +Y. The current RGB is read
        /// first so the multiplier tint set by ShowScore is kept. Only the color transition reports
        /// completion, which hides the label; both transitions last one second, so the slide ends
        /// with it.
        /// </summary>
        public void ScoreXStayEnded(int iNum)
        {
            Vector4 v = m_pLabelScore[iNum].GetTextColor();
            
            Vector4LerpTransition oColorTransition = new Vector4LerpTransition(new Vector4(v.X, v.Y, v.Z, 1.0f), new Vector4(v.X, v.Y, v.Z, 0.0f), m_pLabelScore[iNum].SetTextColor, 1.0f);
            Vector2LerpTransition oLocationTransition = new Vector2LerpTransition(m_pLabelScore[iNum].GetLocation(), m_pLabelScore[iNum].GetLocation() + new Vector2(0.0f, 20.0f), m_pLabelScore[iNum].SetLocation, 1.0f);

            oColorTransition.SetOnTransitionCompleteCallBack(m_oLabelScoreDisappearEndedCallbacksPart2[iNum]);
            
            oColorTransition.Start();
            oLocationTransition.Start();
            
            m_pScene.GetTransitionManager().RegisterTransition(oColorTransition);
            m_pScene.GetTransitionManager().RegisterTransition(oLocationTransition);
        }
        
        public void Score0FadeEnded()
        {
            ScoreXFadeEnded(0);
        }
        
        public void Score1FadeEnded()
        {
            ScoreXFadeEnded(1);
        }
        
        public void Score2FadeEnded()
        {
            ScoreXFadeEnded(2);
        }
        
        public void Score3FadeEnded()
        {
            ScoreXFadeEnded(3);
        }
        
        public void Score4FadeEnded()
        {
            ScoreXFadeEnded(4);
        }
        
        /// <summary>
        /// Hiding the label returns it to the pool that ShowScore searches.
        /// </summary>
        public void ScoreXFadeEnded(int iNum)
        {
            m_pLabelScore[iNum].SetVisible(false);
        }
        
        /// <summary>
        /// Takes the first hidden label. Nothing is shown when the score is zero or all five labels
        /// are in use. The color follows the multiplier capped at 3: 0 and 1 give white, 2 yellow,
        /// and 3 or more yellow-green (0.5, 1, 0).
        /// </summary>
        public void ShowScore(Vector2 vPosition, int iScore, int iMaxMultiplicator)
        {
            if (iScore == 0) return;
            
            int i = 0;
            for (; i < 5 ; i++)
            {
                if (!m_pLabelScore[i].IsVisible()) 
                {
                    break;
                }
            }
            
            if (i == 5) return;
            
            m_pLabelScore[i].SetVisible(true);
            // The text color is first reset to opaque white, since a reused label still carries
            // the zero alpha left by its last fade.
            m_pLabelScore[i].SetTextColor(Vector4.One);
            m_pLabelScore[i].SetLocation(vPosition);
            m_pLabelScore[i].SetFormattedText("+" + iScore.ToString());
            
            Vector4[] aColors = {Vector4.One, Vector4.One, new Vector4(1, 1, 0, 1), new Vector4(0.5f, 1, 0, 1)};
            int iMaxColor = (iMaxMultiplicator >= 3 ? 3 : iMaxMultiplicator);
            
            m_pLabelScore[i].SetTextColor(aColors[iMaxColor]);
            
            // Start Transition
            Vector4LerpTransition oTransition = new Vector4LerpTransition(Vector4.One, Vector4.One, m_pLabelScore[i].SetBackColor, 0.25f);
            // A transition from One to One keeps writing the same back color, so it acts only as a
            // 0.25 s hold before the fade stage starts.
            oTransition.SetOnTransitionCompleteCallBack(m_oLabelScoreStayEndedCallbacks[i]);
            
            oTransition.Start();
            m_pScene.GetTransitionManager().RegisterTransition(oTransition);
        }
        
        /// <summary>
        /// Indexed by slot 0 to 5 as filled by GetPowerInstance; null means the slot has no power.
        /// </summary>
        private AbstractPower[] m_pPowers = new AbstractPower[6];
        
        private ConcentricLoadingWidget[] m_pPowersWidget = new ConcentricLoadingWidget[6];
        private Widget[] m_pHighlightWidget = new Widget[6];
        /// <summary>
        /// Per-slot timers, restarted when a power finishes reloading, that time the highlight
        /// pulse.
        /// </summary>
        private TimeManager[] m_oHighlightTimer = new TimeManager[6];
        
        private UIScene m_pUIScene;
        private ResourceStringManager m_pManager;
        private Scene m_pScene;
        
        /// <summary>
        /// Set by both Pause and PauseButtonClick, and cleared by Continue and the Resume button.
        /// </summary>
        private bool m_bPause;
        /// <summary>
        /// Set by GameOverFade and never cleared afterwards.
        /// </summary>
        private bool m_bFade;

        private Label m_pScoreLabel;
        private Label m_pDeathCount;
        private LifeGauge m_pLifeGauge;
        private PowerManager m_pPowerManager;
        private WWIIMap m_pWWIIMap;
        private WWIILevel m_pLevel;
        private BunkerController m_pBunkerController;
        private Camera2D m_pCamera;

        private bool m_bShouldQuit;
        private bool m_bShowPower;

        /// <summary>
        /// Pool of floating score labels; a visible label is in use.
        /// </summary>
        private Label[] m_pLabelScore = new Label[5];
        private BasicTransition.TransitionEnded[] m_oLabelScoreStayEndedCallbacks = new BasicTransition.TransitionEnded[5];
        private BasicTransition.TransitionEnded[] m_oLabelScoreDisappearEndedCallbacksPart2 = new BasicTransition.TransitionEnded[5];
    }
}
