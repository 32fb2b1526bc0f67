/*
 * Runs the menu shown before a tutorial mission. Init reads CurrentMission and PlayerLvl from the
 * "Save" settings, then builds the UI scene, the background and a transitioning container holding
 * a mission description menu. It also builds a team selection menu, except for the first mission.
 * Pressing validate on the mission menu calls GoToTeamSelection, which either shows the team menu
 * or goes straight to StartGame. StartGame writes the chosen heroes' powers and levels back into
 * "Save", picks the exit name from the mission and raises the finished flag that IsFinished
 * reports. Init must run before Update, Render or Dispose, since they use the objects it creates.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	// Cet gameState sera a rappeler jusqu'a ce que le joueur press on play
	public class TutoMenuStage : AbstractStage
	{
		/// <summary>
		/// Ten grade textures, filled in Init with index 0 to 9 holding Grade01 to Grade10, and
		/// handed to the team selection menu.
		/// </summary>
		private Texture2D[]					m_aGradesTexture = new Texture2D[10];
		private ResourceStringManager		m_oResourceStringManager;
		
		private UIScene						m_pUIScene;
		private ContainerWithTransition		m_pContainer;

		private TeamSelectMenu				m_pTeamSelectMenu;
		private MissionMenu					m_pMissionMenu;
		private MenuBackground				m_pMenuBackground;

		private bool						m_bIsFinished;
		/// <summary>
		/// Stays null unless StartGame runs with one of the four missions it maps.
		/// </summary>
		private string						m_sExitName;
		private eMissionDefinition			m_iCurrentMission;

		
		public  TutoMenuStage(string name, ResourceStringManager oResourceManager) : base(name)
		{
			m_oResourceStringManager = oResourceManager;
		}

		public override bool Init()
		{
			m_bIsFinished = false;
			
			// UI
			m_pUIScene = new UIScene( m_oResourceStringManager,Scene);
			m_pUIScene.SetEnabled(true);

			m_pMenuBackground = new MenuBackground(Scene);

			m_pContainer = new ContainerWithTransition();
			m_pContainer.SetLocation(Sce.PlayStation.Core.Vector2.Zero);
			m_pContainer.SetSize(new Sce.PlayStation.Core.Vector2(640f, 960f));
			m_pContainer.SetBackColor(Sce.PlayStation.Core.Vector4.Zero);
			GetUIScene().AddWidgetToScene(m_pContainer);

			// The same "Save" settings object is written to by StartGame.
			UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			m_iCurrentMission = (eMissionDefinition)pSettings.GetIntByName("CurrentMission");

			int iPlayerRank = pSettings.GetIntByName("PlayerLvl");
			// Caps the rank at 10 and zero-pads it to two digits: 7 gives "playerRank07", while 15
			// is capped and gives "playerRank10".
			iPlayerRank = iPlayerRank <= 10 ? iPlayerRank : 10;
			string sPlayerRank = (iPlayerRank < 10 ? "0" : "") + iPlayerRank.ToString();
			m_oResourceStringManager.SetVariableValue("playerRank", "playerRank" + sPlayerRank);

			// The loop covers only Grade01 to Grade09, because "Grade0" plus 10 would give
			// "Grade010"; the tenth texture is loaded on its own.
			for (int i=0;i<9;++i)
				m_aGradesTexture[i] = Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade0" + (i + 1).ToString()));
			m_aGradesTexture[9] = Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade10"));

			m_pMissionMenu = new MissionMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
			m_pMissionMenu.Init();
			m_pMissionMenu.SetMissionDescription(m_iCurrentMission);
			// Validate leads on to team selection, and the main menu button is both hidden and
			// disabled, so this menu offers no way back.
			m_pMissionMenu.GetValidateButton().SetCallback(GoToTeamSelection);
			m_pMissionMenu.GetMainMenuButton().SetEnabled(false);
			m_pMissionMenu.GetMainMenuButton().SetVisible(false);

			// TEAM selection -------------------------------------------------------------------
			if(m_iCurrentMission == eMissionDefinition.eC1M4)
			{
				// Mission C1M4 uses the full team menu, C1M1 has none, and every other mission
				// uses the tutorial variant, stored through the TeamSelectMenu type it converts
				// to.
				m_pTeamSelectMenu = new TeamSelectMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
			}
			else if(m_iCurrentMission == eMissionDefinition.eC1M1)
			{
				// This null is what GoToTeamSelection, StartGame, Update and Dispose test to skip
				// the team menu.
				m_pTeamSelectMenu = null;
			}
			else
			{
				m_pTeamSelectMenu = new TutoTeamSelectionMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
			}

			if(m_pTeamSelectMenu != null)
			{
			m_pTeamSelectMenu.Init(m_aGradesTexture);
			m_pTeamSelectMenu.GetValidateButton().SetCallback(StartGame);
			m_pTeamSelectMenu.GetMainMenuButton().SetEnabled(false);
			m_pTeamSelectMenu.GetMainMenuButton().SetVisible(false);
			}
			return true;
		}

		public UIScene GetUIScene()
		{
			return m_pUIScene;
		}

		// Permet de savoir si cet etat a besoin d'un etat de chargement juste apres lui
		public bool GetLoadingNeeded()
		{
			// Always true, so a loading state always follows this one.
			return true;
		}

		public void GoToTeamSelection(Widget pSender)
		{
			if(m_pTeamSelectMenu != null)
			{
				m_pContainer.SwitchWidget(m_pTeamSelectMenu.GetWindow());
				// For the plain TeamSelectMenu used by C1M4, `as` returns null, so only the
				// tutorial variant gets Launch.
				TutoTeamSelectionMenu pTutoMenu = m_pTeamSelectMenu as TutoTeamSelectionMenu;
				if(pTutoMenu != null)
				{
					pTutoMenu.Launch();
				}
			}
			else
			{
				// With no team menu (C1M1), the game starts at once with a null sender.
				StartGame(null);
			}
		}
		public void SetExitName(string sExitName)
		{
			m_sExitName = sExitName;
		}

		public void StartGame(Widget pSender)
		{
			if(m_pTeamSelectMenu != null)
			{
				// Each of the three heroes fills two consecutive power slots: hero 1 fills keys 0
				// and 1, hero 2 fills 2 and 3, and hero 3 fills 4 and 5. Each power name is read
				// from oHeroTable at the hero's enum value.
				UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
				
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[0] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power1);	
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[1] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power2);
				
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[2] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power1);
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[3] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power2);
				
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[4] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power1);
				pSettings.SetStringSetting(WWIIEnum.oPowerTypeKey[5] + "Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power2);
				
				// Both slots of a hero get that hero's single level.
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[0] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());	
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[1] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());	
				
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[2] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl2());	
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[3] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl2());	
				
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[4] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());	
				pSettings.SetIntSetting(WWIIEnum.oPowerTypeKey[5] + "Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());				
			}

			// Any mission other than these four leaves the exit name unchanged.
			switch(m_iCurrentMission)
			{
				case eMissionDefinition.eC1M1:
					SetExitName("PlayTutoMission1");
					break;

				case eMissionDefinition.eC1M2:
					SetExitName("PlayTutoMission2");
					break;

				case eMissionDefinition.eC1M3:
					SetExitName("PlayTutoMission3");
					break;

				case eMissionDefinition.eC1M4:
					SetExitName("PlayTutoMission4");
					break;
			}

			// Set last, so the settings and exit name are ready before IsFinished reports true.
			m_bIsFinished													= true;
		}

		public void BulkyPurchaseCallback(string sName)
		{
			m_pTeamSelectMenu.BulkyPurchaseCallback(sName);
		}

		public override string GetExitName() { return m_sExitName; }

		public override bool IsFinished		{get { return m_bIsFinished; }}

		public override void PostInit() {}

		public override void Start() {}

		public override void Term() {}
		public override bool Restart() {return true;}
		public override bool Pause() {return true;}
		public override void Resume() {}

		public override bool Update()
		{
			m_pUIScene.Update();
			if(m_pTeamSelectMenu != null) m_pTeamSelectMenu.Update();
			return true;
		}
		
		/// <summary>
		/// The background is advanced and drawn before the UI, so the UI appears on top.
		/// </summary>
		public override bool Render()
		{
			m_pMenuBackground.Update();
			m_pMenuBackground.Display();
			m_pUIScene.DisplayScene();
			return true;
		}
		
		public override void Dispose()
		{
			// Clears the manager's variables, which drops the playerRank value set in Init; the
			// children are then disposed before the UI scene, and the base class last.
			m_oResourceStringManager.ClearVariables();
			m_pMenuBackground.Dispose();
			m_pMissionMenu.Dispose();
			if(m_pTeamSelectMenu != null) m_pTeamSelectMenu.Dispose();
			m_pUIScene.Dispose();
			base.Dispose();
		}
	}
}
