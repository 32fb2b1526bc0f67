/*
 * Runs the game as a sequence of stages, exactly one of which is current at a time. DoInit builds
 * a chain of three splash screens ending at the main menu and initializes the head of that chain.
 * Each frame, DoUpdate updates the current stage. Once that stage reports IsFinished,
 * LaunchNextStage picks its successor from the stage's runtime type and its exit name. Most
 * successors are wrapped in a loading screen that receives both the outgoing and the incoming
 * stage, and that loading screen is initialized with InitScene followed by Init. DoRender draws
 * the current stage and then calls the PostRendering hook.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using HillsOfGloryPSM.Input;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Imaging;
using HillsOfGloryPSM.Resources;

namespace HillsOfGloryPSM
{
	public class HillsOfGlory : Application
	{
		/// <summary>
		/// Reads a static field, so every instance sees the same value. It becomes true when the
		/// last splash screen hands over to the main menu, and nothing shown resets it.
		/// </summary>
		public  bool MenuLoaded
		{
			get
			{
				return m_mMenuLoaded;
			}
		}
		
		/// <summary>
		/// The only stage that is updated and rendered. LaunchNextStage replaces it whenever it
		/// reports finished. While it is null, DoUpdate and DoRender skip all stage work.
		/// </summary>
		private AbstractStage _currentStage;
		
		/// <summary>
		/// Backing field shared by GetSoundEngine and the SoundEngine property. Within this class,
		/// only the property setter assigns it.
		/// </summary>
		private SoundEngine m_pSoundEngine;
		
		private static bool				m_mMenuLoaded					= false;
		
		private AbstractStage  _transitionStage = null;
		
		public HillsOfGlory()
		{
			
		}
		
		// Build the splash screen chain leading to the main menu
		public override bool DoInit()
		{
	
			// The same pause value is handed to all three splash screens.
			float fSplashScreenPause = 2.0f;
			
			// The chain is built back to front: the main menu is created first and wrapped by
			// Splash2, which Splash1 and then Splash0 wrap in turn. The screens therefore show in
			// the order Splash0, Splash1, Splash2, then the main menu.
			SplashScreen pSplashGG = new SplashScreen("Splash2", new MainMenuStage("MainMenuStage", m_ResourceStringManager), "Loading", fSplashScreenPause,2);
			SplashScreen pSplashGame = new SplashScreen("Splash1", pSplashGG, "LogoMando", fSplashScreenPause,1);
			SplashScreen pSplashAma = new SplashScreen("Splash0", pSplashGame, "LogoAma", fSplashScreenPause,0);

						
			// Only the head of the chain is initialized here, with InitScene before Init. The
			// later screens are reached through NextStage in LaunchNextStage.
			_currentStage = pSplashAma;
			_currentStage.InitScene();
			_currentStage.Init();
			
			return true;
		}
		
		/// <summary>
		/// The else-if branches are tested from top to bottom and only the first matching type
		/// check runs, so a stage that passes several is-checks takes the earliest branch. When no
		/// exit name inside the matched branch fits, _currentStage is left unchanged. DoUpdate then
		/// calls this method again on every later frame for as long as the stage still reports
		/// finished.
		/// </summary>
		private void LaunchNextStage()
		{
			// get termination cause of the current stage & create next one
			if(_currentStage is LoadingScreen)
			{
				// A finished loading screen is disposed, and its NextStage becomes current without
				// InitScene or Init being called here.
				LoadingScreen pLS = (_currentStage as LoadingScreen);
				AbstractStage pTmp = pLS.NextStage;
				
				// clean current stage & replace with next one
				_currentStage.Dispose();
				_currentStage = pTmp;
			}
			else if(_currentStage is SplashScreen)
			{
				// A splash screen is handled the same way: it is disposed and its NextStage is
				// taken over as is.
				SplashScreen pSS = (_currentStage as SplashScreen);
				AbstractStage pTmp = pSS.NextStage;
				
				// clean current stage & replace with next one
				_currentStage.Dispose();
				_currentStage = pTmp;
				
				// This handover from the last splash screen is the only place that sets the shared
				// menu flag.
				if(pTmp is MainMenuStage)
					m_mMenuLoaded = true;
			}
			else if(_currentStage is MainMenuStage)
			{			
				if(_currentStage.GetExitName() == "CampaignMenu")
				{
					// The outgoing menu is not disposed here. It is passed to the LoadingScreen
					// together with the new stage, and it is the loading screen, not the new
					// stage, that gets InitScene and then Init. Every branch below follows this
					// pattern.
					AbstractStage tmpAbstractStage = _currentStage;
					// From the main menu, the campaign menu receives "MainMenuStage" as its second
					// argument. The end-game branches pass "CampaignMenu" or
					// "CampaignMenuFromEndGame" instead.
					CampaignMenuStage pCampaignMenu = new CampaignMenuStage(m_ResourceStringManager,"MainMenuStage");
	
					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pCampaignMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "EndlessMenu")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					EndlessMenuStage pEndlessMenuStage = new EndlessMenuStage(m_ResourceStringManager);

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pEndlessMenuStage);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "TutoMenu")
				{	
					AbstractStage tmpAbstractStage = _currentStage;
					TutoMenuStage pTutoMenu = new TutoMenuStage("TutoMenuStage", m_ResourceStringManager);
	
					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTutoMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission1")
				{
					// Exits that start a level go through WWIILevelLoadingScreen rather than the
					// plain LoadingScreen used for menus.
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission1 pTmpLevel = new WWIITutoLevelMission1("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission2")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission2 pTmpLevel = new WWIITutoLevelMission2("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission3")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission3 pTmpLevel = new WWIITutoLevelMission3("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission4")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission4 pTmpLevel = new WWIITutoLevelMission4("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayCampaign")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIILevel pTmpLevel = new WWIILevel("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayEndless")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIIEndlessLevel pTmpLevel = new WWIIEndlessLevel("WWIIEndlessLevel", m_ResourceStringManager, "WWIIEndlessLevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
			}
			else if(_currentStage is WWIIEndlessLevel)
			{
				// This branch is tested before the WWIILevel branch and casts the stage to
				// WWIILevel to call GetLevelExit. The endless level is serialized first, and the
				// end screen follows whatever the exit name is.
				WWIIEndlessLevel pWWIIEndlesslevel = _currentStage as WWIIEndlessLevel;
				//Serialize
				pWWIIEndlesslevel.Serialize();
				
				AbstractStage  tmpAbstractStage = _currentStage;
				EndEndlessGameStage pTmpLevel = new EndEndlessGameStage(m_ResourceStringManager, (_currentStage as WWIILevel).GetLevelExit());

				_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
				_currentStage.InitScene();
				_currentStage.Init();
			}
			else if(_currentStage is CampaignMenuStage || _currentStage is TutoMenuStage)
			{	
				// The campaign and tutorial menus share one set of exits. Levels are launched
				// exactly as they are from the main menu, and "MainMenu" rebuilds a fresh main
				// menu.
				if(_currentStage.GetExitName() == "PlayCampaign")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIILevel pTmpLevel = new WWIILevel("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission1")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission1 pTmpLevel = new WWIITutoLevelMission1("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission2")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission2 pTmpLevel = new WWIITutoLevelMission2("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission3")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission3 pTmpLevel = new WWIITutoLevelMission3("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "PlayTutoMission4")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission4 pTmpLevel = new WWIITutoLevelMission4("WIILevel", m_ResourceStringManager, "WIILevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "MainMenu")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					
					
					MainMenuStage pMainMenu = new MainMenuStage("MainMenuStage", m_ResourceStringManager);

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pMainMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
			}
			else if(_currentStage is WWIILevel)
			{
				//Serialize
				WWIILevel pTmpWWIILevel = _currentStage as WWIILevel;
				// Serialize runs before the exit name is read, so the level is written however it
				// ended, including when no case below matches.
				pTmpWWIILevel.Serialize();
				
				if(_currentStage.GetExitName() == "EndGame")
				{
					AbstractStage  tmpAbstractStage = _currentStage;
					// The end-game screen is given the level's GetLevelExit result and is loaded
					// through WWIILevelLoadingExitScreen.
					EndGameStage pTmpLevel = new EndGameStage(m_ResourceStringManager, (_currentStage as WWIILevel).GetLevelExit());

					_currentStage = new WWIILevelLoadingExitScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "IntroWhiteBirds")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					MainMenuStage pMainMenu = new MainMenuStage("MainMenuStage", m_ResourceStringManager);

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pMainMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
			}
			else if(_currentStage is EndEndlessGameStage)
			{

				// The endless end screen always returns to the endless menu; its exit name is not
				// consulted.
				AbstractStage tmpAbstractStage = _currentStage;
				EndlessMenuStage pEndlessMenu = new EndlessMenuStage(m_ResourceStringManager);

				_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pEndlessMenu);
				_currentStage.InitScene();
				_currentStage.Init();
			}
			else if(_currentStage is EndGameStage)
			{	
				// Replay exits rebuild the same level type under the name "WWIILevel" and load it
				// through a plain LoadingScreen.
				if(_currentStage.GetExitName() == "ReplayTuto1")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission1 pTmpLevel = new WWIITutoLevelMission1("WWIILevel", m_ResourceStringManager, "WWIILevel");

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "ReplayTuto2")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission2 pTmpLevel = new WWIITutoLevelMission2("WWIILevel", m_ResourceStringManager, "WWIILevel");

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "ReplayTuto3")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission3 pTmpLevel = new WWIITutoLevelMission3("WWIILevel", m_ResourceStringManager, "WWIILevel");

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "ReplayTuto4")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIITutoLevelMission4 pTmpLevel = new WWIITutoLevelMission4("WWIILevel", m_ResourceStringManager, "WWIILevel");

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "ReplayLevel")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIILevel pTmpLevel = new WWIILevel("WWIILevel", m_ResourceStringManager, "WWIILevel");

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "TutoMenu")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					TutoMenuStage pTutoMenu = new TutoMenuStage("TutoMenuStage", m_ResourceStringManager);
	
					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pTutoMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "CampaignMenu")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					CampaignMenuStage pCampaignMenu = new CampaignMenuStage(m_ResourceStringManager,"CampaignMenu");
	
					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pCampaignMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "CampaignMenuFromEndGame")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					CampaignMenuStage pCampaignMenu = new CampaignMenuStage(m_ResourceStringManager,"CampaignMenuFromEndGame");
	
					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pCampaignMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "ProfileMenu")
				{
					// "ProfileMenu" leads back to a new main menu, loaded through
					// WWIILevelLoadingExitScreen.
					AbstractStage tmpAbstractStage = _currentStage;
					
					
					MainMenuStage pMainMenu = new MainMenuStage("MainMenuStage", m_ResourceStringManager);

					_currentStage = new WWIILevelLoadingExitScreen("Loading", tmpAbstractStage, pMainMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
			}

			else if(_currentStage is EndlessMenuStage)
			{	
				// From the endless menu, the only handled exits are starting an endless level or
				// returning to the main menu.
				if(_currentStage.GetExitName() == "PlayEndless")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					WWIIEndlessLevel pTmpLevel = new WWIIEndlessLevel("WWIIEndlessLevel", m_ResourceStringManager, "WWIIEndlessLevel");

					_currentStage = new WWIILevelLoadingScreen("Loading", tmpAbstractStage, pTmpLevel);
					_currentStage.InitScene();
					_currentStage.Init();
				}
				else if(_currentStage.GetExitName() == "MainMenu")
				{
					AbstractStage tmpAbstractStage = _currentStage;
					
					
					MainMenuStage pMainMenu = new MainMenuStage("MainMenuStage", m_ResourceStringManager);

					_currentStage = new LoadingScreen("Loading", tmpAbstractStage, pMainMenu);
					_currentStage.InitScene();
					_currentStage.Init();
				}
			}
		}
		
		/// <summary>
		/// The stage is updated first and IsFinished is checked afterwards. A stage that finishes
		/// during this Update is therefore replaced in the same frame, and its successor's first
		/// Update happens on the next frame.
		/// </summary>
		public override bool DoUpdate()
		{
			if(_currentStage != null)
			{
				_currentStage.Update();
				
				if(_currentStage.IsFinished)
				{
					LaunchNextStage();
				}
			}
			return true;
		}

		public override bool DoRender()
		{
			if(_currentStage != null)
			{
				// PostRendering below still runs when no stage is set.
				_currentStage.Render();
			}

			PostRendering();
			return true;
		}
		
		/// <summary>
		/// Overridable hook for drawing after the stage. The base version does nothing, and
		/// DoRender ignores its return value.
		/// </summary>
		public virtual bool PostRendering()
		{
			return true;
		}
		
		public override bool DoTerm()
		{
			return true;
		}
		
		public HillsOfGloryPSM.Input.InputManager Input
		{
			get { return _inputManager; }
		}
		
		public SoundEngine GetSoundEngine()
		{
			return m_pSoundEngine;
		}
		
		public SoundEngine SoundEngine
		{
			get { return m_pSoundEngine; }
			set { m_pSoundEngine = value; }
		}
		
		private void CreateDefaultSave()
		{
		}
		
		private void InitSession()
		{
			
		}
		
		/// <summary>
		/// Load returns false when no binary save file exists, which leads to CreateDefaultSave.
		/// Any exception thrown while loading is caught and dropped. The default session XML is
		/// loaded afterwards either way.
		/// </summary>
		private void InitSaveAndSession()
		{
			try
			{
				bool bSaveLoaded = UserSettingsHelper.Load();
				if(bSaveLoaded == false)
				{
					CreateDefaultSave();
				}
			}
			catch(Exception)
			{
			}
			
			//Init session
			UserSettingsHelper.LoadDefaultSession();
		}
	}
}
