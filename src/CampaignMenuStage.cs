/*
 * Runs the campaign front end as a stage: Init reads the "Save" user settings, builds the menus
 * named in the m_oInitMenus flags inside one transition container and shows the first window
 * picked by m_oStartWithMenu. Button callbacks then move between campaign select, mission select,
 * mission intro and team select by switching the container's widget, writing the chosen mission
 * and tutorial flags back into the same settings object as they go. A callback that sets
 * m_bIsFinished and an exit name ends the stage. The caller reads GetExitName once IsFinished
 * turns true.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class CampaignMenuStage : AbstractStage
	{
		/// <summary>
		/// Set to true only by StartGame, BackToMainMenu or the tutorial path of GoToTeamSelect,
		/// always alongside an exit name (or just after one has been set).
		/// </summary>
		private bool m_bIsFinished = false;
		/// <summary>
		/// Holds the ten grade textures: slots 0 to 8 get "Grade01" to "Grade09" and slot 9 gets
		/// "Grade10". The array is shared by the campaign select and team select menus.
		/// </summary>
		private Texture2D[] m_aGradesTexture = new Texture2D[10];
		private MenuBackground m_pMenuBackground = null;
		private ContainerWithTransition m_pContainer = null;
		private CampaignSelectMenu m_pCampaignSelectMenu = null;
		private MissionMenu m_pMissionMenu = null;
		private TeamSelectMenu m_pTeamSelectMenu = null; 
		private MissionSelectMenu m_pMissionSelectMenu = null;
		/// <summary>
		/// The "Save" settings object; callbacks read "CurrentMission" and "HasFinishTuto" from it
		/// and write missions, tutorial flags and power loadouts into it.
		/// </summary>
		private UserSettings m_pDict = null;
		
		/// <summary>
		/// Flag value tested bit by bit at the end of Init to choose the first window shown.
		/// </summary>
		private eMenuEnum m_oStartWithMenu;
		/// <summary>
		/// Flags for which menus Init builds; LoadNewGame sets them.
		/// </summary>
		private eMenuEnum m_oInitMenus;
		/// <summary>
		/// Mission the menus currently point at. It can differ from the saved "CurrentMission"
		/// until a callback writes it back.
		/// </summary>
		private eMissionDefinition 	m_iCurrentMission;  

		private UIScene m_pUIScene = null;
		private ResourceStringManager m_oResourceStringManager = null;

		private string m_sExitName;
		private string m_sLastStageName;
		
		public CampaignMenuStage(ResourceStringManager oResourceManager, string sLastStageName) : base("CampaignMenuStage")		
		{
			m_oResourceStringManager = oResourceManager;
			LastStageName = sLastStageName;
		}

		public Scene GetScene()	
		{	
			return _Scene;	
		}

		public string LastStageName
		{
			get { return m_sLastStageName; }			
			set { m_sLastStageName = value; }
		}
		
		public void SetExitName(string sExitName)
		{
			m_sExitName = sExitName;
		}

		public override bool Init()
		{
			m_pUIScene = new UIScene(m_oResourceStringManager, _Scene);
			m_pUIScene.SetEnabled(true);
			m_bIsFinished = false; 
			m_pMenuBackground = new MenuBackground(GetScene());
			m_pCampaignSelectMenu = null;
			m_pMissionMenu = null;
			m_pTeamSelectMenu = null; 
			
			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			
			// player level management	
			int iLevel = m_pDict.GetIntByName("PlayerLvl");
			// Levels above 10 are capped, so the level fits the ten rank strings. A level of 7
			// becomes "07" and sets playerRank to "playerRank07"; a level of 12 becomes
			// "playerRank10".
			iLevel = iLevel <= 10 ? iLevel : 10;
			string iLevelString = ((iLevel < 10) ? "0" : "") + iLevel.ToString();
			m_oResourceStringManager.SetVariableValue("playerRank", "playerRank" + iLevelString);

			// Must run before the LastStageName check below, because it resets m_oStartWithMenu to
			// campaign select, and the check then overrides that.
			LoadNewGame();

			m_iCurrentMission = (eMissionDefinition) m_pDict.GetIntByName("CurrentMission");
			
			// A saved value equal to the enum's count member is replaced by eC3M6, so the mission
			// description and campaign range tests below get a real mission.
			if(m_iCurrentMission == eMissionDefinition.eMissionCount)
			{
				m_iCurrentMission = eMissionDefinition.eC3M6;
			}
			
			// Coming back from a finished game opens straight on the mission intro instead of
			// campaign select.
			if(LastStageName == "CampaignMenuFromEndGame")
			{
				m_oStartWithMenu = eMenuEnum.eMissionIntro;
			}

			for(int i = 0; i < 9; ++i)
			{
				m_aGradesTexture[i] = GetScene().GetTextureBank().GetTexture(new ResourceInfo("Grade0" + (i + 1).ToString()));
			}
			m_aGradesTexture[9] = GetScene().GetTextureBank().GetTexture(new ResourceInfo("Grade10"));

			m_pContainer = new ContainerWithTransition();
			m_pContainer.SetLocation(Vector2.Zero);
			// The container covers the whole 640 by 960 menu area, and every menu window is shown
			// inside it.
			m_pContainer.SetSize(new Vector2(640,960));
			m_pContainer.SetDisplayBackGround(false);

			GetUIScene().AddWidgetToScene(m_pContainer);

			if((m_oInitMenus & eMenuEnum.eCampaignSelect) == eMenuEnum.eCampaignSelect)
			{
				m_pCampaignSelectMenu = new CampaignSelectMenu(m_oResourceStringManager, m_pContainer, GetScene(), m_pUIScene);
				m_pCampaignSelectMenu.Init(m_aGradesTexture);
				m_pCampaignSelectMenu.GetValidateButton().SetCallback(CampaignSelected);
				m_pCampaignSelectMenu.GetMainMenuButton().SetCallback(BackToMainMenu);
			}


			if((m_oInitMenus & eMenuEnum.eMissionSelect) == eMenuEnum.eMissionSelect)
			{
				m_pMissionSelectMenu = new MissionSelectMenu(m_oResourceStringManager, m_pContainer, GetScene(), m_pUIScene);
				m_pMissionSelectMenu.Init();
				// Relies on the missions being declared in campaign order. Any mission below eC2M1
				// opens the list for campaign 1, below eC3M1 for campaign 2, and the rest for
				// campaign 3.
				if((int)m_iCurrentMission < (int)eMissionDefinition.eC2M1)
					m_pMissionSelectMenu.SetCampaign(eMissionDefinition.eC1M1);
				else if((int)m_iCurrentMission < (int)eMissionDefinition.eC3M1)
					m_pMissionSelectMenu.SetCampaign(eMissionDefinition.eC2M1);
				else
					m_pMissionSelectMenu.SetCampaign(eMissionDefinition.eC3M1);
				m_pMissionSelectMenu.GetValidateButton().SetCallback(MissionSelected);
				m_pMissionSelectMenu.GetMainMenuButton().SetCallback(BackToCampaignMenu);
			}
			if((m_oInitMenus & eMenuEnum.eMissionIntro) == eMenuEnum.eMissionIntro)
			{
				m_pMissionMenu = new MissionMenu(m_oResourceStringManager, m_pContainer, GetScene(), m_pUIScene);
				m_pMissionMenu.Init();
				// The intro is filled with the current mission now, so it is ready when Init opens
				// on it after a game.
				m_pMissionMenu.SetMissionDescription(m_iCurrentMission);
				m_pMissionMenu.GetValidateButton().SetCallback(GoToTeamSelect);
				m_pMissionMenu.GetMainMenuButton().SetCallback(BackToMissionSelect);
			}	
			if((m_oInitMenus & eMenuEnum.eTeamSelect) == eMenuEnum.eTeamSelect)
			{
				m_pTeamSelectMenu = new TeamSelectMenu(m_oResourceStringManager, m_pContainer, GetScene(), m_pUIScene);
				m_pTeamSelectMenu.Init(m_aGradesTexture);
				m_pTeamSelectMenu.GetValidateButton().SetCallback(StartGame);			
				m_pTeamSelectMenu.GetMainMenuButton().SetCallback(BackToMissionMenu);
			}			
			// The tests run in this order, so the first matching flag wins. A value with none of
			// these three flags leaves the container without a switched widget.
			if((m_oStartWithMenu & eMenuEnum.eCampaignSelect) == eMenuEnum.eCampaignSelect)
				m_pContainer.SwitchWidget(m_pCampaignSelectMenu.GetWindow());
			else if((m_oStartWithMenu & eMenuEnum.eMissionIntro) == eMenuEnum.eMissionIntro)
				m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());
			else if((m_oStartWithMenu & eMenuEnum.eTeamSelect) == eMenuEnum.eTeamSelect)
				m_pContainer.SwitchWidget(m_pTeamSelectMenu.GetWindow());

			return true;
		}

		public override void PostInit() {}
		
		public override void Start() {}
		
		/// <summary>
		/// Frees the menus and UI scene built by Init; the menus that can be null are checked
		/// first.
		/// </summary>
		public override void Term() 
		{
			m_oResourceStringManager.ClearVariables();
			m_pMenuBackground.Dispose();
			if ( m_pCampaignSelectMenu != null )		m_pCampaignSelectMenu.Dispose();
			if ( m_pMissionMenu != null )		m_pMissionMenu.Dispose();
			if ( m_pTeamSelectMenu != null )		m_pTeamSelectMenu.Dispose();
			m_pUIScene.Dispose();
		}
		
		public override bool Restart() { return false; }
		public override bool Pause() { return false; }
		public override void Resume() {}
		
		/// <summary>
		/// Advances the background, the team select menu and the UI scene once per frame. Return
		/// true.
		/// </summary>
		public override bool Update()
		{
			m_pMenuBackground.Update();
			m_pTeamSelectMenu.Update();
			m_pUIScene.Update();


			return true;
		}	
		
		public override bool Render()
		{	
			
			m_pMenuBackground.Display();
			m_pUIScene.DisplayScene();

			return true;
		}
		
		public override bool IsFinished { get { return m_bIsFinished; } }

		private UIScene GetUIScene()					{ return m_pUIScene; }
		
		public override void Dispose()
		{
			m_pUIScene.Dispose();
			base.Dispose();
		}
		
		/// <summary>
		/// Does one background update and a full draw outside the normal Update/Render cycle.
		/// </summary>
		private void UpdateDisplay()
		{
			m_pMenuBackground.Update();
			m_pMenuBackground.Display();
			m_pUIScene.DisplayScene();
		}
		
		/// <summary>
		/// Makes Init build all five menus and open on campaign select.
		/// </summary>
		private void LoadNewGame()
		{
			m_oInitMenus |= eMenuEnum.eCampaignSelect;
			m_oInitMenus |= eMenuEnum.eMissionSelect;
			m_oInitMenus |= eMenuEnum.eCampaignIntro;
			m_oInitMenus |= eMenuEnum.eMissionIntro;
			m_oInitMenus |= eMenuEnum.eTeamSelect;
			m_oStartWithMenu = eMenuEnum.eCampaignSelect;
			
		}

		/// <summary>
		/// Maps a mission to campaign 1, 2 or 3 by comparing it against the first mission of
		/// campaigns 2 and 3. For example, eC1M3 gives 1 and eC3M1 gives 3.
		/// </summary>
		private int GetCurrentCampaign(eMissionDefinition iMission)  
		{
			if((int)iMission < (int)eMissionDefinition.eC2M1)
			{
				return 1;
			}
			else if ((int)iMission < (int)eMissionDefinition.eC3M1)
			{
				return 2;
			}
			else
			{
				return 3;
			}
		}

		/// <summary>
		/// Ends the stage. The exit is "PlayCampaign", except for campaign 1 missions C1M1 to C1M4
		/// while the tutorial is unfinished, which get the matching tutorial exit. The mission is
		/// read back from the saved "CurrentMission", not from m_iCurrentMission.
		/// </summary>
		private void StartGame(Widget pSender)
		{	
			m_bIsFinished = true;
			SetExitName("PlayCampaign");
			
			eMissionDefinition iMission = (eMissionDefinition) m_pDict.GetIntByName("CurrentMission");
			int iCampaign = GetCurrentCampaign(iMission);
			
			if(iCampaign == 1)
			{
				bool bTuto = m_pDict.GetBoolByName("HasFinishTuto");
				if(!bTuto)
				{
					switch(iMission)
					{
					case eMissionDefinition.eC1M1: SetExitName("PlayTutoMission1"); break;
					case eMissionDefinition.eC1M2: SetExitName("PlayTutoMission2"); break;
					case eMissionDefinition.eC1M3: SetExitName("PlayTutoMission3"); break;
					case eMissionDefinition.eC1M4: SetExitName("PlayTutoMission4"); break;
					default: break;
					}
				}
			}

			// Stores the chosen team for the game stage. Hero 1 fills both gunman slots, hero 2
			// both artilleryman slots and hero 3 both logistician slots. Each key is the
			// power-type key plus "Name", and the value comes from that hero's power1 or power2.
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_FIRST)]			+ "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power1);				
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_SECOND)]		   + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power2);		
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_FIRST)]	+ "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power1);					
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_SECOND)] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power2);		
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_FIRST)]	+ "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power1);			
			m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_SECOND)] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power2);
			
			// Both powers of a hero get that hero's level, under the power-type key plus "Level".
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_FIRST)]			+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_SECOND)]			+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_FIRST)]		+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl2());
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_SECOND)]	+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl2());
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_FIRST)]		+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());
			m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_SECOND)]		+ "Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());
		}

		/// <summary>
		/// In campaign 1, while the tutorial is unfinished or "IsInTuto" is set, team select is
		/// skipped. A fixed loadout is written at level 1 and the stage ends with the tutorial exit
		/// for the mission. Otherwise the team menu refreshes its heroes and is shown.
		/// </summary>
		private void GoToTeamSelect(Widget pSender)
		{
			eMissionDefinition iMission = (eMissionDefinition) m_pDict.GetIntByName("CurrentMission");
			int iCampaign = GetCurrentCampaign(iMission);
			
			if(iCampaign == 1)
			{
				bool bTuto = m_pDict.GetBoolByName("HasFinishTuto");
				bTuto = bTuto && !m_pDict.GetBoolByName("IsInTuto");
				if(!bTuto)
				{
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_FIRST)]			+ "Name", "Tap_Rifle");				
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_SECOND)]		   + "Name", "SlideDown_MachineGun");		
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_FIRST)]	+ "Name", "LongPress_Frag");					
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_SECOND)] + "Name", "SlideHorizontal_Mortar");		
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_FIRST)]	+ "Name", "Pinch_Napalm");			
					m_pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_SECOND)] + "Name", "DoubleSlideDown_Helicopter");
					
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_FIRST)]			+ "Level", 1);
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_GUNMAN_SECOND)]			+ "Level", 1);
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_FIRST)]		+ "Level", 1);
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_SECOND)]	+ "Level", 1);
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_FIRST)]		+ "Level", 1);
					m_pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_SECOND)]		+ "Level", 1);
					
					m_bIsFinished = true;

					// Missions outside C1M1 to C1M4 match the default case and leave the exit name
					// unchanged.
					switch(iMission)
					{
					case eMissionDefinition.eC1M1: SetExitName("PlayTutoMission1"); break;
					case eMissionDefinition.eC1M2: SetExitName("PlayTutoMission2"); break;
					case eMissionDefinition.eC1M3: SetExitName("PlayTutoMission3"); break;
					case eMissionDefinition.eC1M4: SetExitName("PlayTutoMission4"); break;
					default: break;
					}

					return;
				}
			}
			m_pTeamSelectMenu.HeroUpdate();
			m_pContainer.SwitchWidget(m_pTeamSelectMenu.GetWindow());
		}

		/// <summary>
		/// Turns the picked campaign 1, 2 or 3 into its first mission; any other value returns
		/// without changing anything. The mission select list is set to that campaign before the
		/// branches below, so ClosePopUp can show it later.
		/// </summary>
		private void CampaignSelected(Widget pSender)	
		{
			switch(m_pCampaignSelectMenu.GetSelectedCampaign())
			{
			case 1: m_iCurrentMission = eMissionDefinition.eC1M1; break;
			case 2: m_iCurrentMission = eMissionDefinition.eC2M1; break;
			case 3: m_iCurrentMission = eMissionDefinition.eC3M1; break;
			default: return;			
			}
			
			m_pMissionSelectMenu.SetCampaign(m_iCurrentMission);
			
			if(m_iCurrentMission == eMissionDefinition.eC1M1)
			{
				if(!m_pDict.GetBoolByName("HasFinishTuto"))
				{
					// Before the tutorial is finished, the saved mission replaces the campaign's
					// first mission. ContinueTuto then shows the intro for this value.
					m_iCurrentMission = (eMissionDefinition)m_pDict.GetIntByName("CurrentMission");
					// A saved tutorial mission past the first one offers a choice: OK calls
					// ContinueTuto and Cancel calls RestartTuto.
					if(m_iCurrentMission != eMissionDefinition.eC1M1 && (m_iCurrentMission == eMissionDefinition.eC1M2 ||
					                                                 m_iCurrentMission == eMissionDefinition.eC1M3 ||
					                                                 m_iCurrentMission == eMissionDefinition.eC1M4))
					{
						PopUpMenu pPopUp = m_pCampaignSelectMenu.GetPopUpMenu();
						
						pPopUp.SetTitle("PopUpContinueSavedTitle");
						pPopUp.SetContent("PopUpContinueSavedText");
						pPopUp.GetCancelButton().SetCallback(RestartTuto);
						pPopUp.GetOkButton().SetCallback(ContinueTuto);
						pPopUp.Show();
					}
					else
					{
						// With no tutorial progress past C1M1, the tutorial starts from its first
						// mission directly on the intro, skipping the mission list.
						m_iCurrentMission = eMissionDefinition.eC1M1;
						m_pMissionMenu.SetMissionDescription(m_iCurrentMission);
						m_pDict.SetIntSetting("CurrentMission", Convert.ToInt32(m_iCurrentMission));		
						m_pDict.SetBoolSetting("IsInTuto", true);
						
						m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());
					}
				}
				else
				{
					// Once the tutorial is finished, picking campaign 1 asks whether to replay it:
					// OK calls RestartTuto and Cancel calls ClosePopUp.
					PopUpMenu pPopUp = m_pCampaignSelectMenu.GetPopUpMenu();
					
					pPopUp.SetTitle("RestartTutorialTitle");
					pPopUp.SetContent("RestartTutorialText");
					pPopUp.GetCancelButton().SetCallback(ClosePopUp);
					pPopUp.GetOkButton().SetCallback(RestartTuto);
					pPopUp.Show();
				}
			}
			else
			{
				// Campaigns 2 and 3 save their first mission as current and open the mission list.
				m_pMissionMenu.SetMissionDescription(m_iCurrentMission);
				m_pDict.SetIntSetting("CurrentMission", Convert.ToInt32(m_iCurrentMission));		
				m_pContainer.SwitchWidget(m_pMissionSelectMenu.GetWindow());
			}			
		}
		
		/// <summary>
		/// Hides the popup and restores its cancel button and OK tap sound. It then clears
		/// "IsInTuto" and opens the campaign 1 mission list that CampaignSelected prepared.
		/// </summary>
		private void ClosePopUp(Widget pSender)
		{
			PopUpMenu pPopUp = m_pCampaignSelectMenu.GetPopUpMenu();
			if(pPopUp!= null)
			{
				pPopUp.EnableCancelButton(true);
				pPopUp.Hide();
				pPopUp.GetOkButton().SetSoundTap("InterfaceTap");
			}
			m_pDict.SetBoolSetting("IsInTuto", false);
			m_pContainer.SwitchWidget(m_pMissionSelectMenu.GetWindow());
		}
		
		/// <summary>
		/// Resets the tutorial to C1M1 in both the intro and the saved settings, marks "IsInTuto"
		/// and shows the intro.
		/// </summary>
		private void RestartTuto(Widget pSender)
		{
			PopUpMenu pPopUp = m_pCampaignSelectMenu.GetPopUpMenu();
			if(pPopUp!= null)
			{
				pPopUp.EnableCancelButton(true);
				pPopUp.Hide();
				pPopUp.GetOkButton().SetSoundTap("InterfaceTap");
			}
			m_pMissionMenu.SetMissionDescription(eMissionDefinition.eC1M1);
			m_pDict.SetIntSetting("CurrentMission", Convert.ToInt32(eMissionDefinition.eC1M1));
			m_pDict.SetBoolSetting("IsInTuto", true);
			m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());
		}
		
		/// <summary>
		/// Keeps the saved tutorial mission loaded by CampaignSelected and sets "RestartFromTuto".
		/// It persists the settings with UserSettingsHelper.Save before showing that mission's
		/// intro.
		/// </summary>
		private void ContinueTuto(Widget pSender)
		{	
			PopUpMenu pPopUp = m_pCampaignSelectMenu.GetPopUpMenu();
			if(pPopUp!= null)
			{
				pPopUp.EnableCancelButton(true);
				pPopUp.Hide();
				pPopUp.GetOkButton().SetSoundTap("InterfaceTap");
			}
			
			m_pDict.SetBoolSetting("RestartFromTuto", true);
			
			UserSettingsHelper.Save();
			
			m_pMissionMenu.SetMissionDescription(m_iCurrentMission);
			m_pDict.SetBoolSetting("IsInTuto", true);
			m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());		
			m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());
		}

		/// <summary>
		/// Saves the chosen mission as "CurrentMission". StartGame and GoToTeamSelect read it back
		/// from the settings rather than from the field.
		/// </summary>
		private void MissionSelected(Widget pSender)
		{
			m_iCurrentMission = m_pMissionSelectMenu.GetSelectedMission();	
			
			m_pMissionMenu.SetMissionDescription(m_iCurrentMission);					
			m_pDict.SetIntSetting("CurrentMission", Convert.ToInt32(m_iCurrentMission));		
			
			m_pContainer.SwitchWidget(m_pMissionMenu.GetWindow());
		}

		private void BackToMainMenu(Widget pSender)
		{
			m_bIsFinished = true;
			SetExitName("MainMenu");
		}

		private void BackToCampaignMenu(Widget pSender)
		{
			// Refreshes the campaign list before showing it again.
			m_pCampaignSelectMenu.UpdateCampaigns();
			m_pContainer.SwitchWidget(m_pCampaignSelectMenu.GetWindow());
		}

		private void BackToMissionSelect(Widget pSender)
		{
			// While the tutorial is unfinished and on C1M1, the intro was reached straight from
			// campaign select. Back therefore returns there instead of to the mission list.
			if(!m_pDict.GetBoolByName("HasFinishTuto") && m_iCurrentMission == eMissionDefinition.eC1M1)
			{
				m_pContainer.SwitchWidget(m_pCampaignSelectMenu.GetWindow());
			}
			else
			{
				m_pContainer.SwitchWidget(m_pMissionSelectMenu.GetWindow());
			}
		}
		
		private void BackToMissionMenu(Widget pSender)
		{
			m_pContainer.SwitchWidget((m_pMissionMenu.GetWindow()));
		}
		
		/// <summary>
		/// Holds the name of the stage to go to next. It is null until one of the exit callbacks
		/// sets it.
		/// </summary>
		public override string GetExitName()
		{
			return m_sExitName;
		}
	}
}
