using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Boot, profile, main menu, options, credits, more games, as HillsOfGlory runs them.
	public class MainMenuJobsTests
	{
		/// <summary>
		/// Starts the game and waits up to 1500 frames for the main menu. With bFreshDocuments
		/// false, the Save.data written by an earlier start is kept and loaded.
		/// </summary>
		private static UIScene StartToMainMenu(bool bFreshDocuments)
		{
			TestGame.Start(bFreshDocuments);
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1500, "main menu");
			return TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene");
		}

		/// <summary>
		/// Reads a private field of the Root widget by name, such as m_pActiveWidget or m_pPopup. A
		/// renamed field fails here at run time, not at compile time.
		/// </summary>
		private static Widget Page(UIScene pUIScene, string sField)
		{
			return TestGame.Get<Widget>(pUIScene.GetWidgetAtPath("Root"), sField);
		}

		private static string Text(Button pButton)
		{
			return TestGame.Get<Label>(pButton, "m_pLabel").GetText();
		}

		/// <summary>
		/// Expected texts come from the string manager, so the tests hold whatever the resource
		/// strings say.
		/// </summary>
		private static string Str(string sKey)
		{
			return AppMain.application.ResourceStringManager.GetString(sKey);
		}

		// Presses the widget, then runs frames until a stage of type T runs; returns the stage types met from now on.
		private static string TapUntil<T>(Widget pWidget)
		{
			string sPoint = TestGame.Point(TestGame.Centre(pWidget));
			// Down at frame 0 and Up at frame 2. Unlike TestGame.Tap, no frames run here, so the
			// loop below sees every stage from the press on.
			TestGame.Touch("0 " + sPoint + " Down\n2 " + sPoint + " Up\n");
			// Starts with the current stage so the list shows where the tap came from. A name is
			// added only when it differs from the last one, so a stage lasting many frames appears
			// once.
			string sSeen = TestGame.Stage.GetType().Name + ";";
			// Capped at 600 frames; the failure message lists the stages met.
			for(int i = 0; i < 600 && !(TestGame.Stage is T); i++)
			{
				AppMain.application.Frame();
				if(!sSeen.EndsWith(TestGame.Stage.GetType().Name + ";"))
					sSeen += TestGame.Stage.GetType().Name + ";";
			}
			Assert.True(TestGame.Stage is T, "not reached: " + typeof(T).Name + " (" + sSeen + ")");
			return sSeen;
		}

		// Started as Main does, the first splash runs; the splashes hand on to the main menu, and a
		// loading screen hands back to it from the campaign menu with the first-start profile intact.
		[Fact]
		public void Start_RunsTheFirstSplash_SplashesAndLoadingScreenHandOnToTheMainMenu()
		{
			TestGame.Start();
			SplashScreen pSplash = Assert.IsType<SplashScreen>(TestGame.Stage);
			// Three frames keep the first splash current while it loads.
			TestGame.Frames(3);
			Assert.Same(pSplash, TestGame.Stage);
			Assert.True(TestGame.Get<bool>(pSplash, "m_bIsLoaded"));
			// The whole splash chain already exists: the first splash's next is a splash, whose
			// next is the last splash, which leads to the main menu.
			SplashScreen pLast = (SplashScreen)((SplashScreen)pSplash.NextStage).NextStage;
			Assert.IsType<MainMenuStage>(pLast.NextStage);

			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1500, "main menu");
			UIScene pUIScene = TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene");
			Assert.Equal("MainMenuStage;LoadingScreen;CampaignMenuStage;", TapUntil<CampaignMenuStage>(pUIScene.GetWidgetAtPath("Root.MainMenu.Play")));
			CampaignSelectMenu pCampaigns = TestGame.Get<CampaignSelectMenu>(TestGame.Stage, "m_pCampaignSelectMenu");
			Assert.Equal("CampaignMenuStage;LoadingScreen;MainMenuStage;", TapUntil<MainMenuStage>(pCampaigns.GetMainMenuButton()));
			TestGame.Frames(3);
			Assert.Equal(1, TestGame.Save.GetIntByName("PlayerLvl"));
			Assert.True(TestGame.Save.GetBoolByName("HeroUnlocked0"));
		}

		// The first start writes the first-start values and saves them; a later start loads the profile
		// without writing them again (the Profil first-visit popup and the Endless lock follow it); a damaged
		// Save.data starts a fresh profile, saved over it.
		[Fact]
		public void Profile_FirstStartSavesIt_LaterStartLoadsIt_DamagedFileStartsFresh()
		{
			UIScene pUIScene = StartToMainMenu(true);
			Assert.True(TestGame.Save.GetBoolByName("InitFirstStart"));
			Assert.Equal(1, TestGame.Save.GetIntByName("PlayerLvl"));
			Assert.True(TestGame.Save.GetBoolByName("HeroUnlocked1"));
			Assert.False(TestGame.Save.GetBoolByName("HeroUnlocked2"));
			Assert.Equal(-1, TestGame.Save.GetIntByName("LastSelectedHero1"));
			Assert.True(File.Exists("/Documents/Save.data"));
			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.MainMenu.Profil"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.Profil"), Page(pUIScene, "m_pActiveWidget"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.PopUpProfil01"), Page(pUIScene, "m_pPopup"));
			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.PopUpProfil01.Ok"));
			Assert.Null(Page(pUIScene, "m_pPopup"));
			Assert.True(TestGame.Save.GetBoolByName("ProfilFirstVisit"));
			// what later save points write: a hero bought, money earned, the tutorial finished
			TestGame.Save.SetBoolSetting("HeroUnlocked2", true);
			TestGame.Save.SetIntSetting("WeakMoney", 250);
			TestGame.Save.SetBoolSetting("HasFinishTuto", true);
			// Must succeed so that the restart below reads these values from disk.
			Assert.True(UserSettingsHelper.Save());

			// Documents are kept, so this start loads the file saved just above.
			pUIScene = StartToMainMenu(false);
			Assert.True(TestGame.Save.GetBoolByName("HeroUnlocked2"));
			Assert.Equal(250, TestGame.Save.GetIntByName("WeakMoney"));
			Assert.True(TestGame.Save.GetBoolByName("ProfilFirstVisit"));
			// HasFinishTuto is set, so Endless now goes through a loading screen instead of
			// showing its locked popup.
			Assert.Equal("MainMenuStage;LoadingScreen;EndlessMenuStage;", TapUntil<EndlessMenuStage>(pUIScene.GetWidgetAtPath("Root.MainMenu.Endless")));

			// Bytes in no save format: the next start must fall back to first-start values.
			File.WriteAllText("/Documents/Save.data", "not a save file");
			StartToMainMenu(false);
			Assert.Equal(1, TestGame.Save.GetIntByName("PlayerLvl"));
			Assert.False(TestGame.Save.GetBoolByName("HeroUnlocked2"));
			Assert.Equal(0, TestGame.Save.GetIntByName("WeakMoney"));
			Assert.False(TestGame.Save.GetBoolByName("ProfilFirstVisit"));
			// Reloading "Save" from the file proves that the fresh profile was written over the
			// damaged one.
			AppMain.application.UserSettingsMan.CreateUserSettings("Save");
			Assert.True(UserSettingsHelper.Load());
			Assert.True(TestGame.Save.GetBoolByName("InitFirstStart"));
		}

		// While the tutorial is not finished Endless only shows its locked popup; More games opens its page,
		// whose Facebook button asks the host to open the studio's page.
		[Fact]
		public void MainMenu_LockedEndlessShowsItsPopup_MoreGamesFacebookOpensTheStudioPage()
		{
			UIScene pUIScene = StartToMainMenu(true);
			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.MainMenu.Endless"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.PopUpEndlessLocked"), Page(pUIScene, "m_pPopup"));
			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.PopUpEndlessLocked.Ok"));
			Assert.Null(Page(pUIScene, "m_pPopup"));
			Assert.IsType<MainMenuStage>(TestGame.Stage);

			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.MainMenu.MoreGames"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.MoreGames"), Page(pUIScene, "m_pActiveWidget"));
			// The host writes the shell request to standard output. The console is restored in
			// finally so a failing tap cannot leave it redirected for later tests.
			TextWriter pConsole = Console.Out;
			StringWriter oOut = new StringWriter();
			Console.SetOut(oOut);
			try
			{
				TestGame.Tap(pUIScene.GetWidgetAtPath("Root.MoreGames.Facebook"));
			}
			finally
			{
				Console.SetOut(pConsole);
			}
			Assert.Contains("Shell: open https://studio.example/pages/social", oOut.ToString());
		}

		// The main menu's Options button opens Root.Options: music and sound toggle their labels and
		// Save's MusicDisabled/SoundDisabled; Credits shows the credits, which scroll up a pixel a frame and start
		// again from below after 3000.
		[Fact]
		public void Options_MusicAndSoundToggleLabelsAndSave_CreditsScrollTheirLines()
		{
			UIScene pUIScene = StartToMainMenu(true);
			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.MainMenu.Options"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.Options"), Page(pUIScene, "m_pActiveWidget"));
			Button pMusic = pUIScene.GetWidgetAtPath<Button>("Root.Options.Music");
			Button pSound = pUIScene.GetWidgetAtPath<Button>("Root.Options.Sound");
			Assert.Equal(Str("musicon"), Text(pMusic));
			Assert.Equal(Str("soundson"), Text(pSound));

			TestGame.Tap(pMusic);
			TestGame.Tap(pSound);
			Assert.Equal(Str("musicoff"), Text(pMusic));
			Assert.Equal(Str("soundsoff"), Text(pSound));
			Assert.True(TestGame.Save.GetBoolByName("MusicDisabled"));
			Assert.True(TestGame.Save.GetBoolByName("SoundDisabled"));
			TestGame.Tap(pMusic);
			TestGame.Tap(pSound);
			Assert.Equal(Str("musicon"), Text(pMusic));
			Assert.Equal(Str("soundson"), Text(pSound));
			Assert.False(TestGame.Save.GetBoolByName("MusicDisabled"));
			Assert.False(TestGame.Save.GetBoolByName("SoundDisabled"));

			TestGame.Tap(pUIScene.GetWidgetAtPath("Root.Options.Credits"));
			Assert.Same(pUIScene.GetWidgetAtPath("Root.Credits"), Page(pUIScene, "m_pActiveWidget"));
			Credits pCredits = TestGame.Get<Credits>(TestGame.Stage, "m_pCredits");
			List<CreditLine> oLines = TestGame.Get<List<CreditLine>>(pCredits, "oCreditsLinesOriginals");
			Assert.Equal(Str("hog"), oLines[0].sLineText);
			Assert.Contains(oLines, l => l.sLineText == Str("creditName22"));
			// One geometry per credit line.
			Assert.Equal(oLines.Count, TestGame.Get<System.Collections.IList>(pCredits, "m_pLinesGeometries").Count);
			float fY = pCredits.GetLocation().Y;
			TestGame.Frames(30);
			// One pixel a frame: 30 frames add 30 to Y.
			Assert.Equal(fY + 30.0f, pCredits.GetLocation().Y);
			pCredits.SetLocation(new Sce.PlayStation.Core.Vector2(0.0f, 2848.0f));
			TestGame.Frames(2);
			// 2848 plus 2 frames is 2850, and the expected -150 is 2850 - 3000.
			Assert.Equal(-150.0f, pCredits.GetLocation().Y);
		}
	}
}
