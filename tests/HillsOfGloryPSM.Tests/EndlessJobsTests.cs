using System;
using System.IO;
using HillsOfGloryPSM;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Endless jobs from the program's start: the run on a random map ending on a loss, its results and high scores,
	// and the main menu's "continue saved game" popup.
	// The save of a player past the tutorial is written before the splashes end, as MainMenuStage loads Save.data in its Init.
	public class EndlessJobsTests
	{
		// Starts the game on a returning player's save (heroes 0-2 unlocked and last selected) completed by pProfile,
		// up to the main menu; returns its UIScene.
		private static UIScene StartOnMainMenu(Action<UserSettings> pProfile)
		{
			// The profile is filled and saved right after the start, while the splashes still run,
			// so the main menu's Init reads it.
			UserSettings pSave = TestGame.Start().UserSettingsMan.CreateUserSettings("Save");
			pSave.SetBoolSetting("InitFirstStart", true);
			pSave.SetIntSetting("PlayerLvl", 1);
			for(int i = 0; i < 3; i++)
			{
				pSave.SetBoolSetting("HeroUnlocked" + i, true);
				pSave.SetIntSetting("HeroLvl" + i, WWIIEnum.oHeroTable[i].starting_lvl);
				// The slot keys run from 1 to 3 while i runs from 0 to 2, and every slot gets 0.
				pSave.SetIntSetting("LastSelectedHero" + (i + 1), 0);
			}
			// pProfile runs after the defaults, so anything it sets replaces them.
			pProfile(pSave);
			// A failed write stops the test here instead of letting it time out waiting on a menu
			// that has no profile.
			Assert.True(UserSettingsHelper.Save());
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1500, "main menu");
			return TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene");
		}

		// Main menu Endless, then the endless menu's Play and the team's Play (heroes 0, 1, 2): the level once loaded.
		private static WWIIEndlessLevel PlayEndless(UIScene pMainMenu)
		{
			TestGame.Tap(pMainMenu.GetWidgetAtPath("Root.MainMenu.Endless"));
			TestGame.Until(() => TestGame.Stage is EndlessMenuStage, 900, "endless menu");
			TestGame.Tap(TestGame.Get<EndlessPresentationMenu>(TestGame.Stage, "m_pEndlessPresentationMenu").GetValidateButton());
			TestGame.Tap(TestGame.Get<TeamSelectMenu>(TestGame.Stage, "m_pTeamSelectMenu").GetValidateButton());
			TestGame.Until(() => TestGame.Stage is WWIIEndlessLevel, 1800, "endless level");
			return (WWIIEndlessLevel)TestGame.Stage;
		}

		// The bunker falls (as the units' shots do it, all at once), the level fades out and the results come.
		private static EndEndlessGameStage Lose(WWIIEndlessLevel pLevel)
		{
			// The bunker takes its full maximum, so it falls even if it has already been damaged.
			BunkerController pBunker = TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetBunkerController();
			pBunker.HitBunker(pBunker.GetMaxHitPoint());
			TestGame.Until(() => TestGame.Stage is EndEndlessGameStage, 900, "endless results");
			return (EndEndlessGameStage)TestGame.Stage;
		}

		// Endless -> endless menu -> team -> a map of the random list; the HUD timer counts mm:ss; the loss saves the run's
		// time, pays it as XP, keeps the PlayEndless trophy; score 0 is no record.
		[Fact]
		public void EndlessRun_OnARandomMap_ShowsItsTimerAndEndsOnALoss()
		{
			WWIIEndlessLevel pLevel = PlayEndless(StartOnMainMenu(p => p.SetBoolSetting("HasFinishTuto", true)));
			// The map saved for the run must be one of the level's random list.
			Assert.Contains(TestGame.Save.GetStringByName("MapName"), TestGame.Get<string[]>(pLevel, "oRandomMap"));
			Label pTimer = TestGame.Get<Label>(TestGame.Get<InGameMenu>(pLevel, "m_pInGameMenu"), "m_pScoreLabel");
			// Waiting on the label text gives at least 3 seconds of run, which is the lower bound
			// checked after the loss.
			TestGame.Until(() => pTimer.GetText() == "00:03", 400, "timer at 00:03");

			Lose(pLevel);
			// For example, 0 minutes and 4 seconds gives 4.
			int iSeconds = TestGame.Save.GetIntByName("TimerMinute") * 60 + TestGame.Save.GetIntByName("TimerSecond");
			// The upper bound of 10 leaves time for the fade between the fall and the results.
			Assert.InRange(iSeconds, 3, 10);
			// A loss clears SavedData, so the continue popup will not be offered afterwards.
			Assert.False(TestGame.Save.GetBoolByName("SavedData"));
			Assert.True(TestGame.Save.GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyPlayEndless));
			// One XP per second played, starting from a profile with no XP; 4 seconds gives 4 XP.
			Assert.Equal(iSeconds, TestGame.Save.GetIntByName("PlayerXP"));
			Assert.Equal(0, HighScores.GetLastScore());
			Assert.Equal(42, HighScores.GetPlayerBestRankPosition());
		}

		// Score 1500 beats the best (0): placed 3rd among the default table, saved, shown on the results' Scores page.
		[Fact]
		public void EndlessResults_PlaceTheNewRecordInTheHighScoreTable_AndSaveIt()
		{
			WWIIEndlessLevel pLevel = PlayEndless(StartOnMainMenu(p => p.SetBoolSetting("HasFinishTuto", true)));
			// The frames let the level take the score in before the bunker falls.
			pLevel.AddToScore(1500);
			TestGame.Frames(10);
			EndEndlessGameStage pResults = Lose(pLevel);

			ContainerWithTransition pContainer = TestGame.Get<ContainerWithTransition>(pResults, "m_pContainer");
			Widget pScores = TestGame.Get<ScoreMenu>(pResults, "m_pScoreMenu").GetWindow();
			// The results always open on the Stats page.
			Assert.Same(TestGame.Get<StatsMenu>(pResults, "m_pStatsMenu").GetWindow(), TestGame.Get<Widget>(pContainer, "m_pActiveWidget"));
			// At most 5 taps, so a Scores page that never shows ends the loop instead of hanging
			// it.
			for(int i = 0; i < 5 && TestGame.Get<Widget>(pContainer, "m_pActiveWidget") != pScores; i++)
			{
				Window pPage = (Window)TestGame.Get<Widget>(pContainer, "m_pActiveWidget");
				// Each page moves on through either Ok or Play, whichever it has.
				TestGame.Tap(pPage.GetWidgetAtPath<Button>("Ok") ?? pPage.GetWidgetAtPath<Button>("Play"));
			}
			Window pTable = (Window)pScores;
			Assert.Equal("1500", pTable.GetWidgetAtPath<Label>("CurrentScore").GetText());
			// The shown rank counts from 1, while HighScorePosition counts from 0 (rank 3 is 2).
			Assert.Equal("3 - " + AppMain.application.ResourceStringManager.GetString("playerName"), pTable.GetWidgetAtPath<Label>("Ranking.Rank3.Name").GetText());
			// The old third entry, 1300, is pushed down to fourth.
			Assert.Equal("1300", pTable.GetWidgetAtPath<Label>("Ranking.Rank4.Score").GetText());

			// The file is read back into a separate "Disk" profile, so the asserts check what was
			// written rather than the in-memory Save.
			using(FileStream oFile = File.OpenRead("/Documents/Save.data"))
				AppMain.application.UserSettingsMan.DeserializeUserSettings("Disk", oFile);
			UserSettings pDisk = AppMain.application.UserSettingsMan.GetUserSettings("Disk");
			Assert.Equal(1500, pDisk.GetIntByName("BestScore"));
			// The per-rank keys count from 1: BestScore3 is the third place.
			Assert.Equal(1500, pDisk.GetIntByName("BestScore3"));
			Assert.Equal(200, pDisk.GetIntByName("BestScore10"));
			Assert.Equal(2, pDisk.GetIntByName("HighScorePosition"));
			Assert.Equal(WWIIMoney.MoneyFromScore(1500), pDisk.GetIntByName("WeakMoney"));
			Assert.True(pDisk.GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyScoreEndless));

			TestGame.Tap(pTable.GetWidgetAtPath<Button>("Ok"));
			TestGame.Until(() => TestGame.Stage is EndlessMenuStage, 900, "endless menu");
		}

		// With a saved endless game, Endless asks to continue; Ok starts the endless level on the saved map.
		// Campaign3Unlocked alone unlocks Endless. The save holds what the saved game's level wrote (powers and their levels).
		[Fact]
		public void ContinueSavedGamePopup_Ok_StartsTheEndlessLevelOnTheSavedMap()
		{
			UIScene pMenu = StartOnMainMenu(p =>
			{
				p.SetBoolSetting("Campaign3Unlocked", true);
				p.SetBoolSetting("SavedData", true);
				p.SetStringSetting("MapName", "Campagne3Mission2");
				for(int i = 0; i < 6; i++)
				{
					// Six power slots, two per hero: an even i takes power1 of hero i / 2 and an
					// odd i its power2. For example, i = 3 gives hero 1's power2.
					p.SetStringSetting(WWIIEnum.oPowerTypeKey[i] + "Name", i % 2 == 0 ? WWIIEnum.oHeroTable[i / 2].power1 : WWIIEnum.oHeroTable[i / 2].power2);
					p.SetIntSetting(WWIIEnum.oPowerTypeKey[i] + "Level", 1);
					// The CurrentLevel key is built from the power name written just above, not
					// from the slot key.
					p.SetIntSetting(p.GetStringByName(WWIIEnum.oPowerTypeKey[i] + "Name") + "CurrentLevel", 1);
				}
			});
			TestGame.Tap(pMenu.GetWidgetAtPath("Root.MainMenu.Endless"));
			// Endless does not open yet; the popup becomes Root's current popup.
			Assert.Same(pMenu.GetWidgetAtPath("Root.PopUpContinueSaved"), TestGame.Get<Window>(pMenu.GetWidgetAtPath("Root"), "m_pPopup"));
			TestGame.Tap(pMenu.GetWidgetAtPath("Root.PopUpContinueSaved.Ok"));
			TestGame.Until(() => TestGame.Stage is WWIIEndlessLevel, 1800, "endless level");
			WWIIEndlessLevel pLevel = (WWIIEndlessLevel)TestGame.Stage;
			try
			{
				Assert.Equal("Campagne3Mission2", TestGame.Save.GetStringByName("MapName"));
				// The level keeps running on the loaded save for 30 frames without finishing.
				TestGame.Frames(30);
				Assert.False(pLevel.IsFinished);
			}
			finally
			{
				// Nothing in this test ends the level, so it is disposed here even when an assert
				// fails.
				pLevel.Dispose();
			}
		}
	}
}
