/*
 * Runs a tutorial level with a single wave-triggered popup and no changes to the powers. Init
 * performs the base setup and intro transition, builds the popup from its XML resource and
 * subscribes to the wave event that shows it. The event pauses the in-game menu and shows the
 * popup, and its Ok button hides it and resumes play. Restore subscribes again, and UnLoad empties
 * the popup table.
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
    public class WWIITutoLevelMission4 : WWIILevel
    {
        private UIScene m_pUIScene;

        /// <summary>
        /// Popup windows keyed by "PopUp" plus the event suffix; Dictionary.Add throws on a
        /// repeated key, so InitPopUpUIs can be run again only after UnLoad clears the table.
        /// </summary>
        private Dictionary<string, Window> m_oPopUps = new Dictionary<string, Window>();
        private string m_sCurrentPopUpEvent;

        /// <summary>
        /// The single wave event suffix; both the popup's resource name and the subscribed event
        /// name are built from it.
        /// </summary>
        private string[] sPopUpsWaveEventNames = new string[] { "EventOfficer" };

        public string[] oPowerTypeKey = new string[] { "PowerGunman1", "PowerGunman2", "PowerArtillery1", "PowerArtillery2", "PowerLogistic1", "PowerLogistic2" };

        public WWIITutoLevelMission4(String sName, ResourceStringManager pResource, String sMusicalTheme)
            : base(sName, pResource, sMusicalTheme)
        {

        }

        public override bool Init()
        {
            base.Init();
            this.Stop();

            //INTRO FX
            this.Stop();
            // The fake window's colour is lerped between two equal, transparent values over 3.0,
            // so it stays invisible; the transition's completion triggers IntroFXOver.
            m_pFakeWin = new Window();
            m_pFakeWin.SetLocation(new Vector2(-64, -32));
            m_pFakeWin.SetSize(new Vector2(768, 1024));
            m_pFakeWin.SetUVBottomRightCorner(new Vector2(0.625f, 0.9375f));
            m_pFakeWin.SetBackColor(new Vector4(1.0f, 1.0f, 1.0f, 0.0f));

            BasicTransition pIntro = new Vector4LerpTransition(new Vector4(1.0f, 1.0f, 1.0f, 0.0f), new Vector4(1.0f, 1.0f, 1.0f, 0.0f), m_pFakeWin.SetBackColor, 3.0f);
            pIntro.SetOnTransitionCompleteCallBack(this.IntroFXOver);
            pIntro.Start();
            this.Scene.GetTransitionManager().RegisterTransition(pIntro);
            //INTRO FX END

            m_oTime = new TimeManager();

            //others
            m_iRegistredCurrentFloor = 0;

            m_oExit.SetName("none");

            m_pInGameMenu.SetDeathCount(m_iScore);

            // Multiplicator
            m_oMultiplicator.Init(m_pWWIIMap, Scene, m_pInGameMenu.GetUIScene());

            this.RegisterSoundEventListener();

            m_pUIScene = m_pInGameMenu.GetUIScene();
            // The popup must be in m_oPopUps before the subscribed event can fire.
            InitPopUpUIs();

            m_pWWIIMap.GetWavesManager().TruncateNextWaves();
            RegisterEventListener();
            return true;
        }

        public void UnLoad()
        {
            m_oPopUps.Clear();
            m_sCurrentPopUpEvent = "";
        }

        /// <summary>
        /// Subscribes to the popup event again after the base state is restored.
        /// </summary>
        public override void Restore()
        {
            base.Restore();
            RegisterEventListener();
        }

        #region private functions
        /// <summary>
        /// Parses the popup's XML, detaches its window and re-adds it under Root so ShowPopup and
        /// HidePopup on Root can handle it, then stores it by name.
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
        }

        /// <summary>
        /// Writes a fixed loadout into the "Save" user settings: for each of the six keys a name
        /// and level 1, such as "PowerGunman1Name" = "Tap_Rifle" and "PowerGunman1Level" = 1.
        /// </summary>
        private void SelectPowers()
        {
            UserSettings pUserSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[0] + "Name", "Tap_Rifle");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[1] + "Name", "SlideDown_MachineGun");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[2] + "Name", "LongPress_Frag");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[3] + "Name", "SlideHorizontal_Mortar");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[4] + "Name", "Pinch_Napalm");
            pUserSettings.SetStringSetting(this.oPowerTypeKey[5] + "Name", "DoubleSlideDown_Helicopter");

            pUserSettings.SetIntSetting(this.oPowerTypeKey[0] + "Level", 1);
            pUserSettings.SetIntSetting(this.oPowerTypeKey[1] + "Level", 1);
            pUserSettings.SetIntSetting(this.oPowerTypeKey[2] + "Level", 1);
            pUserSettings.SetIntSetting(this.oPowerTypeKey[3] + "Level", 1);
            pUserSettings.SetIntSetting(this.oPowerTypeKey[4] + "Level", 1);
            pUserSettings.SetIntSetting(this.oPowerTypeKey[5] + "Level", 1);
        }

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
        /// "ShowTutoPopUpEventOfficer" loses its 13-character prefix and becomes
        /// "PopUpEventOfficer", the only key InitPopUpUIs adds; the menu is paused before the popup
        /// is shown.
        /// </summary>
        private void CallbackShowPopUpEvent(string sEventName)
        {
            m_pInGameMenu.Pause();

            string sToRemove = "ShowTutoPopUp";
            string sPopUpName = "PopUp" + sEventName.Substring(sToRemove.Length);
            Window pPopUp = null;
            m_oPopUps.TryGetValue(sPopUpName, out pPopUp);

            m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(pPopUp);

            pPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(this.CallbackOkPopUp);
        }

        /// <summary>
        /// Hides whichever popup Root is showing and resumes the menu that was paused when it
        /// opened.
        /// </summary>
        private void CallbackOkPopUp(Widget pSender)
        {
            m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").HidePopup();

            m_pInGameMenu.Continue();
        }
        #endregion
    }
}
