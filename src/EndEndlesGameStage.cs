/*
 * Runs the results screen shown after an endless run and applies the run's rewards to the "Save"
 * settings. Init converts the score to money and adds the run time to XP, gaining at most one
 * level. It queues heroes unlocked by the new level and newly earned trophies, builds the stats,
 * trophy, hero and score menus inside one transition container, then saves. The stats, trophy and
 * hero buttons call NextButton, which steps through queued trophies, then heroes, one per screen,
 * then the score menu. The score menu's button finishes the stage with exit name "EndlessMenu".
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Environment;

// The UI Namespace
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using System.Linq;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM {
public class EndEndlessGameStage : AbstractStage {
  ResourceStringManager  m_oResourceStringManager;

	UIScene 			   m_pUIScene;
	bool				   m_bIsFinished;
	MenuBackground		   m_pMenuBackground;
	ContainerWithTransition m_pContainer;

	StatsMenu	m_pStatsMenu;
	BilanTrophyMenu	m_pBilanTrophyMenu;
	ScoreMenu	m_pScoreMenu;
	BilanHeroMenu	m_pBilanHeroMenu;
	/// <summary>
	/// Bit flags: m_oInitMenus collects which menus Init builds, and m_oStartWithMenu which one is
	/// shown first.
	/// </summary>
	[Flags] private enum eMenuEnum
	{
		eNothing		  = 0x00,
		eStats			  = 0x01,
		eBilanTrophy	= 0x02,
		eInputNameScreen	= 0x04,
		eBilanMission		= 0x08,
		eLeaderBoard	  = 0x10,
    eBilanHero    = 0x20
	};

  UserSettings    m_pDict;


	eMenuEnum		m_oStartWithMenu;
	eMenuEnum		m_oInitMenus;
	bool			  m_bLvlUp;

	eMissionDefinition	m_iPlayedMission;
	string				    m_sExitName;

	LevelExitStage	  m_pLevelExit;

	/// <summary>
	/// Queues filled by Init and drained from the front by NextButton, one entry per screen.
	/// </summary>
	List<eTrophies>		m_oUnlockedTrophies;
  List<HeroId>      m_oUnlockedHeroes;

	public EndEndlessGameStage(ResourceStringManager oResourceStringManager, LevelExitStage pLevelExit) : base("EndEndlessGameStage")
	{
    m_oResourceStringManager = oResourceStringManager;
		m_pLevelExit = pLevelExit;

		m_oUnlockedTrophies = new List<eTrophies>();
    m_oUnlockedHeroes   = new List<HeroId>();
	}

	public override bool Init()
	{
		m_bIsFinished = false;

		// Rank text uses the level capped at 10 and padded to two digits: level 3 gives
		// "playerRank03", level 12 gives "playerRank10".
		int iGrade = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerLvl");
		iGrade = (iGrade <= 10) ? iGrade : 10;
		string sGrade = ((iGrade < 10) ? "0":"") + iGrade.ToString();
    m_oResourceStringManager.SetVariableValue("playerRank","playerRank"+sGrade);

		// Trophy thresholds are exposed as text variables; Dispose removes them all through
		// ClearVariables.
		m_oResourceStringManager.SetVariableValue("trophyRequiredLevel",Trophies.TROPHY_REQUIRED_LEVEL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredTime",Trophies.TROPHY_REQUIRED_TIME.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessScore",Trophies.TROPHY_REQUIRED_ENDLESS_SCORE.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessTime",Trophies.TROPHY_REQUIRED_ENDLESS_TIME.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredTankKill",Trophies.TROPHY_REQUIRED_TANK_KILL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierKill",Trophies.TROPHY_REQUIRED_SOLDIER_KILL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredOfficerKill",Trophies.TROPHY_REQUIRED_OFFICER_KILL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredSuperSoldierKill",Trophies.TROPHY_REQUIRED_SUPER_SOLDIER_KILL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredVtbKill",Trophies.TROPHY_REQUIRED_VTB_KILL.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierBurn",Trophies.TROPHY_REQUIRED_SOLDIER_BURN.ToString());
		m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierElectric",Trophies.TROPHY_REQUIRED_SOLDIER_ELECTRIC.ToString());

		m_oInitMenus = eMenuEnum.eNothing;
		m_oStartWithMenu = eMenuEnum.eNothing;
		m_bLvlUp = false;
	  m_pUIScene		= new UIScene(m_oResourceStringManager,Scene);
		m_pUIScene.SetEnabled(true);

    m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
		m_pMenuBackground = new MenuBackground(Scene);

		m_pContainer = new ContainerWithTransition();
		m_pContainer.SetLocation(Vector2.Zero);
		m_pContainer.SetSize(new Vector2(640,960));
        m_pContainer.SetBackColor(Vector4.Zero);
		GetUIScene().AddWidgetToScene(m_pContainer);

    // The score converts to weak money, added to the saved total before the stats menu reads that
    // total.
    int iMoney = WWIIMoney.MoneyFromScore(m_pLevelExit.GetScore());
    m_pDict.SetIntSetting("WeakMoney", m_pDict.GetIntByName("WeakMoney")+iMoney);

		// Run time counts as XP. Reaching the current level's requirement gains exactly one level
		// and keeps the remainder: with a requirement of 100, XP 90 plus time 30 gives one level
		// and 20 XP, and even 250 gives only one level and 50.
		int iXP = m_pDict.GetIntByName("PlayerXP");
		iXP += m_pLevelExit.GetTime();
		int iLvl = m_pDict.GetIntByName("PlayerLvl");
		int iXPRequiredForLvl = WWIIMoney.XPRequiredFromLvl(iLvl);

		if(iXP >= iXPRequiredForLvl)
		{
			iLvl++;
			iXP %=iXPRequiredForLvl;
			m_pDict.SetIntSetting("PlayerLvl", iLvl);
			m_bLvlUp = true;
		}

		if(m_bLvlUp)
		{
      int PlayerLvl = m_pDict.GetIntByName("PlayerLvl");

			int i = 0;
			// Checks the first 13 hero price entries; a hero is queued when its grade equals the
			// new level and its HeroUnlocked flag in the save is not set.
			while(i < 13){
				if(WWIIMoney.oHeroPriceTable[i].grade == PlayerLvl && !m_pDict.GetBoolByName("HeroUnlocked"+i.ToString())){
          m_oUnlockedHeroes.Add((HeroId)i);
				}
				i++;
			}

      if(m_oUnlockedHeroes.Count>0)
				m_oInitMenus |= eMenuEnum.eBilanHero;
		}

		// Saved after the level check so the stored XP is the remainder.
		m_pDict.SetIntSetting("PlayerXP",iXP);

		// The mission is read before the victory increment, so trophy checks see the mission just
		// played.
		m_iPlayedMission = (eMissionDefinition)m_pDict.GetIntByName("CurrentMission");
		if(m_pLevelExit.IsVictory())
			m_pDict.SetIntSetting("CurrentMission", (int)m_iPlayedMission + 1);

		CheckAchievements(m_pLevelExit);

    // Stats and leaderboard menus are always built, so Dispose can dispose both without a null
    // check.
    m_oInitMenus |= eMenuEnum.eStats | eMenuEnum.eLeaderBoard;
    m_oStartWithMenu = eMenuEnum.eStats;

    if(HighScores.GetPlayerBestRankPosition() <= 10)
    {
			m_oInitMenus |= eMenuEnum.eBilanMission;
    }
		if( m_oUnlockedTrophies.Count > 0)
		{
			m_oInitMenus |= eMenuEnum.eBilanTrophy;

		}

		m_pStatsMenu = null;
    m_pBilanTrophyMenu = null;
    m_pBilanHeroMenu = null;

		if((m_oInitMenus & eMenuEnum.eStats) == eMenuEnum.eStats){
			m_pStatsMenu = new StatsMenu(m_oResourceStringManager, m_pContainer, Scene,m_pUIScene);
			m_pStatsMenu.Init();
			m_pStatsMenu.SetScore(m_pLevelExit.GetScore());
			m_pStatsMenu.SetTitle("MissionBilanEndlessTitle");
			m_pStatsMenu.SetWeakTotal(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney"));
			m_pStatsMenu.SetStrongTotal(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("StrongMoney"));
			m_pStatsMenu.SetWeakGain(iMoney);
			m_pStatsMenu.SetStrongGain((m_bLvlUp == true)?1:0);
			// XP progress toward the next level, measured against the level after any level up;
			// for example, 20 XP against a requirement of 200 gives 0.1.
			m_pStatsMenu.SetXPPercentage(((float)m_pDict.GetIntByName("PlayerXP"))/((float)WWIIMoney.XPRequiredFromLvl(m_pDict.GetIntByName("PlayerLvl"))));
			m_pStatsMenu.SetGrade(m_pDict.GetIntByName("PlayerLvl"));

			Random random = new Random();
			// Next never returns a negative value, so this picks 1 to 5 and the key runs from
			// endMissionBilan01 to endMissionBilan05.
			int iTmp = (random.Next() % 5) + 1;
			string sTmp = "endMissionBilan0" + iTmp.ToString();
			m_pStatsMenu.SetDescription(sTmp);

			// The stats, trophy and hero menus share NextButton, which picks the next screen from
			// what is still queued.
			m_pStatsMenu.GetValidateButton().SetCallback(NextButton);
    }

    if((m_oInitMenus & eMenuEnum.eBilanHero) == eMenuEnum.eBilanHero){
      m_pBilanHeroMenu = new BilanHeroMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
      m_pBilanHeroMenu.Init();
			m_pBilanHeroMenu.GetValidateButton().SetCallback(NextButton);
    }

		if((m_oInitMenus & eMenuEnum.eBilanTrophy) == eMenuEnum.eBilanTrophy){
			m_pBilanTrophyMenu = new BilanTrophyMenu(m_oResourceStringManager, m_pContainer, Scene,m_pUIScene);
			m_pBilanTrophyMenu.Init();
			m_pBilanTrophyMenu.GetValidateButton().SetCallback(NextButton);
		}

		if((m_oInitMenus & eMenuEnum.eLeaderBoard) == eMenuEnum.eLeaderBoard){
			m_pScoreMenu = new ScoreMenu(m_oResourceStringManager, m_pContainer, Scene,m_pUIScene, true);
			m_pScoreMenu.Init();
      // Only the score menu ends the stage.
      m_pScoreMenu.GetValidateButton().SetCallback(GoToEndlessStage);
    }

		//CHOOSE start menu
		if((m_oStartWithMenu & eMenuEnum.eStats) == eMenuEnum.eStats){
		//SHOW THE RESULT PANEL BEFORE
			m_pContainer.SwitchWidget(m_pStatsMenu.GetWindow());
		}

    // Persists the money, XP, level, mission, trophy and tutorial changes made above in one save.
    UserSettingsHelper.Save();

		return true;
	}

	public override string GetExitName() {
		return m_sExitName;
	}

	/// <summary>
	/// The remaining lifecycle hooks do nothing; all setup happens in Init.
	/// </summary>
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
		return true;
	}

	public override bool Pause() 
	{
		return true;
	}

	public override void Resume() 
	{
	}

	public override bool Update()
	{
	    m_pUIScene.Update();
		    return true;
	}

	public override bool Render()
	{
		//display background
		m_pMenuBackground.Update();
		m_pMenuBackground.Display();

	    // Drawn after the background so the menus appear on top.
	    m_pUIScene.DisplayScene();

		return true;
	}

	public override bool IsFinished
	{
	    get
	    {
	        return(m_bIsFinished);
	    }
	}

	/// <summary>
	/// Scans trophy ids 0 to 19. Trophies not yet saved as earned are checked, plus five ids
	/// checked even when already earned; those are queued and shown again whenever their condition
	/// holds in a run.
	/// </summary>
	private void CheckAchievements(LevelExitStage pLevelExit){
		UserSettings oSave = AppMain.application.UserSettingsMan.GetUserSettings("Save");
		for(int i = 0;i<20;i++){
			if((oSave.GetBoolByName("TrophySuccess"+i.ToString()))== false || i==((int)eTrophies.eTrophyRank) || i== ((int)eTrophies.eTrophyTimePlayed) || i == ((int)eTrophies.eTrophyKillSoldiers) || i == ((int)eTrophies.eTrophyKillOfficers) || i == ((int)eTrophies.eTrophyKillSS)){
				if(CheckAchievement(pLevelExit, (eTrophies)i) == true){
		  			oSave.SetBoolSetting("TrophySuccess"+i.ToString(), true);

		  			m_oUnlockedTrophies.Add((eTrophies)i);
				}
			}
		}
	}

	/// <summary>
	/// Reads the mission just played and the save, not the new CurrentMission; most cases just copy
	/// a flag from the session's unlocked-trophy record.
	/// </summary>
	public bool CheckAchievement(LevelExitStage pLevelExit, eTrophies id){
      UnlockedTrophysInLastSession s = pLevelExit.GetUnlockedTrophys();
      bool bSuccess = false;
      switch(id){
      case eTrophies.eTrophyFullTeam:
        // Met once the tutorial is finished, or when the played mission is neither 0 nor eC1M2.
        if(m_pDict.GetBoolByName("HasFinishTuto") || (m_iPlayedMission != 0 && m_iPlayedMission != eMissionDefinition.eC1M2))
          bSuccess = true;
        break;

      case eTrophies.eTrophyCampaign1:
        if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC1M4 && m_pDict.GetBoolByName("HasFinishTuto"))
          bSuccess = true;
        break;

      case eTrophies.eTrophyCampaign2:
        if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC2M6)
          bSuccess = true;
        break;

      case eTrophies.eTrophyCampaign3:
        if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC3M6)
          bSuccess = true;
        break;

      case eTrophies.eTrophyOriginalTeam:
        // Compares the power names saved in team slots 0, 2 and 4 with the first power of specific
        // hero table entries.
        if(pLevelExit.IsVictory() && m_iPlayedMission == eMissionDefinition.eC3M6 &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[0]+"Name")==WWIIEnum.oHeroTable[0].power1 &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[2]+"Name")==WWIIEnum.oHeroTable[1].power1 &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[4]+"Name")==WWIIEnum.oHeroTable[2].power1)
          bSuccess = true;
        break;

      case eTrophies.eTrophyFemaleTeam:
        if(pLevelExit.IsVictory() &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[0]+"Name")==WWIIEnum.oHeroTable[6].power1 &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[2]+"Name")==WWIIEnum.oHeroTable[4].power1 &&
          m_pDict.GetStringByName(WWIIEnum.oPowerTypeKey[4]+"Name")==WWIIEnum.oHeroTable[8].power1)
          bSuccess = true;
        break;

      case eTrophies.eTrophyHighLvlTeam:
        if(m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[0]+"Level")>=Trophies.TROPHY_REQUIRED_LEVEL &&
          m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[2]+"Level")>=Trophies.TROPHY_REQUIRED_LEVEL &&
          m_pDict.GetIntByName(WWIIEnum.oPowerTypeKey[4]+"Level")>=Trophies.TROPHY_REQUIRED_LEVEL)
          bSuccess = true;
        break;

	  case eTrophies.eTrophyGraduate:
        if(m_iPlayedMission == eMissionDefinition.eC1M4 && m_pLevelExit.IsVictory())
        {
          // Writes HasFinishTuto, which the full-team and first-campaign cases read. Whether they
          // see it in the same run depends on their ids coming after this one in the
          // CheckAchievements loop.
          m_pDict.SetBoolSetting("HasFinishTuto", true);
          bSuccess = true;
        }
        break;

      case eTrophies.eTrophyTimePlayed:
        if(s.TimePlayed)
          bSuccess = true;
        break;

      case eTrophies.eTrophyKillTanks:
        if(s.TanksKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyKillSoldiers:
        if(s.SoldiersKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyKillVTB:
        if(s.VTBKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyKillOfficers:
        if(s.OfficerKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyKillSS:
        if(s.SSKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyFlame:
        if(s.FlameKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyElectricity:
        if(s.ElectricityKills)
          bSuccess = true;
        break;

      case eTrophies.eTrophyPlayEndless:
        break;

      case eTrophies.eTrophyTimeEndless:
        if(s.TimeEndless)
          bSuccess = true;
        break;

      case eTrophies.eTrophyScoreEndless:
        if(s.ScoreEndless)
          bSuccess = true;
        break;

      case eTrophies.eTrophyRank:
        break;
      }
	return bSuccess;
	}

	UIScene GetUIScene()
	{
		return m_pUIScene;
	}

	public override void Dispose()
	{
		// Removes the text variables set in Init.
		m_oResourceStringManager.ClearVariables();
		m_pMenuBackground.Dispose();
		// The stats and score menus always exist after Init; the trophy and hero menus exist only
		// when something was queued.
		m_pStatsMenu.Dispose();
		if(m_pBilanTrophyMenu != null)
			m_pBilanTrophyMenu.Dispose();
		m_pScoreMenu.Dispose();
    if(m_pBilanHeroMenu != null)
      m_pBilanHeroMenu.Dispose();

		m_pUIScene.Dispose();

		base.Dispose();
	}

	void NextButton(Widget pSender){
		// A trophy or hero left in a queue implies its menu was built, since the queues are filled
		// before Init chooses the menus and only shrink afterwards.
		if(m_oUnlockedTrophies.Count > 0){
			//only one trophy message is displayed by screen, after they are removed from the list
			m_pBilanTrophyMenu.SetTrophy(m_oUnlockedTrophies[0]);
			m_oUnlockedTrophies.RemoveAt(0);
			m_pContainer.SwitchWidget(m_pBilanTrophyMenu.GetWindow());
		}else if(m_oUnlockedHeroes.Count > 0){
      m_pBilanHeroMenu.SetHero(m_oUnlockedHeroes[0]);
      m_oUnlockedHeroes.RemoveAt(0);
      m_pContainer.SwitchWidget(m_pBilanHeroMenu.GetWindow());
    }else{
      m_pContainer.SwitchWidget(m_pScoreMenu.GetWindow());
    }
  }

	void GoToScore(Widget pSender){
    m_pScoreMenu.SetTexts();
    m_pContainer.SwitchWidget(m_pScoreMenu.GetWindow());
	}

	/// <summary>
	/// After this, IsFinished reports true and GetExitName returns "EndlessMenu".
	/// </summary>
	void GoToEndlessStage(Widget pSender){
		m_bIsFinished = true;
    SetExitName("EndlessMenu");
	}

	void OpenFeintLeaderBoard(Widget pSender){
	}

	void GameCenterLeaderBoard(Widget pSender){
	}

  public void SetExitName(string sExitName){
    m_sExitName = sExitName;
  }
}
}
