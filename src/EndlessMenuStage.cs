/*
 * Runs the endless-mode menu: three screens (presentation, scores and team select) share one
 * transition container and switch through button callbacks. The presentation screen is shown
 * first. Play writes the selected team's power names and levels into "Save" and finishes with exit
 * "PlayEndless"; Back on the presentation screen finishes with "MainMenu". Update ticks the UI and
 * the team select menu, and Render advances and draws the background before the UI.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM {
	public class EndlessMenuStage : AbstractStage {
		ResourceStringManager m_oResourceStringManager;
		UIScene m_pUIScene;
		bool m_bIsFinished;
		
		MenuBackground m_pMenuBackground;
		/// <summary>
		/// Ten grade textures, indexed by grade minus one and handed to the team select menu.
		/// </summary>
		Texture2D[] m_aGradesTexture = new Texture2D[10];

		ContainerWithTransition m_pContainer;
		EndlessPresentationMenu m_pEndlessPresentationMenu;
		TeamSelectMenu m_pTeamSelectMenu;
		ScoreMenu m_pScoreMenu;
		string m_sExitName;

		
		public EndlessMenuStage(ResourceStringManager oResourceStringManager):base("EndlessMenuStage") {
			m_oResourceStringManager = oResourceStringManager;
		}
		
		public override bool Init()
		{
			m_bIsFinished = false;         
			m_pUIScene = new UIScene(m_oResourceStringManager, Scene);
		    m_pUIScene.SetEnabled(true);
			
			m_pMenuBackground = new MenuBackground(Scene);
			
			m_pContainer = new ContainerWithTransition();
			m_pContainer.SetLocation(Vector2.Zero);
			m_pContainer.SetSize(new Vector2(640.0f,960.0f));
			m_pContainer.SetBackColor(Vector4.Zero);
			m_pUIScene.AddWidgetToScene(m_pContainer);
			
			// Indices 0 to 8 load Grade01 to Grade09. Index 9 is loaded on its own as Grade10,
			// because the "Grade0" prefix would produce "Grade010".
			for(int i=0; i<9; ++i)
			{
				m_aGradesTexture[i] = Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade0"+(i+1).ToString()));          
			}
			m_aGradesTexture[9] = Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade10"));
			
			//Menus Creation
			m_pEndlessPresentationMenu = new EndlessPresentationMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene);
			m_pEndlessPresentationMenu.Init();
			m_pEndlessPresentationMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(GoToTeamSelect));
			m_pEndlessPresentationMenu.GetScoreButton().SetCallback(new Button.ClickDelegateHandler(GoToScores));
			m_pEndlessPresentationMenu.GetMainMenuButton().SetCallback(new Button.ClickDelegateHandler(GoToMainMenu));
			
	    
			m_pScoreMenu = new ScoreMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene, false);
			m_pScoreMenu.Init();
			// The score screen's button returns to the presentation screen instead of leaving the
			// stage.
			m_pScoreMenu.GetMainMenuButton().SetCallback(new Button.ClickDelegateHandler(GoToEndlessPresentation));
			
			m_pTeamSelectMenu = new TeamSelectMenu(m_oResourceStringManager, m_pContainer, Scene, m_pUIScene); 
			// Team select receives the grade textures in Init, so the loop above must run first.
			m_pTeamSelectMenu.Init(m_aGradesTexture);
			m_pTeamSelectMenu.GetValidateButton().SetCallback(new Button.ClickDelegateHandler(GoToIngameStage));
			m_pTeamSelectMenu.GetMainMenuButton().SetCallback(new Button.ClickDelegateHandler(GoToEndlessPresentation));
			
			// Set first menu
			m_pContainer.SetActiveWidget(m_pEndlessPresentationMenu.GetWindow());
			
			return true;
		}
		
		/// <summary>
		/// Clears the string variables, then disposes the background and UI scene and drops both
		/// references.
		/// </summary>
		public override void Dispose()
		{
			m_oResourceStringManager.ClearVariables();
			m_pMenuBackground.Dispose();
			m_pMenuBackground = null;
			m_pUIScene.Dispose();
			m_pUIScene = null;
			
			base.Dispose();
		}
		
		public void SetExitName(string sExitName) {
			m_sExitName = sExitName;
		}
  
		public override string GetExitName()
		{
			return m_sExitName;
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
			m_pTeamSelectMenu.Update();
			return true;
		}
		
		public override bool Render()
		{
			// In this stage the background animation advances in Render, not in Update.
			m_pMenuBackground.Update();
		    m_pMenuBackground.Display();
			m_pUIScene.DisplayScene();
			return true;
		}
		
		public override bool IsFinished	{
			get {
				return m_bIsFinished;
			}
		}

		private void GoToEndlessPresentation(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pEndlessPresentationMenu.GetWindow());
		}
		
		private void GoToScores(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pScoreMenu.GetWindow());
		}
		private void GoToTeamSelect(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pTeamSelectMenu.GetWindow());
		}
		
		/// <summary>
		/// Fills both power slots of each of the three characters. Names come from the chosen
		/// hero's power1 and power2 in the hero table, and both slots get that hero's level.
		/// EndGameStage reads these same keys for its team trophies.
		/// </summary>
		private void GoToIngameStage(Widget pSender)
		{
			m_bIsFinished = true;
			SetExitName("PlayEndless");
			//set team settings
			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			
			pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power1Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power1);                   
            pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power2Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero1()].power2);
		   
			pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power1Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power1); 
			pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power2Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero2()].power2);
		                
			pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power1Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power1);                   
            pDict.SetStringSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power2Id]+"Name", WWIIEnum.oHeroTable[(int)m_pTeamSelectMenu.GetSelectedHero3()].power2);
		
			pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power1Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());                   
            pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char1Power2Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl1());
		   
			pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power1Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl2()); 
			pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char2Power2Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl2());
		                
			pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power1Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());                   
            pDict.SetIntSetting(WWIIEnum.oPowerTypeKey[(int)eHeroPowerSlot.Char3Power2Id]+"Level", m_pTeamSelectMenu.GetSelectedHeroLvl3());
		}
  
		private void GoToMainMenu(Widget pSender)
		{           
			m_bIsFinished = true;
			
			SetExitName("MainMenu");
		}
		
		private bool GetLoadingNeeded() {
			return true;       
		}

		private void OpenFeintLeaderBoard(Widget pSender)
		{       
		}
		
		private void GameCenterLeaderBoard(Widget pSender)
		{       
		}
		
		/// <summary>
		/// Adds strong money by item name (40, 90, 155 or 650). Unknown names add nothing but are
		/// still passed on to the team select menu.
		/// </summary>
		private void BulkyPurchaseCallback(string sName) {
			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			if(sName == "Item1Unlocked") {
				pDict.SetIntSetting("StrongMoney",pDict.GetIntByName("StrongMoney") + 40);
			} else if(sName == "Item2Unlocked") {
				pDict.SetIntSetting("StrongMoney",pDict.GetIntByName("StrongMoney") + 90);
			} else if(sName == "Item3Unlocked") {
				pDict.SetIntSetting("StrongMoney",pDict.GetIntByName("StrongMoney") + 155);
			} else if(sName == "Item4Unlocked") {
				pDict.SetIntSetting("StrongMoney",pDict.GetIntByName("StrongMoney") + 650);
			}
			m_pTeamSelectMenu.BulkyPurchaseCallback(sName);
		}
	}
}
