using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Tutorial menu, tutorial missions 1-4: the missions follow each other through EndGameStage's
	// exit TutoMenu and TutoMenuStage's exits PlayTutoMission1-4, as HillsOfGlory joins them. The results of each
	// mission are a won LevelExitStage (a prepared save); the levels are checked as loaded, then disposed.
	public class TutorialJobsTests
	{
		private static Window Popup(Widget pContainer)
		{
			return TestGame.Get<Window>(pContainer, "m_pPopup");
		}

		// Taps Ok on the popup shown, which must be sName
		private static void Ok(Widget pContainer, string sName)
		{
			Assert.Equal(sName, Popup(pContainer)?.GetName());
			TestGame.Tap(Popup(pContainer).GetWidgetAtPath("Ok"));
		}

		private static Widget Page(AbstractStage pStage)
		{
			return TestGame.Get<Widget>(TestGame.Get<ContainerWithTransition>(pStage, "m_pContainer"), "m_pActiveWidget");
		}

		private static UIScene Hud(WWIILevel pLevel)
		{
			return TestGame.Get<InGameMenu>(pLevel, "m_pInGameMenu").GetUIScene();
		}

		private static T Level<T>() where T : WWIILevel
		{
			TestGame.Until(() => TestGame.Stage is T, 1800, typeof(T).Name);
			return (T)TestGame.Stage;
		}

		// The level's results as the game makes them after a won mission; taps them through (popups, pages) up to the next stage.
		private static AbstractStage WinAndTapThroughResults(WWIILevel pLevel)
		{
			// The level is disposed here because the results stage is swapped in directly below
			// rather than reached through the level's own exit.
			pLevel.Dispose();
			LevelExitStage pExit = new LevelExitStage();
			pExit.SetVictory(true);
			EndGameStage pResults = new EndGameStage(AppMain.application.ResourceStringManager, pExit);
			pResults.InitScene();
			pResults.Init();
			// This makes the results the game's current stage through HillsOfGlory's private
			// field. If the field name stops matching, GetField returns null and SetValue throws.
			typeof(HillsOfGlory).GetField("_currentStage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppMain.application, pResults);
			ContainerWithTransition pContainer = TestGame.Get<ContainerWithTransition>(pResults, "m_pContainer");
			// There are at most 8 taps, and the loop ends as soon as the game leaves the results
			// stage.
			for(int i = 0; i < 8 && TestGame.Stage == pResults; i++)
			{
				// A shown popup takes the tap before the page under it; each takes Ok, or Play
				// where there is no Ok.
				Widget pPage = Popup(pContainer) ?? Page(pResults);
				TestGame.Tap(((Container)pPage).GetWidgetAtPath("Ok") ?? ((Container)pPage).GetWidgetAtPath("Play"));
			}
			// Any loading screen is waited out, so callers get the stage that really follows.
			TestGame.Until(() => !(TestGame.Stage is LoadingScreen) && TestGame.Stage != pResults, 600, "the stage after the results");
			return TestGame.Stage;
		}

		[Fact]
		public void Tutorial_Missions1To4_FollowEachOtherThroughTheTutorialMenu_WithTheirPopups()
		{
			TestGame.Start();
			try
			{
				PlayTheTutorial();
			}
			finally
			{
				WWIILevel pLevel = TestGame.Stage as WWIILevel;
				// This disposes a level left current by a failed step, but only one that still
				// holds a map.
				if(pLevel != null && TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap") != null)
					pLevel.Dispose();
			}
		}

		private static void PlayTheTutorial()
		{
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1200, "main menu");
			TestGame.Tap(TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene").GetWidgetAtPath("Root.MainMenu.Play"));
			TestGame.Until(() => TestGame.Stage is CampaignMenuStage, 1200, "campaign menu");
			TestGame.Tap(TestGame.Get<CampaignSelectMenu>(TestGame.Stage, "m_pCampaignSelectMenu").GetWindow().GetWidgetAtPath("Campaigns.StartCampaign1"));
			TestGame.Tap(TestGame.Get<MissionMenu>(TestGame.Stage, "m_pMissionMenu").GetValidateButton());

			// mission 1: the intro popup once the intro is over
			WWIILevel pLevel = Level<WWIITutoLevelMission1>();
			TestGame.Until(() => Popup(Hud(pLevel).GetWidgetAtPath("Root")) != null, 600, "intro popup");
			Assert.Equal("PopUpIntro", Popup(Hud(pLevel).GetWidgetAtPath("Root"))?.GetName());

			// tutorial menu 2: the guided team (Play only after the training popups), with 80 gold
			TutoMenuStage pMenu = Assert.IsType<TutoMenuStage>(WinAndTapThroughResults(pLevel));
			Widget pContainer = TestGame.Get<Widget>(pMenu, "m_pContainer");
			TeamSelectMenu pTeam = TestGame.Get<TeamSelectMenu>(pMenu, "m_pTeamSelectMenu");
			TestGame.Tap(TestGame.Get<MissionMenu>(pMenu, "m_pMissionMenu").GetValidateButton());
			Ok(pContainer, "PopUpTeamMenu01");
			TestGame.Tap(pTeam.GetWindow().GetWidgetAtPath("HeroSlot1.Train"));
			Ok(pContainer, "PopUp");
			Ok(pContainer, "PopUp");
			Ok(pContainer, "PopUpTeamMenu02");
			TestGame.Tap(pTeam.GetValidateButton());
			pLevel = Level<WWIITutoLevelMission2>();

			// tutorial menu 3: the hero of slot 3 bought with gold, then its card
			TestGame.Save.SetIntSetting("WeakMoney", 300);
			pMenu = Assert.IsType<TutoMenuStage>(WinAndTapThroughResults(pLevel));
			pContainer = TestGame.Get<Widget>(pMenu, "m_pContainer");
			pTeam = TestGame.Get<TeamSelectMenu>(pMenu, "m_pTeamSelectMenu");
			TestGame.Tap(TestGame.Get<MissionMenu>(pMenu, "m_pMissionMenu").GetValidateButton());
			Ok(pContainer, "PopUpTeamMenu05");
			TestGame.Tap(pTeam.GetWindow().GetWidgetAtPath("HeroSlot3.Train"));
			Ok(pContainer, "PopUpTeamMenu06");
			TestGame.Tap(((Container)Page(pMenu)).GetWidgetAtPath("BuySection.BuyWeak"));
			Ok(pContainer, "PopUp");
			Ok(pContainer, "PopUp");
			// Buying the hero of slot 3 sets HeroUnlocked2.
			Assert.True(TestGame.Save.GetBoolByName("HeroUnlocked2"));
			Ok(pContainer, "PopUpTeamMenu07");
			TestGame.Tap(((Container)Page(pMenu)).GetWidgetAtPath("Ok"));
			TestGame.Tap(pTeam.GetValidateButton());

			// mission 3: its set-up hides Next wave, keeps the pinch off until its popup and cuts the waves at EndTuto
			pLevel = Level<WWIITutoLevelMission3>();
			PowerManager pPowers = TestGame.Get<PowerManager>(pLevel, "m_pPowerManager");
			Assert.False(Hud(pLevel).GetWidgetAtPath("Root.IGMenu.NextWave").IsVisible());
			Assert.True(TestGame.Get<Dictionary<PowerType, bool>>(pPowers, "m_oInibPowerList")[PowerType.E_POWER_LOGISTICIAN_FIRST]);
			// Five wave triggers remain once the set-up has cut the waves at EndTuto.
			Assert.Equal(5, TestGame.Get<List<WaveTriggerConfig>>(TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetWavesManager(), "m_oTriggerWaveMap").Count);
			TestGame.Until(() => Popup(Hud(pLevel).GetWidgetAtPath("Root")) != null, 1800, "first popup of mission 3");
			Assert.Equal("PopUpActivePinch", Popup(Hud(pLevel).GetWidgetAtPath("Root"))?.GetName());
			// Showing PopUpActivePinch lifts the inhibition checked above.
			Assert.False(TestGame.Get<Dictionary<PowerType, bool>>(pPowers, "m_oInibPowerList")[PowerType.E_POWER_LOGISTICIAN_FIRST]);

			// tutorial menu 4: the normal team select
			pMenu = Assert.IsType<TutoMenuStage>(WinAndTapThroughResults(pLevel));
			pTeam = TestGame.Get<TeamSelectMenu>(pMenu, "m_pTeamSelectMenu");
			TestGame.Tap(TestGame.Get<MissionMenu>(pMenu, "m_pMissionMenu").GetValidateButton());
			// There is one right-arrow tap per hero slot, 1 to 3.
			for(int i = 1; i <= 3; i++)
				TestGame.Tap(pTeam.GetWindow().GetWidgetAtPath("HeroSlot" + i + ".RightArrow"));
			TestGame.Tap(pTeam.GetValidateButton());

			// mission 4: Next wave launches the officer wave, whose popup the set-up registered
			pLevel = Level<WWIITutoLevelMission4>();
			TestGame.Frames(240);
			TestGame.Tap(Hud(pLevel).GetWidgetAtPath("Root.IGMenu.NextWave"));
			Assert.Equal("PopUpEventOfficer", Popup(Hud(pLevel).GetWidgetAtPath("Root"))?.GetName());

			// mission 4 won: the tutorial is finished and the campaign menu follows
			Assert.IsType<CampaignMenuStage>(WinAndTapThroughResults(pLevel));
			Assert.True(TestGame.Save.GetBoolByName("HasFinishTuto"));
			// The mission count stands at 4 once the last tutorial mission is won.
			Assert.Equal(4, TestGame.Save.GetIntByName("CurrentMission"));
		}
	}
}
