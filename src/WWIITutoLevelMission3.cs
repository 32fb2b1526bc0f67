/*
 * Runs a tutorial level in which the first four powers start usable and the fifth and sixth are
 * unlocked by popups that wave events trigger. Init resets the tutorial flags, hides every power
 * widget, inhibits all six gestures, re-enables powers 0 to 3 and hides the NextWave button. A
 * wave event pauses the in-game menu, shows the matching popup and activates its power; Ok resumes
 * play and arms a ten-second timer that shows the popup again unless the player uses the power.
 * Update watches the most recently activated power and, after a pinch succeeds, shows a success
 * popup and reveals NextWave. Serialize and Restore persist the two unlock flags.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D.Command;
using Sce.PlayStation.HighLevel.UI;
using System;
using System.Collections.Generic;
using HillsOfGloryPSM.DataAccess;

namespace HillsOfGloryPSM
{
    public class WWIITutoLevelMission3 : WWIILevel
    {
        private UIScene m_pUIScene;

        /// <summary>
        /// Popup windows keyed by "PopUp" plus the event suffix, filled by InitPopUpUIs and emptied
        /// by UnLoad; Dictionary.Add throws on a repeated key, so the popups can be built again
        /// only after UnLoad.
        /// </summary>
        private Dictionary<string, Window> m_oPopUps = new Dictionary<string, Window>();
        /// <summary>
        /// Replaced with a new instance each time Ok is pressed and on each Update in which the
        /// watched power is ending its effect; it drives both the ten-second re-show and the
        /// half-second success delay.
        /// </summary>
        private TimeManager m_oCurrentPopUpTimer = new TimeManager();
        /// <summary>
        /// Full name of the event whose popup was shown last, such as "ShowTutoPopUpActivePinch";
        /// Update and CallbackOkPopUp branch on it.
        /// </summary>
        private string m_sCurrentPopUpEvent = "";

        /// <summary>
        /// Suffixes of the wave events that unlock a power; "ActivePinch" goes with power 4 and
        /// "ActiveDoubleSlideDown" with power 5 in CallbackShowPopUpEvent.
        /// </summary>
        private string[] sPopUpsWaveEventNames = new string[] { "ActivePinch", "ActiveDoubleSlideDown" };
        /// <summary>
        /// Suffixes of the success popups; these are shown from code and are not subscribed to wave
        /// events.
        /// </summary>
        private string[] sPopUpsNames = new string[] { "SuccessPinch", "SuccessDoubleSlideDown" };

        /// <summary>
        /// Three groups of six: index i is the full widget, i + 6 the background and i + 12 the
        /// picture of power i, which is the layout ActivatePower relies on.
        /// </summary>
        private string[] sWidgetPowers = new string[] { "PowerFull1", "PowerFull2", "PowerFull3", "PowerFull4", "PowerFull5", "PowerFull6", "PowerBg1", "PowerBg2", "PowerBg3", "PowerBg4", "PowerBg5", "PowerBg6", "PowerPic1", "PowerPic2", "PowerPic3", "PowerPic4", "PowerPic5", "PowerPic6" };
        private string[] sLoadingWidgetPowers = new string[] { "Power1", "Power2", "Power3", "Power4", "Power5", "Power6" };

        /// <summary>
        /// Same order as the widget groups, so ActivatePower(i) lifts the inhibition on the gesture
        /// of ePowerType[i].
        /// </summary>
        private PowerType[] ePowerType = new PowerType[] { PowerType.E_POWER_GUNMAN_FIRST, PowerType.E_POWER_GUNMAN_SECOND, PowerType.E_POWER_ARTILLERYMAN_FIRST, PowerType.E_POWER_ARTILLERYMAN_SECOND, PowerType.E_POWER_LOGISTICIAN_FIRST, PowerType.E_POWER_LOGISTICIAN_SECOND };
        public string[] oPowerTypeKey = new string[] { "PowerGunman1", "PowerGunman2", "PowerArtillery1", "PowerArtillery2", "PowerLogistic1", "PowerLogistic2" };

        private bool m_bPowerHasBeenSuccesfullyLaunched = false;
        private bool m_bShouldShowPopUpAtEndOfTimer = false;
        /// <summary>
        /// Power whose state Update watches; ActivatePower overwrites it, so it is always the last
        /// power activated.
        /// </summary>
        private AbstractPower m_pWatchPower = null;

        /// <summary>
        /// Whether power 4 and power 5 have been unlocked; set by CallbackShowPopUpEvent and saved
        /// by Serialize.
        /// </summary>
        private bool m_bPower0IsActive = false;
        private bool m_bPower1IsActive = false;

        public WWIITutoLevelMission3(String sName, ResourceStringManager pResource, String sMusicalTheme)
            : base(sName, pResource, sMusicalTheme)
        {

        }

        public override bool Init()    {
            m_bShouldShowPopUpAtEndOfTimer = false;
            m_bPowerHasBeenSuccesfullyLaunched = false;
			m_pWatchPower = null;

            m_bPower0IsActive = false;
            m_bPower1IsActive = false;

            base.Init();
            // The override also stops the popup timer along with the level.
            this.Stop();

            //INTRO FX
            this.Stop();
            // The fake window's back colour is lerped between two equal, fully transparent values
            // over 3.0, so it stays invisible; the transition's completion triggers IntroFXOver.
            m_pFakeWin = new Window();
            m_pFakeWin.SetLocation(new Vector2(-64, -32));
            m_pFakeWin.SetSize(new Vector2(768, 1024));
            m_pFakeWin.SetUVBottomRightCorner(new Vector2(0.625f, 0.9375f));
            m_pFakeWin.SetBackColor(new Vector4(1.0f, 1.0f, 1.0f, 0.0f));

            BasicTransition pIntro = new Vector4LerpTransition(new Vector4(1.0f, 1.0f, 1.0f, 0.0f), new Vector4(1.0f, 1.0f, 1.0f, 0.0f), m_pFakeWin.SetBackColor, 3.0f);
            pIntro.SetOnTransitionCompleteCallBack(this.IntroFXOver);
            pIntro.Start();
            this.Scene.GetTransitionManager().RegisterTransition(pIntro);

            m_oTime = new TimeManager();

            //others
            m_iRegistredCurrentFloor = 0;
            m_oExit.SetName("none");
            m_pInGameMenu.SetDeathCount(m_iScore);

            // Multiplicator
			m_oMultiplicator.Init(m_pWWIIMap, Scene, m_pInGameMenu.GetUIScene());

            this.RegisterSoundEventListener();

            m_pUIScene = m_pInGameMenu.GetUIScene();
            // The popups must be attached to Root before any wave event asks for them.
            InitPopUpUIs();

            // All six powers are hidden and inhibited first, then the first four are re-enabled;
            // after these calls m_pWatchPower refers to the last one activated.
            InibPowers();
            ActivatePower(0);
            ActivatePower(1);
            ActivatePower(2);
            ActivatePower(3);
            // Powers 4 and 5 come back only if their flags are true at this point; Init cleared
            // them at its start, so only code run during base.Init can have set them.
            if (m_bPower0IsActive) ActivatePower(4);
            if (m_bPower1IsActive) ActivatePower(5);

            m_pWWIIMap.GetWavesManager().TruncateNextWaves();
            RegisterEventListener();
            // NextWave stays disabled and hidden until Update sees a successful pinch.
            Button pNextWave = m_pInGameMenu.GetUIScene().GetWidgetAtPath<Button>("Root.IGMenu.NextWave");
            pNextWave.SetEnabled(false);
            pNextWave.SetVisible(false);
            return true;
        }

        public void UnLoad()
        {
            m_oPopUps.Clear();
             m_sCurrentPopUpEvent = "";
        }

        /// <summary>
        /// Reads the two unlock flags written by Serialize under the same keys.
        /// </summary>
        public override void Restore()
        {
            base.Restore();
            m_bPower0IsActive = m_pDict.GetBoolByName("TutoMissionFirstPowerActive");
            m_bPower1IsActive = m_pDict.GetBoolByName("TutoMissionSecondPowerActive");
        }

        public override void Serialize()
        {
            m_pDict.SetBoolSetting("TutoMissionFirstPowerActive", m_bPower0IsActive);
            m_pDict.SetBoolSetting("TutoMissionSecondPowerActive", m_bPower1IsActive);
            base.Serialize();
        }

        /// <summary>
        /// Three checks run in order before the base update: the watched power's state, the
        /// half-second success delay and the ten-second automatic re-show.
        /// </summary>
        public override bool Update()
        {
            //To detect if the Power was well used Only Active for Pinch atm
            if (m_pWatchPower != null)
            {
                PowerState eState = m_pWatchPower.GetState();
                if (eState == PowerState.E_POWER_STATE_RUNNING_EFFECT)
                {
                    // The player is using the power, so the pending re-show of the current popup
                    // is cancelled.
                    m_bShouldShowPopUpAtEndOfTimer = false;
                }
                else if (eState == PowerState.E_POWER_STATE_END_EFFECT)
                {
                    // A new, started timer is created on every Update while the state stays at
                    // E_POWER_STATE_END_EFFECT, so the half-second below is counted from the last
                    // such frame.
                    m_oCurrentPopUpTimer = new TimeManager();
                    m_oCurrentPopUpTimer.Start();
                    m_bPowerHasBeenSuccesfullyLaunched = true;
                }
            }
            // Example: the pinch effect ends and the timer passes 0.5 s; the flag is cleared so
            // this runs once, and only when the current popup is the pinch unlock does it reveal
            // NextWave and show the pinch success popup.
            if (m_bPowerHasBeenSuccesfullyLaunched && m_oCurrentPopUpTimer.GetTimeElapsedInSeconds() > 0.5f)
            {
                m_bPowerHasBeenSuccesfullyLaunched = false;
                if (m_sCurrentPopUpEvent.Equals("ShowTutoPopUpActivePinch"))
                {
                    //Enabling NextWaveButton
                    Button pNextWave = m_pInGameMenu.GetUIScene().GetWidgetAtPath<Button>("Root.IGMenu.NextWave");
                    pNextWave.SetEnabled(true);
                    pNextWave.SetVisible(true);

                    CallbackShowPopUpEvent("ShowTutoPopUpSuccessPinch");
                }
            }

            //To autoShow Popup
            if (m_bShouldShowPopUpAtEndOfTimer)
            {
                // Fires once 10 s have passed since Ok reset the timer and shows the same popup
                // again, which pauses the menu and activates the power again.
                if (m_oCurrentPopUpTimer.GetTimeElapsedInSeconds() >= 10.0f)
                {
                    m_bShouldShowPopUpAtEndOfTimer = false;
                    CallbackShowPopUpEvent(m_sCurrentPopUpEvent);
                }
            }

            return base.Update();
        }

        /// <summary>
        /// Stops the popup timer together with the level; Start below starts it again.
        /// </summary>
        protected override void Stop()
        {
            base.Stop();
            m_oCurrentPopUpTimer.Stop();
        }

        public override void Start()
        {
            base.Start();
            m_oCurrentPopUpTimer.Start();
        }

        #region private functions
        /// <summary>
        /// Each popup is parsed from the XML resource of the same name as its window, detached from
        /// where parsing placed it and re-added under Root, the container whose ShowPopup and
        /// HidePopup the callbacks use; the window is then stored under that name.
        /// </summary>
        private void InitPopUpUIs()
        {
            for (int i = 0; i < sPopUpsWaveEventNames.Length; ++i)
            {
                string sEventPopUpWidgetName = "PopUp" + sPopUpsWaveEventNames[i];
                m_pUIScene.ParseXMLMenu(new ResourceInfo(sEventPopUpWidgetName));
                Window pPopUp = m_pUIScene.GetWidgetAtPath<Window>(sEventPopUpWidgetName);
                m_pUIScene.RemoveWidget(pPopUp);

                m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").AddWidget(pPopUp);
                m_oPopUps.Add(sEventPopUpWidgetName, pPopUp);
            }

            for (int i = 0; i < sPopUpsNames.Length; ++i)
            {
                string sEventPopUpWidgetName = "PopUp" + sPopUpsNames[i];
                m_pUIScene.ParseXMLMenu(new ResourceInfo(sEventPopUpWidgetName));
                Window pPopUp = m_pUIScene.GetWidgetAtPath<Window>(sEventPopUpWidgetName);
                m_pUIScene.RemoveWidget(pPopUp);

                m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").AddWidget(pPopUp);
                m_oPopUps.Add(sEventPopUpWidgetName, pPopUp);
            }
        }

        private void SelectPowers()
        {
        }

        /// <summary>
        /// Hides all 24 power widgets and inhibits gesture detection for every power type;
        /// ActivatePower undoes both for a single index.
        /// </summary>
        private void InibPowers()
        {
            for (int i = 0; i < sWidgetPowers.Length; i++)
            {
                m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sWidgetPowers[i]).SetVisible(false);
            }
            for (int i = 0; i < sLoadingWidgetPowers.Length; i++)
            {
                m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sLoadingWidgetPowers[i]).SetVisible(false);
            }

            for (int i = 0; i < ePowerType.Length; i++)
            {
                m_pPowerManager.InibGestureDetection(ePowerType[i], true);
            }
        }

        /// <summary>
        /// Example: iIndex 4 shows PowerFull5, PowerBg5, PowerPic5 and Power5, lifts the inhibition
        /// on E_POWER_LOGISTICIAN_FIRST and makes that power the one Update watches. Valid indexes
        /// run from 0 to 5.
        /// </summary>
        private void ActivatePower(int iIndex)
        {
            m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sWidgetPowers[iIndex]).SetVisible(true);
            m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sWidgetPowers[iIndex + 6]).SetVisible(true);
            m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sWidgetPowers[iIndex + 12]).SetVisible(true);

            m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + this.sLoadingWidgetPowers[iIndex]).SetVisible(true);

            m_pWatchPower = m_pPowerManager.GetPowerByType(ePowerType[iIndex]);
            m_pPowerManager.InibGestureDetection(ePowerType[iIndex], false);
        }

        /// <summary>
        /// Only the unlock events are subscribed; the success popups are raised from Update.
        /// </summary>
        private void RegisterEventListener()
        {
            for (int i = 0; i < sPopUpsWaveEventNames.Length; ++i)
            {                
                m_pWWIIMap.GetWavesManager().ListenEvent("ShowTutoPopUp" + sPopUpsWaveEventNames[i], CallbackShowPopUpEvent);
            }
        }

        private void CallbackEndTutoEvent(string sEventName)
        {
            m_pWWIIMap.GetWavesManager().TruncateNextWaves();
        }

        /// <summary>
        /// The event name must start with "ShowTutoPopUp": that 13-character prefix is cut off and
        /// replaced by "PopUp", so "ShowTutoPopUpActivePinch" becomes "PopUpActivePinch", which
        /// must be a key added by InitPopUpUIs.
        /// </summary>
        private void CallbackShowPopUpEvent(string sEventName)
        {
            m_pInGameMenu.Pause();

            m_sCurrentPopUpEvent = sEventName;
            string sToRemove = "ShowTutoPopUp";
            string sPopUpName = "PopUp" + sEventName.Substring(sToRemove.Length);
            Window pPopUp;
            m_oPopUps.TryGetValue(sPopUpName, out pPopUp);

            m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(pPopUp);

            // The Ok callback is attached again each time a popup is shown.
            pPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(this.CallbackOkPopUp);

            // Only the two unlock events activate a power and set its saved flag; success events
            // just show their popup.
            if (sEventName.Equals("ShowTutoPopUpActivePinch"))
            {
                ActivatePower(4);
                m_bPower0IsActive = true;
            }
            else if (sEventName.Equals("ShowTutoPopUpActiveDoubleSlideDown"))
            {
                ActivatePower(5);
                m_bPower1IsActive = true;
            }
        }

        /// <summary>
        /// Hides the popup, resets the popup timer and arms the ten-second re-show, except for the
        /// two success popups, which are not shown again; the menu paused by CallbackShowPopUpEvent
        /// resumes last.
        /// </summary>
        private void CallbackOkPopUp(Widget pSender)
        {
            m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").HidePopup();

            m_oCurrentPopUpTimer = new TimeManager();
            m_bShouldShowPopUpAtEndOfTimer = true;

            if (m_sCurrentPopUpEvent.Equals("ShowTutoPopUpSuccessPinch"))
            {
                m_bShouldShowPopUpAtEndOfTimer = false;
            }
            if (m_sCurrentPopUpEvent.Equals("ShowTutoPopUpSuccessDoubleSlideDown"))
            {
                m_bShouldShowPopUpAtEndOfTimer = false;
            }

            m_pInGameMenu.Continue();
        }
        #endregion
    }
}
