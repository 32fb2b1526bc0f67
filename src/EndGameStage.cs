/*
 * Applies a finished mission's result to the "Save" settings, then builds the result screens that
 * show it. Init does all of the bookkeeping: mission progress, weak and strong money, XP and
 * level, trophies and the campaign-end flag. It then builds only the screens the result calls for,
 * inside one transition container, and persists the save once at the end. After Init, control
 * moves only through button callbacks. NextButton steps through the stats screen, each queued
 * trophy, each queued hero, and then the campaign outro or the play-again popup. The Go* handlers
 * mark the stage finished and record an exit name for GetExitName.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Audio;


namespace HillsOfGloryPSM
{
	public class EndGameStage : AbstractStage
	{
		ResourceStringManager m_oResourceStringManager;
		UIScene m_pUIScene;
		bool m_bIsFinished;
		
		MenuBackground m_pMenuBackground;
		LevelExitStage m_pLevelExit;
		
		ContainerWithTransition m_pContainer;
		StatsMenu m_pStatsMenu;
		BilanMissionMenu m_pBilanMissionMenu;
		BilanTrophyMenu m_pBilanTrophyMenu;
		BilanHeroMenu m_pBilanHeroMenu;
		Window m_pCampaign2End;
		Window m_pPopUp;
		Window m_pPlayAgainPopUp;
		/// <summary>
		/// Trophies unlocked by this result. CheckAchievements fills this list, and NextButton
		/// takes entries from the front, showing one screen per entry.
		/// </summary>
		List<eTrophies> m_oUnlockedTrophies = new List<eTrophies>();
		/// <summary>
		/// Heroes whose price-table grade equals the newly reached level and that are not yet
		/// unlocked. NextButton consumes these the same way, after all trophies have been shown.
		/// </summary>
		List<HeroId> m_oUnlockedHeroes = new List<HeroId>();
		
		UserSettings m_pDict;
		
		/// <summary>
		/// Bit set of eEndGameMenuEnum flags, combined with |= and tested with &amp;. m_oInitMenus
		/// names the screens Init builds, and later handlers test it to choose where to go next.
		/// </summary>
		eEndGameMenuEnum m_oStartWithMenu;
		eEndGameMenuEnum m_oInitMenus;

		/// <summary>
		/// Read from CurrentMission before a victory advances that setting, so it always names the
		/// mission just played.
		/// </summary>
		eMissionDefinition m_iPlayedMission;
		bool m_bLvlUp;
		string m_sExitName;
		
		public EndGameStage(ResourceStringManager oResourceStringManager, LevelExitStage pLevelExit):base("EndGameStage")
		{
			m_oResourceStringManager = oResourceStringManager;
			m_pLevelExit = pLevelExit;
		}
		
		public override bool Init()
		{
			m_bIsFinished = false;
		    AppMain.application.SoundEngine.StopSound();
			
			// Builds the rank key: the level is capped at 10 and zero-padded to two digits. For
			// example, 7 gives "playerRank07", and 10 or 12 gives "playerRank10".
			int iLvl = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerLvl");
			iLvl = (iLvl <= 10) ? iLvl : 10;
			string sLvlName = ((iLvl<10)?"0":"") + iLvl.ToString();
			
			m_oResourceStringManager.SetVariableValue("playerRank", "playerRank"+sLvlName);
			// Exposes the trophy thresholds as named variables of the string manager; Dispose
			// removes them again with ClearVariables.
			m_oResourceStringManager.SetVariableValue("trophyRequiredLevel", Trophies.TROPHY_REQUIRED_LEVEL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredTime", Trophies.TROPHY_REQUIRED_TIME.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessScore", Trophies.TROPHY_REQUIRED_ENDLESS_SCORE.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessTime", Trophies.TROPHY_REQUIRED_ENDLESS_TIME.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredTankKill", Trophies.TROPHY_REQUIRED_TANK_KILL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierKill", Trophies.TROPHY_REQUIRED_SOLDIER_KILL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredOfficerKill", Trophies.TROPHY_REQUIRED_OFFICER_KILL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredSuperSoldierKill", Trophies.TROPHY_REQUIRED_SUPER_SOLDIER_KILL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredVtbKill", Trophies.TROPHY_REQUIRED_VTB_KILL.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierBurn", Trophies.TROPHY_REQUIRED_SOLDIER_BURN.ToString());
			m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierElectric", Trophies.TROPHY_REQUIRED_SOLDIER_ELECTRIC.ToString());

			m_oInitMenus = eEndGameMenuEnum.eNothing;
			m_oStartWithMenu = eEndGameMenuEnum.eNothing;
			m_bLvlUp = false;
			
			// The UI scene and container must exist before any menu or popup is built, because
			// each of them is added to m_pContainer.
			m_pUIScene = new UIScene(m_oResourceStringManager, Scene);
		    m_pUIScene.SetEnabled(true);
			
			m_pMenuBackground = new MenuBackground(Scene);
			
			m_pContainer = new ContainerWithTransition();
			m_pContainer.SetLocation(Vector2.Zero);
			m_pContainer.SetSize(new Vector2(640.0f,960.0f));
			m_pContainer.SetBackColor(Vector4.Zero);
			
			GetUIScene().AddWidgetToScene(m_pContainer);

			// m_pDict and m_iPlayedMission must be set before CheckAchievements runs, because
			// CheckAchievement reads both.
			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			m_iPlayedMission = (eMissionDefinition)m_pDict.GetIntByName("CurrentMission");
			
			//update money
			int newWeakMoney = WWIIMoney.MoneyFromScore(m_pLevelExit.GetScore());
				
			// On victory the mission pointer moves on by one and the played mission is marked
			// completed. money_gain is read with the index of the mission just played, not the
			// advanced one.
			if(m_pLevelExit.IsVictory())
			{
				m_pDict.SetIntSetting("CurrentMission", (int)m_iPlayedMission + 1);
				
				//set new mission reached
				m_pDict.SetBoolSetting("CompletedMission"+((int)m_iPlayedMission).ToString(), true);
				
				newWeakMoney += WWIIEnum.oMissionTable[(int)m_iPlayedMission].money_gain;
			}
			
			// Weak money accumulates in the save, while newWeakMoney keeps only this result's gain
			// for display on the stats screen.
			m_pDict.SetIntSetting("WeakMoney", (m_pDict.GetIntByName("WeakMoney") + newWeakMoney));
			
			//update lvl
			int iNewXP;
			int iPlayerValue;
			int iMaxValue;
			
			// XP is granted only on victory.
			if(m_pLevelExit.IsVictory())
			{
				iNewXP = m_pDict.GetIntByName("PlayerXP") + WWIIEnum.oMissionTable[(int)m_iPlayedMission].xp_gain;
				
				iPlayerValue = m_pDict.GetIntByName("PlayerLvl");	
				iMaxValue = WWIIMoney.XPRequiredFromLvl(iPlayerValue);
				
				// At most one level is gained per result. For example, 80 XP plus a gain of 50
				// against 100 required gives one level and 30 XP left. A level-up also grants one
				// strong money. The requirement must be non-zero because it is the divisor of an
				// integer modulo.
				if(iNewXP >= iMaxValue)
				{
					iPlayerValue = iPlayerValue+1;
					iNewXP = iNewXP%iMaxValue;
					
					m_pDict.SetIntSetting("PlayerLvl", iPlayerValue);
					
					m_bLvlUp = true;
					m_pDict.SetIntSetting("StrongMoney", m_pDict.GetIntByName("StrongMoney")  + 1);
				}
				
				m_pDict.SetIntSetting("PlayerXP", iNewXP);
			}
			
			// Runs after the money and XP updates and before the screen flags are set, because the
			// trophy screen flag depends on what this call adds to m_oUnlockedTrophies.
			CheckAchievements(m_pLevelExit);
			
			// The stats screen is always built and always shown first.
			m_oInitMenus |= eEndGameMenuEnum.eStats;
			m_oStartWithMenu = eEndGameMenuEnum.eStats;
			
			if(m_oUnlockedTrophies.Count > 0)
			{
				m_oInitMenus |= eEndGameMenuEnum.eBilanTrophy;
			}
			
			// The mission outro screen is built only after winning eC1M4, eC2M6 or eC3M6.
			if(m_pLevelExit.IsVictory() && (m_iPlayedMission == eMissionDefinition.eC1M4 || m_iPlayedMission == eMissionDefinition.eC2M6 || m_iPlayedMission == eMissionDefinition.eC3M6))
			{
				m_oInitMenus |= eEndGameMenuEnum.eBilanMission;
				
				// Campaign2End is added the first time eC1M4 is won, and again on any later win
				// while "TrophySuccess9" is unset. Campaign2EndReached is set here, so after that
				// only the trophy condition can bring the screen back.
				if(m_iPlayedMission == eMissionDefinition.eC1M4 && (!m_pDict.GetBoolByName("Campaign2EndReached") || !m_pDict.GetBoolByName("TrophySuccess" + 9.ToString()) ))
				{
					m_pDict.SetBoolSetting("Campaign2EndReached", true);
					m_oInitMenus |= eEndGameMenuEnum.eCampaign2End;
				}
			}
			
			// Scans price-table entries 0 to 12 using the level after the increment. It only
			// queues matching heroes; it does not set HeroUnlocked.
			if(m_bLvlUp)
			{
				iPlayerValue = m_pDict.GetIntByName("PlayerLvl");
				for(int i=0; i<13 ; ++i)
				{
					if(WWIIMoney.oHeroPriceTable[i].grade == iPlayerValue && !m_pDict.GetBoolByName("HeroUnlocked"+i.ToString()))
						m_oUnlockedHeroes.Add((HeroId)i);
				}
				if(m_oUnlockedHeroes.Count > 0)
					m_oInitMenus |= eEndGameMenuEnum.eBilanHero;
			} 
			
			// Optional screens start as null, so Dispose can tell which ones Init actually built.
			m_pPlayAgainPopUp = null;
			m_pPopUp = null;
			
			m_pStatsMenu = null;
			m_pBilanTrophyMenu = null;
			m_pBilanMissionMenu = null;
			m_pBilanHeroMenu = null;
			
			if((m_oInitMenus & eEndGameMenuEnum.eStats) == eEndGameMenuEnum.eStats)
			{
				m_pStatsMenu = new StatsMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
				m_pStatsMenu.Init();
				
				m_pStatsMenu.SetWeakTotal((AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney")));
				m_pStatsMenu.SetStrongTotal((AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("StrongMoney")));
				
				m_pStatsMenu.SetScore(m_pLevelExit.GetScore());
				m_pStatsMenu.SetWeakGain(newWeakMoney);
				
				m_pStatsMenu.SetStrongGain((m_bLvlUp)?1:0);
				
				// The XP bar fraction is the saved XP divided by the requirement of the current,
				// possibly new, level. For example, 30 of 150 gives 0.2.
				m_pStatsMenu.SetXPPercentage((float)m_pDict.GetIntByName("PlayerXP") / (float)WWIIMoney.XPRequiredFromLvl(m_pDict.GetIntByName("PlayerLvl")));
				m_pStatsMenu.SetGrade(m_pDict.GetIntByName("PlayerLvl"));
				
				m_pStatsMenu.SetTitle((m_pLevelExit.IsVictory())? "MissionBilanWinTitle" : "MissionBilanLooseTitle");
				if(m_pLevelExit.IsVictory())
					m_pStatsMenu.SetDescription(WWIIEnum.oMissionTable[(int)m_iPlayedMission].bilan_id);
				else
					m_pStatsMenu.SetDescription("looseMissionBilan02");
				
				// Every queue-driven screen shares NextButton, so each press moves on to the next
				// queued screen.
				m_pStatsMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(NextButton));
			}
			
			if((m_oInitMenus & eEndGameMenuEnum.eBilanTrophy) == eEndGameMenuEnum.eBilanTrophy)
			{
				m_pBilanTrophyMenu = new BilanTrophyMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
				m_pBilanTrophyMenu.Init();
				
				m_pBilanTrophyMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(NextButton));
			}
			
			if((m_oInitMenus & eEndGameMenuEnum.eBilanHero) == eEndGameMenuEnum.eBilanHero)
			{
				m_pBilanHeroMenu = new BilanHeroMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
				m_pBilanHeroMenu.Init();
				
				m_pBilanHeroMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(NextButton));
			}
			
			if((m_oInitMenus & eEndGameMenuEnum.eBilanMission) == eEndGameMenuEnum.eBilanMission)
			{
				m_pBilanMissionMenu= new BilanMissionMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
				m_pBilanMissionMenu.Init();
				
				switch(m_iPlayedMission)
				{
				case eMissionDefinition.eC1M4:
					m_pBilanMissionMenu.SetTitle("outroCampagneTitle01");
					m_pBilanMissionMenu.SetDescription("outroCampagne01");
					m_pBilanMissionMenu.SetPicture(Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign1")));
					break;
				case eMissionDefinition.eC2M6:
					m_pBilanMissionMenu.SetTitle("outroCampagneTitle02");
					m_pBilanMissionMenu.SetDescription("outroCampagne02");
					m_pBilanMissionMenu.SetPicture(Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign2")));
					break;
				case eMissionDefinition.eC3M6:
					m_pBilanMissionMenu.SetTitle("outroCampagneTitle03");
					m_pBilanMissionMenu.SetDescription("outroCampagne03");
					m_pBilanMissionMenu.SetPicture(Scene.GetTextureBank().GetTexture(new ResourceInfo("Campaign3")));
					break;
				}
				
				// The outro uses Campaign2NextButton, because after the outro only the
				// Campaign2End screen or the campaign exit can follow.
				m_pBilanMissionMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(Campaign2NextButton));
			}
			
			if((m_oInitMenus & eEndGameMenuEnum.eCampaign2End) == eEndGameMenuEnum.eCampaign2End)
			{
			    
				// The window is parsed at scene root and then moved into the container, so the
				// container's SwitchWidget can show it.
				m_pUIScene.ParseXMLMenu(new ResourceInfo("Campaign2End"));
				m_pCampaign2End  = m_pUIScene.GetWidgetAtPath<Window>("Campaign2End");	
				
				m_pUIScene.RemoveWidget(m_pCampaign2End);
				m_pContainer.AddWidget(m_pCampaign2End);
				
				m_pCampaign2End.GetWidgetAtPath<Button>("Ok").SetCallback(new Button.ClickDelegateHandler(GoToCampaignStage));
			}
			
			// HasFinishTuto is read after CheckAchievements, which sets it when eC1M4 is won
			// through the eTrophyGraduate case.
			if(!m_pDict.GetBoolByName("HasFinishTuto"))
			{
				if(m_iPlayedMission == eMissionDefinition.eC1M1)
				{
					m_pPopUp = LoadPopUp("PopUpBilan01");
				}
				else if(m_iPlayedMission == eMissionDefinition.eC1M2)
				{
					m_pPopUp = LoadPopUp("PopUpBilan02");
				}
				else if(m_iPlayedMission == eMissionDefinition.eC1M4)
				{
					m_pPopUp = LoadPopUp("PopUpBilan03");
				}
			}
			
			// On defeat the play-again popup is loaded now, but it is shown only when NextButton
			// runs out of queued screens.
			if(!m_pLevelExit.IsVictory())
			{
				m_pPlayAgainPopUp = LoadPopUp("PopUpPlayAgain");
			}

			if((m_oStartWithMenu & eEndGameMenuEnum.eStats) == eEndGameMenuEnum.eStats)
				m_pContainer.SetActiveWidget(m_pStatsMenu.GetWindow());
			if(m_pPlayAgainPopUp != null)
			{
				m_pPlayAgainPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(new Button.ClickDelegateHandler(GoToCampaignStage));
				m_pPlayAgainPopUp.GetWidgetAtPath<Button>("Cancel").SetCallback(new Button.ClickDelegateHandler(GoToMainMenu));
			}
			// The tutorial popup appears straight away over the stats screen, and only on victory;
			// a popup loaded after a defeat stays hidden.
			if(m_pPopUp != null && m_pLevelExit.IsVictory())
			{
				m_pPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(new Button.ClickDelegateHandler(ClosePopUp));
				m_pContainer.ShowPopup(m_pPopUp);
			}
			
			// All of the save changes made above are persisted here in one call.
			UserSettingsHelper.Save();
			return false;
		}
		
		public override void PostInit()
		{
		}
		public override void Start()
		{
		}
		public override void Term()
		{
		}
		public override bool Restart()
		{
			return false;
		}
		public override bool Pause()
		{
			return false;
		}
		public override void Resume()
		{
		}
		
		/// <summary>
		/// Ticks the UI and the background animation each frame. Render then draws the background
		/// first so the UI appears over it.
		/// </summary>
		public override bool Update()
		{
			m_pUIScene.Update();
			
			m_pMenuBackground.Update();
			    
			return false;
		}
		
		public override bool Render()
		{
		    m_pMenuBackground.Display();
			m_pUIScene.DisplayScene();
			return false;
		}
		
		public override bool IsFinished
		{
			get { return m_bIsFinished; }
		}
		
		public override string GetExitName()
		{
				return m_sExitName; 
		}
		
		/// <summary>
		/// Tests trophy ids 0 to 19 in order. An id is tested only while it is not yet marked
		/// successful, except ids 12 to 16, which are tested every time and can therefore be queued
		/// again on every qualifying result. Each success is saved and appended to
		/// m_oUnlockedTrophies.
		/// </summary>
		public void CheckAchievements(LevelExitStage pLevelExit)
		{
			//for each id if not allready unlocked, check if we do unlock it
			
			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			
			for(int iId= 0; iId<20; ++iId)
			{
				if(!pDict.GetBoolByName("TrophySuccess" + iId.ToString()) 
					|| iId == 13 
					|| iId == 12 
					|| iId == 16 
					|| iId == 14 
					|| iId == 15 )
				{
					// CheckAchievement can change settings: eTrophyGraduate sets HasFinishTuto, so
					// ids tested later in this loop see the new value.
					if(CheckAchievement(pLevelExit, (eTrophies)iId))
					{
						pDict.SetBoolSetting("TrophySuccess" + iId.ToString(), true);
						
						
						m_oUnlockedTrophies.Add((eTrophies)iId);
					}
				}
			}
		}
		
		/// <summary>
		/// Maps one trophy id to a condition on the level result, m_iPlayedMission and the saved
		/// team. The kill, time and score trophies just read flags from GetUnlockedTrophys().
		/// eTrophyPlayEndless, eTrophyRank and any unmatched id return false.
		/// </summary>
		public bool CheckAchievement(LevelExitStage pLevelExit, eTrophies id)
		{
			UnlockedTrophysInLastSession getTrophies = pLevelExit.GetUnlockedTrophys();
			
			bool bHasBeenUnlocked = false;
		
				switch(id)
				{
					case eTrophies.eTrophyFullTeam :
						// Because && binds tighter than ||, this is true when the tutorial is
						// finished or when the mission is neither eC1M1 nor eC1M2.
						if(m_pDict.GetBoolByName("HasFinishTuto") || m_iPlayedMission != eMissionDefinition.eC1M1 && m_iPlayedMission != eMissionDefinition.eC1M2)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyCampaign1:
						if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC1M4 && m_pDict.GetBoolByName("HasFinishTuto"))
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyCampaign2:
						if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC2M6)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyCampaign3:
						if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC3M6)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyOriginalTeam:
						// The saved power-1 names of character slots 1, 2 and 3 must equal the
						// power1 of heroes 1, 2 and 3, in that order.
						if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC3M6 && 
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_1].power1 &&
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_2].power1 &&
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_3].power1)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyFemaleTeam:
						if(pLevelExit.IsVictory() && 
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_7].power1 &&
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_5].power1 &&
							m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power1Id]+"Name") == WWIIEnum.oHeroTable[(int)HeroId.E_HERO_6].power1)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyHighLvlTeam:
						// No victory is needed here; the power-1 level of each of the three slots
						// must reach TROPHY_REQUIRED_LEVEL.
						if(m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power1Id]+"Level") >= Trophies.TROPHY_REQUIRED_LEVEL &&
							m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power1Id]+"Level") >= Trophies.TROPHY_REQUIRED_LEVEL &&
							m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power1Id]+"Level") >= Trophies.TROPHY_REQUIRED_LEVEL)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyGraduate:
						if(m_iPlayedMission == eMissionDefinition.eC1M4 && m_pLevelExit.IsVictory())
						{
							// Winning eC1M4 also marks the tutorial finished, which changes the
							// popup choice in Init and the exit chosen by GoToCampaignStage.
							m_pDict.SetBoolSetting("HasFinishTuto", true);
							bHasBeenUnlocked = true;
						}
						break;
					case eTrophies.eTrophyTimePlayed:
						if(getTrophies.TimePlayed)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyKillTanks:
						if(getTrophies.TanksKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyKillSoldiers:
						if(getTrophies.SoldiersKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyKillVTB:
						if(getTrophies.VTBKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyKillOfficers:
						if(getTrophies.OfficerKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyKillSS:
						if(getTrophies.SSKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyFlame:
						if(getTrophies.FlameKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyElectricity:
						if(getTrophies.ElectricityKills)
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyPlayEndless:
						break;
					case eTrophies.eTrophyTimeEndless:
						if(getTrophies.TimeEndless) 
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyScoreEndless:
						if(getTrophies.ScoreEndless) 
							bHasBeenUnlocked = true;
						break;
					case eTrophies.eTrophyRank:
						break;
				}

			return bHasBeenUnlocked;
		}
		
		public UIScene GetUIScene()
		{
			return m_pUIScene;
		}
		
		/// <summary>
		/// Each menu is disposed only if Init built it, which is why the optional fields are
		/// null-checked.
		/// </summary>
		public override void Dispose()
		{
		    m_oResourceStringManager.ClearVariables();
			m_pMenuBackground.Dispose();
			if(m_pBilanMissionMenu != null)
				m_pBilanMissionMenu.Dispose();
			if(m_pStatsMenu != null)
				m_pStatsMenu.Dispose();
			if(m_pBilanTrophyMenu != null)
				m_pBilanTrophyMenu.Dispose();
			if(m_pBilanHeroMenu != null)
				m_pBilanHeroMenu.Dispose();
				
			m_pUIScene.Dispose();
			
			base.Dispose();
		}
		
		public void ClosePopUp(Widget pSender)
		{     
			m_pContainer.HidePopup();
		}
		public void PlayAgainPopup(Widget pSender)
		{    
			m_pContainer.ShowPopup(m_pPlayAgainPopUp);
		}
		public void ShowOutroMission(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pBilanMissionMenu.GetWindow());
		}

		/// <summary>
		/// Moves one step per press: first each queued trophy, then each queued hero, and then the
		/// outro (a victory with eBilanMission), the campaign exit (any other victory) or the
		/// play-again popup (a defeat). A queue is non-empty only if Init built its menu, so the
		/// menu used is never null.
		/// </summary>
		public void NextButton(Widget pSender)
		{
			if(m_oUnlockedTrophies.Count > 0)
			{
				m_pBilanTrophyMenu.SetTrophy(m_oUnlockedTrophies[0]);
				m_oUnlockedTrophies.RemoveAt(0);
				m_pContainer.SwitchWidget(m_pBilanTrophyMenu.GetWindow());
			}
			else if(m_oUnlockedHeroes.Count > 0)
			{
				m_pBilanHeroMenu.SetHero(m_oUnlockedHeroes[0]);
				m_oUnlockedHeroes.RemoveAt(0);
				m_pContainer.SwitchWidget(m_pBilanHeroMenu.GetWindow());
			}
			else
			{
				if(m_pLevelExit.IsVictory())
				{
					if((m_oInitMenus & eEndGameMenuEnum.eBilanMission) == eEndGameMenuEnum.eBilanMission)
					{
						m_pContainer.SwitchWidget(m_pBilanMissionMenu.GetWindow());
					}
					else GoToCampaignStage(pSender);
				}
				else PlayAgainPopup(pSender);
			}
		}
		
		/// <summary>
		/// Bound only to the outro's button; it shows Campaign2End when that screen was built, and
		/// otherwise leaves for the campaign.
		/// </summary>
		public void Campaign2NextButton(Widget pSender)
		{
			if((m_oInitMenus & eEndGameMenuEnum.eCampaign2End) == eEndGameMenuEnum.eCampaign2End)
			{
				m_pContainer.SwitchWidget(m_pCampaign2End);
			}
			else GoToCampaignStage(pSender);
		}

		/// <summary>
		/// Reads CurrentMission, which a victory has already advanced. While the tutorial is
		/// unfinished, missions 0 to 3 map to ReplayTuto1 to ReplayTuto4; everything else gives
		/// ReplayLevel.
		/// </summary>
		public void GoToIngameStage(Widget pSender)
		{
			m_bIsFinished = true;
			
			int iLevel = m_pDict.GetIntByName("CurrentMission");
			if(!m_pDict.GetBoolByName("HasFinishTuto") && iLevel >= 0 && iLevel <=3)
			{
				if(iLevel == 0)
					SetExitName("ReplayTuto1");
				else if(iLevel == 1)
					SetExitName("ReplayTuto2");
				else if(iLevel == 2)
					SetExitName("ReplayTuto3");
				else
					SetExitName("ReplayTuto4");
			}
			else
			{
				SetExitName("ReplayLevel");
			}
			
		}
		
		/// <summary>
		/// Picks the exit from CurrentMission. Above 15 the value is clamped to 15 and gives
		/// CampaignMenu; 0 to 3 with the tutorial unfinished give TutoMenu; 4 and 10 give
		/// CampaignMenu; other values give CampaignMenuFromEndGame. For example, winning mission 3
		/// advances the value to 4, which gives CampaignMenu.
		/// </summary>
		public void GoToCampaignStage(Widget pSender)
		{
			m_bIsFinished = true;
			
			int iLevel = m_pDict.GetIntByName("CurrentMission");
			
			if(iLevel > 15)
			{
				m_pDict.SetIntSetting("CurrentMission", 15);
				SetExitName("CampaignMenu");
			}
			else if(!m_pDict.GetBoolByName("HasFinishTuto") && iLevel >= 0 && iLevel <=3)
			{
				SetExitName("TutoMenu");
			}
			else if(iLevel != 4 && iLevel != 10)
			{
				SetExitName("CampaignMenuFromEndGame");
			}
			else
			{
				SetExitName("CampaignMenu");
			}
		}
		
		public void SetExitName(string sExitName)
		{
			m_sExitName = sExitName;
		}
		public void GoToMainMenu(Widget pSender)
		{           
			m_bIsFinished = true;
			
			SetExitName("ProfileMenu");
		}
		
		public bool GetLoadingNeeded()
		{
		    return true;
		}
		
		/// <summary>
		/// The XML resource and its top window must share the name sPopUp. The window is moved from
		/// scene root into the container, where ShowPopup can display it.
		/// </summary>
		public Window LoadPopUp(string sPopUp)
		{
			m_pUIScene.ParseXMLMenu(new ResourceInfo(sPopUp));	
			Window pNewWindow = m_pUIScene.GetWidgetAtPath<Window>(sPopUp);
			
			m_pUIScene.RemoveWidget(pNewWindow);
			m_pContainer.AddWidget(pNewWindow);

            return  pNewWindow;
		}
		
	}
}
