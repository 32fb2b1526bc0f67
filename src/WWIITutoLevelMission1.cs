using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	/// <summary>
	/// Tutorial level for the first mission. Only the first two power slots get unlocked, each by a
	/// wave event that shows a popup. A success popup follows the first launch of the tap power.
	/// </summary>
	public class WWIITutoLevelMission1 : WWIILevel
	{
		// Scène de l'interface du menu en jeu.
		private UIScene m_pUIScene;
		// Event du popUP qui est actuellement demandé.
		private string m_sCurrentPopUpEvent;
		// Temps tenu du popUp actuellement produit.
		private TimeManager m_oCurrentPopUpTimer = new TimeManager();
		// On veut attendre de voir le widget du power s'afficher. On veut aussi attendre d'avoir réussi à lancer le power.
		private bool m_bShouldShowPopUpAtEndOfTimer;
		// Permet de savoir si le power à bien été lancé durant le tutoriel.
		private bool m_bPowerHasBeenSuccesfullyLaunched;
		// Power regardé pendant cette mission.
		private AbstractPower m_pWatchPower;
		// Sert pour la sauvegarde pour savoir si le joueur a bien découvert les powers.
		private bool m_bPower0IsActive, m_bPower1IsActive;

		// Dictionnaire des popUp possible dans la branche du tutoriel.
		private Dictionary<string, Window> m_oPopUps = new Dictionary<string, Window>();
		// Clé des powers diponibles.
		public string[] oPowerTypeKey = { "PowerGunman1", "PowerGunman2", "PowerArtillery1", "PowerArtillery2", "PowerLogistic1", "PowerLogistic2" };

		// Liste des popUp à afficher pour le tuto selon le waveEvent recu par le wavemanager.
		string[] sPopUpsWaveEventNames = { "Intro", "ActiveTap", "InfoLifeBar", "ActiveSlideVertical" };
		// Liste des popUp de félicitation de réussite de gestuel.
		string[] sPopUpsNames = { "SuccessTap", "SuccessSlideVertical" };

		// Nom du widget des powers
		string[] sWidgetPowers = { "PowerFull1", "PowerFull2", "PowerFull3", "PowerFull4", "PowerFull5", "PowerFull6",
									"PowerBg1", "PowerBg2", "PowerBg3", "PowerBg4", "PowerBg5", "PowerBg6",
									"PowerPic1", "PowerPic2", "PowerPic3", "PowerPic4", "PowerPic5", "PowerPic6" };

		// Nom du widget des powers à l'arrière plan.
		string[] sLoadingWidgetPowers = { "Power1", "Power2", "Power3", "Power4", "Power5", "Power6" };

		// Liste des powers disponibles.
		PowerType[] ePowerType = { PowerType.E_POWER_GUNMAN_FIRST, PowerType.E_POWER_GUNMAN_SECOND,
										PowerType.E_POWER_ARTILLERYMAN_FIRST, PowerType.E_POWER_ARTILLERYMAN_SECOND,
										PowerType.E_POWER_LOGISTICIAN_FIRST, PowerType.E_POWER_LOGISTICIAN_SECOND };

		public WWIITutoLevelMission1(string sName, ResourceStringManager pResource, string sMusicalTheme) :
		base(sName, pResource, sMusicalTheme)
		{
		}

		public override bool Init()
		{
			// Choix des powers pour cette mission
			UserSettings pUserSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			// Settings keys are the slot prefix plus "Name" or "Level"; for example, index 2 gives
			// "PowerArtillery1Name" and "PowerArtillery1Level".
			pUserSettings.SetStringSetting(oPowerTypeKey[2] + "Name", "LongPress_Frag");
			pUserSettings.SetStringSetting(oPowerTypeKey[3] + "Name", "SlideHorizontal_Mortar");
			pUserSettings.SetStringSetting(oPowerTypeKey[4] + "Name", "Pinch_Napalm");
			pUserSettings.SetStringSetting(oPowerTypeKey[5] + "Name", "DoubleSlideDown_Helicopter");
			pUserSettings.SetIntSetting(oPowerTypeKey[2] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[3] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[4] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[5] + "Level", 1);

			m_bShouldShowPopUpAtEndOfTimer = false;
			m_bPowerHasBeenSuccesfullyLaunched = false;
			m_pWatchPower = null;

			m_bPower0IsActive = false;
			m_bPower1IsActive = false;

			// All six slots are written to the "Save" settings before base.Init runs.
			SelectPowers();

			base.Init();
			// Halts the level and the popup timer right after base initialisation. The transition
			// below then calls IntroFXOver when it completes.
			Stop();

			m_pFakeWin = new Window();
			m_pFakeWin.SetLocation(new Vector2(-64.0f, -32.0f));
			m_pFakeWin.SetSize(new Vector2(768.0f, 1024.0f));
			m_pFakeWin.SetUVBottomRightCorner(new Vector2(0.625f, 0.9375f));
			m_pFakeWin.SetBackColor(new Vector4(1.0f, 1.0f, 1.0f, 0.0f));
			// Start and end colours are both white with zero alpha, so nothing changes on screen;
			// the transition only times the 3 seconds before IntroFXOver.
			BasicTransition pTransition = new Vector4LerpTransition(new Vector4(1.0f,1.0f,1.0f,0.0f), new Vector4(1.0f,1.0f,1.0f,0.0f), m_pFakeWin.SetBackColor, 3.0f);
			pTransition.SetOnTransitionCompleteCallBack(IntroFXOver);
			pTransition.Start();
			this.Scene.GetTransitionManager().RegisterTransition(pTransition);

			m_oTime = new TimeManager();
			m_iRegistredCurrentFloor = 0;

			m_oExit.SetName("none");
			m_pInGameMenu.SetDeathCount(m_iScore);
			m_oMultiplicator.Init(m_pWWIIMap, this.Scene, m_pInGameMenu.GetUIScene());
			RegisterSoundEventListener();

			// Must be set before InitPopUpUIs, InibPowers and ActivatePower, which all look up
			// widgets through it.
			m_pUIScene = m_pInGameMenu.GetUIScene();
			InitPopUpUIs();

			// Everything is hidden and blocked first. Only the slots flagged as discovered are
			// turned back on.
			InibPowers();
			if(m_bPower0IsActive) ActivatePower(0);
			if(m_bPower1IsActive) ActivatePower(1);

			m_pWWIIMap.GetWavesManager().TruncateNextWaves();

			RegisterEventListener();

			Button pButton = m_pInGameMenu.GetUIScene().GetWidgetAtPath<Button>("Root.IGMenu.NextWave");
			pButton.SetEnabled(false);
			pButton.SetVisible(false);

			return true;
		}

		public void UnLoad()
		{
			m_oPopUps.Clear();
			m_sCurrentPopUpEvent = "";
		}

		public override void Restore()
		{
			base.Restore();
			// Keys must match the ones written in Serialize.
			m_bPower0IsActive = m_pDict.GetBoolByName("TutoMissionFirstPowerActive");
			m_bPower1IsActive = m_pDict.GetBoolByName("TutoMissionSecondPowerActive");
		}

		public override void Serialize()
		{
			m_pDict.SetBoolSetting("TutoMissionFirstPowerActive", m_bPower0IsActive);
			m_pDict.SetBoolSetting("TutoMissionSecondPowerActive", m_bPower1IsActive);
			base.Serialize();
		}

		public override bool Update()
		{
			// The watch is dropped once the effect ends, so a single launch is counted only once.
			if(m_pWatchPower != null)
			{
				PowerState pState = m_pWatchPower.GetState();
				if(pState == PowerState.E_POWER_STATE_RUNNING_EFFECT)
				{
					// The player is using the power, so the pending reshow of the popup is
					// cancelled.
					m_bShouldShowPopUpAtEndOfTimer = false;
				}
				else if(pState == PowerState.E_POWER_STATE_END_EFFECT)
				{
					// A fresh timer measures the 0.5 s wait before the success popup.
					m_oCurrentPopUpTimer = new TimeManager();
					m_oCurrentPopUpTimer.Start();
					m_bPowerHasBeenSuccesfullyLaunched = true;
					m_pWatchPower = null;
				}
			}

			// On attend que le widget du power soit revenu.
			if(m_bPowerHasBeenSuccesfullyLaunched && m_oCurrentPopUpTimer.GetTimeElapsedInSeconds() > 0.5f)
			{
				// Cleared first so the success popup is requested once per launch.
				m_bPowerHasBeenSuccesfullyLaunched = false;
				// Une fois que le power a tiré on affiche le succes.
				if(m_sCurrentPopUpEvent.Equals("ShowTutoPopUpActiveTap"))
				{
					// Only a launch during the ActiveTap step leads to a success popup.
					CallbackShowPopUpEvent("ShowTutoPopUpSuccessTap");
				}
			}

			// SI le popUp est en temps d'attente, et que le widget du power est réafficher, on pense a reafficher le popUp.
			if(m_bShouldShowPopUpAtEndOfTimer)
			{
				// If no effect has run within 10 s of pressing OK, the same popup comes back. For
				// example, OK at 0 s with no launch shows it again at 10 s.
				if(m_oCurrentPopUpTimer.GetTimeElapsedInSeconds() >= 10.0f)
				{
					m_bShouldShowPopUpAtEndOfTimer = false;
					// Re-sending the stored event also repeats its ActivatePower call.
					CallbackShowPopUpEvent(m_sCurrentPopUpEvent);
				}
			}

			return base.Update();
		}

		// Permet d'arrêter le level actuel ainsi que le temps écoulé sur le level.
		protected override void Stop()
		{
			base.Stop();
			// The popup timer pauses with the level, so paused time does not count toward the 0.5
			// s and 10 s waits.
			m_oCurrentPopUpTimer.Stop();
		}

		// Permet de reprendre le temps écoulé sur le level.
		public override void Start()
		{
			base.Start();
			m_oCurrentPopUpTimer.Start();
		}

		// Initialise l'interface utilisateur des popUps.
		private void InitPopUpUIs()
		{
			// Ajoute uniquement les popUps utilisés pour la popUp.
			for(int i=0; i<sPopUpsWaveEventNames.Length; i++)
			{
				// The resource name and the window path are both "PopUp" plus the suffix; for
				// example, "Intro" gives "PopUpIntro". The window is moved under Root so that
				// Root's ShowPopup can display it.
				string sPopUpName = "PopUp" + sPopUpsWaveEventNames[i];
				m_pUIScene.ParseXMLMenu(new ResourceInfo(sPopUpName));

				Window pWindow = m_pUIScene.GetWidgetAtPath<Window>(sPopUpName);
				m_pUIScene.RemoveWidget(pWindow);
				m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").AddWidget(pWindow);
				// Dictionary.Add throws on a repeated key, so each suffix may appear once across
				// both arrays, and this method may run only once per UnLoad.
				m_oPopUps.Add(sPopUpName, pWindow);
			}
			for(int i=0; i<sPopUpsNames.Length; i++)
			{
				string sPopUpName = "PopUp" + sPopUpsNames[i];
				m_pUIScene.ParseXMLMenu(new ResourceInfo(sPopUpName));

				Window pWindow = m_pUIScene.GetWidgetAtPath<Window>(sPopUpName);
				m_pUIScene.RemoveWidget(pWindow);
				m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").AddWidget(pWindow);
				m_oPopUps.Add(sPopUpName, pWindow);
			}
		}

		private void SelectPowers()
		{
			// On prépare les powers.
			UserSettings pUserSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");

			pUserSettings.SetStringSetting(oPowerTypeKey[0] + "Name", "Tap_Rifle");
			pUserSettings.SetStringSetting(oPowerTypeKey[1] + "Name", "SlideDown_MachineGun");
			pUserSettings.SetStringSetting(oPowerTypeKey[2] + "Name", "LongPress_Frag");
			pUserSettings.SetStringSetting(oPowerTypeKey[3] + "Name", "SlideHorizontal_Mortar");
			pUserSettings.SetStringSetting(oPowerTypeKey[4] + "Name", "Pinch_Napalm");
			pUserSettings.SetStringSetting(oPowerTypeKey[5] + "Name", "DoubleSlideDown_Helicopter");

			pUserSettings.SetIntSetting(oPowerTypeKey[0] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[1] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[2] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[3] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[4] + "Level", 1);
			pUserSettings.SetIntSetting(oPowerTypeKey[5] + "Level", 1);
		}

		// Permet d'inibiter l'ensemble des powers.
		private void InibPowers()
		{
			// On cache les powers et on arrete leurs détections pour ensuite réaffecter seulement ceux de ce mode de jeu.
			for(int i=0; i<sWidgetPowers.Length; i++)
			{
				// Paths are "Root.IGMenu." plus the name, for example "Root.IGMenu.PowerFull1".
				m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sWidgetPowers[i]).SetVisible(false);
			}
			for(int i=0; i<sLoadingWidgetPowers.Length; i++)
			{
				m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sLoadingWidgetPowers[i]).SetVisible(false);
			}
			for(int i=0; i<ePowerType.Length; i++)
			{
				m_pPowerManager.InibGestureDetection(ePowerType[i], true);
			}
		}

		// Permet d'activer un power et de le surveiller.
		private void ActivatePower(int iIndex)
		{
			// sWidgetPowers holds three groups of six, so iIndex, iIndex+6 and iIndex+12 pick the
			// Full, Bg and Pic widgets of one slot. For example, 1 gives PowerFull2, PowerBg2 and
			// PowerPic2. iIndex must stay within 0 to 5.
			m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sWidgetPowers[iIndex]).SetVisible(true);
			m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sWidgetPowers[iIndex+6]).SetVisible(true);
			m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sWidgetPowers[iIndex+12]).SetVisible(true);
			m_pUIScene.GetWidgetAtPath<Widget>("Root.IGMenu." + sLoadingWidgetPowers[iIndex]).SetVisible(true);

			// Only one power is watched at a time; each activation replaces the previous one.
			m_pWatchPower = m_pPowerManager.GetPowerByType(ePowerType[iIndex]);
			m_pPowerManager.InibGestureDetection(ePowerType[iIndex], false);
		}

		private void RegisterEventListener()
		{
			// Les events récupérés pour les popUps
			for(int i=0; i<sPopUpsWaveEventNames.Length; i++)
			{
				// Event names are "ShowTutoPopUp" plus the suffix. CallbackShowPopUpEvent strips
				// this prefix to find the window.
				m_pWWIIMap.GetWavesManager().ListenEvent("ShowTutoPopUp" + sPopUpsWaveEventNames[i], new WavesManager.CallBackWaveEvent(CallbackShowPopUpEvent));
			}
		}

		// Met fin aux vagues.
		private void CallbackEndTutoEvent(string sEventName)
		{
			m_pWWIIMap.GetWavesManager().TruncateNextWaves();
		}

		// Permet d'afficher le bon pop selon l'event envoyé.
		private void CallbackShowPopUpEvent(string sEventName)
		{
			// The level stays paused until CallbackOkPopUp calls Continue.
			m_pInGameMenu.Pause();

			m_sCurrentPopUpEvent = sEventName;

			string sBase = "ShowTutoPopUp";
			// Removes the 13-character prefix; for example, "ShowTutoPopUpActiveTap" gives
			// "PopUpActiveTap". Names shorter than the prefix make Substring throw.
			string sPopUpName = "PopUp" + sEventName.Substring(sBase.Length);

			Window pWindow = new Window();
			m_oPopUps.TryGetValue(sPopUpName, out pWindow);
			m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(pWindow);
			pWindow.GetWidgetAtPath<Button>("Ok").SetCallback(CallbackOkPopUp);

			if(sEventName.Equals("ShowTutoPopUpActiveTap"))
			{
				// The flag is kept by Serialize and restores the slot on the next Init.
				ActivatePower(0);
				m_bPower0IsActive = true;
			}
			else if(sEventName.Equals("ShowTutoPopUpActiveSlideVertical"))
			{
				ActivatePower(1);
				m_bPower1IsActive = true;
			}
		}

		// Call back du clic sur le bouton Ok du PopUp.
		private void CallbackOkPopUp(Widget pWidget)
		{
			m_pUIScene.GetWidgetAtPath<ContainerWithTransition>("Root").HidePopup();

			// on laisse le temps au widget de se stabiliser avant de réafficher le popUp
			m_oCurrentPopUpTimer = new TimeManager();
			// By default the same popup is shown again after 10 s. Intro, InfoLifeBar and the
			// success popups opt out below.
			m_bShouldShowPopUpAtEndOfTimer = true;

			// Pas d'affichage après le popup d'info life bar
			if(m_sCurrentPopUpEvent.Equals("ShowTutoPopUpInfoLifeBar"))
			{
				m_bShouldShowPopUpAtEndOfTimer = false;
			}
			// Pas d'affichage après la popup Intro
			if(m_sCurrentPopUpEvent.Equals("ShowTutoPopUpIntro"))
			{
				m_bShouldShowPopUpAtEndOfTimer = false;
			}

			// Pas de réaffichage après les popUps de succès.
			if(m_sCurrentPopUpEvent.Equals("ShowTutoPopUpSuccessTap"))
			{
				m_bShouldShowPopUpAtEndOfTimer = false;
			}
			if(m_sCurrentPopUpEvent.Equals("ShowTutoPopUpSuccessSlideVertical"))
			{
				m_bShouldShowPopUpAtEndOfTimer = false;
			}

			m_pInGameMenu.Continue();
		}
	}
}
