/*
 * Plays levels through the running game. Helpers read private fields with TestGame.Get, tap
 * widgets, feed touch scripts and wait with TestGame.Until, whose number bounds the wait. Settings
 * are changed on TestGame.Save after the main menu is up and before a level starts, so the level
 * plays from them. Level tests hold the level in try and dispose it in finally, then read the
 * stored results through TestGame.Saved.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Campaign mission, pause menu, mission results: WWIILevel, its InGameMenu, then EndGameStage,
	// joined by HillsOfGlory. Assumes Campagne1Mission1 (CurrentMission 0) sends soldiers first, Tap_Rifle kills a
	// soldier with one tap and DoubleSlide_Nuke everything on the field (PowersSettings/WavesSettings).
	public class LevelJobsTests
	{
		private static void StartToMainMenu()
		{
			TestGame.Start();
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1200, "main menu");
		}

		// Main menu Play → campaign 1 (tutorial done: restart-tutorial popup, Cancel) → mission 1 → Play → team (the
		// first hero of each slot) → Play; then waits for the level to play.
		private static WWIILevel PlayCampaignFromMainMenu()
		{
			TestGame.Tap(TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene").GetWidgetAtPath("Root.MainMenu.Play"));
			TestGame.Until(() => TestGame.Stage is CampaignMenuStage, 1200, "campaign menu");
			AbstractStage pMenu = TestGame.Stage;
			CampaignSelectMenu pCampaigns = TestGame.Get<CampaignSelectMenu>(pMenu, "m_pCampaignSelectMenu");
			TestGame.Tap(pCampaigns.GetWindow().GetWidgetAtPath("Campaigns.StartCampaign1"));
			TestGame.Tap(pCampaigns.GetPopUpMenu().GetCancelButton());
			TestGame.Tap(TestGame.Get<MissionSelectMenu>(pMenu, "m_pMissionSelectMenu").GetWindow().GetWidgetAtPath("MissionSlot1.MissionButton"));
			TestGame.Tap(TestGame.Get<MissionMenu>(pMenu, "m_pMissionMenu").GetValidateButton());
			TeamSelectMenu pTeam = TestGame.Get<TeamSelectMenu>(pMenu, "m_pTeamSelectMenu");
			for(int i = 1; i <= 3; i++)
				TestGame.Tap(pTeam.GetWindow().GetWidgetAtPath("HeroSlot" + i + ".RightArrow"));
			TestGame.Tap(pTeam.GetValidateButton());
			TestGame.Until(() => TestGame.Stage is WWIILevel, 1200, "level");
			return (WWIILevel)TestGame.Stage;
		}

		// A level the game did not dispose yet (test failed before its end) is disposed here
		private static void Dispose(WWIILevel pLevel)
		{
			// A null m_pWWIIMap is taken to mean the level is already disposed, so a level the
			// game has ended is not disposed a second time.
			if(pLevel != null && TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap") != null)
				pLevel.Dispose();
		}

		private static List<HittableObject> Soldiers(WWIILevel pLevel)
		{
			// TapSoldier keeps this list and keeps waiting on it, which only works if it is the
			// manager's list and not a copy.
			return TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetCharactersManager().GetOnScreenCharacters()[0];
		}

		private static Vector2 Centre(HittableObject pObject)
		{
			// Corners 0 and 2 are taken as opposite corners of the box, so their midpoint is its
			// centre.
			return (pObject.GetCollisionBox().GetCorner(0) + pObject.GetCollisionBox().GetCorner(2)) * 0.5f;
		}

		// Taps the first living soldier well inside the field with one finger (Tap_Rifle) and waits for the kill
		private static void TapSoldier(WWIILevel pLevel)
		{
			List<HittableObject> oSoldiers = Soldiers(pLevel);
			Predicate<HittableObject> pOnField = p => !p.IsDead() && Centre(p).Y > 60.0f;
			TestGame.Until(() => oSoldiers.Exists(pOnField), 1800, "a soldier on the field");
			HittableObject pSoldier = oSoldiers.Find(pOnField);
			string sPoint = TestGame.Point(Centre(pSoldier));
			// Down on frame 0 and Up on frame 2 at the same point make a short one-finger tap; the
			// wait of 60 then leaves room for the kill.
			TestGame.Touch("0 " + sPoint + " Down\n2 " + sPoint + " Up\n");
			TestGame.Until(() => pSoldier.IsDead(), 60, "the tapped soldier killed");
		}

		// One finger sliding down the field at fX from fFrom to fTo (game space) over iFrames frames
		private static string Slide(int iFinger, float fX, float fFrom, float fTo, int iFrames)
		{
			string sScript = "";
			for(int i = 0; i <= iFrames + 1; i++)
			{
				// Slide(0, 250, 700, 350, 8) gives Down at y 700, y 525 on frame 4, y 350 on frame
				// 8, and Up on frame 9 at 350, because Math.Min holds the last point. With iFrames
				// 0 the first point would be 0/0, NaN.
				float fY = fFrom + (fTo - fFrom) * Math.Min(i, iFrames) / iFrames;
				// Unlike TapSoldier's script, each line here ends with the finger index, which
				// lets two fingers move in one script.
				sScript += i + " " + TestGame.Point(new Vector2(fX, fY)) + (i == 0 ? " Down " : i > iFrames ? " Up " : " Move ") + iFinger + "\n";
			}
			return sScript;
		}

		private static UIScene Menu(WWIILevel pLevel)
		{
			return TestGame.Get<InGameMenu>(pLevel, "m_pInGameMenu").GetUIScene();
		}

		private static Window Popup(UIScene pUIScene)
		{
			// The popup is whichever window Root currently holds in m_pPopup; it is null when none
			// is shown, which the Resume check expects.
			return TestGame.Get<Window>(pUIScene.GetWidgetAtPath("Root"), "m_pPopup");
		}

		private static Window Popup(EndGameStage pResults)
		{
			// Results pages keep their popup on the transition container rather than on a UIScene
			// root.
			return TestGame.Get<Window>(TestGame.Get<ContainerWithTransition>(pResults, "m_pContainer"), "m_pPopup");
		}

		[Fact]
		public void CampaignMission_FromTheMainMenu_ScoresKillsWithTheMultiplier_ShowsTrophies_AndSavesTheStatsOnALoss()
		{
			StartToMainMenu();
			TestGame.Save.SetBoolSetting("HasFinishTuto", true);
			TestGame.Save.SetBoolSetting("HeroUnlocked2", true);
			// 999 kills put the kill-soldiers trophy one tap away, which is why its feedback shows
			// right after the first kill.
			TestGame.Save.SetIntSetting("SoldiersKilled", 999);
			WWIILevel pLevel = PlayCampaignFromMainMenu();
			try
			{
				Assert.Equal("Tap_Rifle", TestGame.Save.GetStringByName("PowerGunman1Name"));
				TestGame.Frames(90);
				TapSoldier(pLevel);
				TestGame.Frames(2);
				// A single kill at multiplier 1 is worth 1 point.
				Assert.Equal(1, TestGame.Get<int>(pLevel, "m_iScore"));
				TrophiesFeedBack pTrophies = TestGame.Get<TrophiesFeedBack>(pLevel, "m_oTrophiesFeedBack");
				Assert.True(TestGame.Get<Label>(pTrophies, "m_pLabel").IsVisible());
				Assert.Equal(eTrophies.eTrophyKillSoldiers, TestGame.Get<eTrophies>(pTrophies, "m_eWhichTrophy"));

				WavesManager pWaves = TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetWavesManager();
				int iWave = TestGame.Get<int>(pWaves, "m_iCurrentWave");
				TestGame.Tap(Menu(pLevel).GetWidgetAtPath("Root.IGMenu.NextWave"));
				// One Next wave tap both advances the wave index and raises the multiplier to 2.
				Assert.Equal(iWave + 1, TestGame.Get<int>(pWaves, "m_iCurrentWave"));
				Assert.Equal(2, TestGame.Get<Multiplicator>(pLevel, "m_oMultiplicator").GetMultiplicator());
				TestGame.Frames(60);
				TapSoldier(pLevel);
				TestGame.Frames(2);
				// The second kill at multiplier 2 adds 2, so 1 + 2 = 3, shown zero-padded to six
				// digits.
				Assert.Equal(3, TestGame.Get<int>(pLevel, "m_iScore"));
				Assert.Equal("000003", Menu(pLevel).GetWidgetAtPath<Label>("Root.IGMenu.Time").GetText());

				// The multiplier stops at 3, and the button with it
				OnOffButton pNextWave = Menu(pLevel).GetWidgetAtPath<OnOffButton>("Root.IGMenu.NextWave");
				TestGame.Tap(pNextWave);
				Assert.Equal(3, TestGame.Get<Multiplicator>(pLevel, "m_oMultiplicator").GetMultiplicator());
				Assert.True(pNextWave.IsButtonOff());
				TestGame.Tap(pNextWave);
				// The tap that raised the multiplier to 3 launched wave iWave + 2; the tap on the
				// button once it is off leaves the wave there.
				Assert.Equal(iWave + 2, TestGame.Get<int>(pWaves, "m_iCurrentWave"));

				BunkerController pBunker = TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetBunkerController();
				// Damage equal to the bunker's current hit points empties it, which ends the level
				// as a loss.
				pBunker.HitBunker(pBunker.GetCurrentHitPoint());
				TestGame.Until(() => TestGame.Stage is EndGameStage, 900, "results after the bunker fell");
				Assert.False(TestGame.Get<LevelExitStage>(TestGame.Stage, "m_pLevelExit").IsVictory());
			}
			finally
			{
				Dispose(pLevel);
			}
			UserSettings pSaved = TestGame.Saved();
			Assert.Equal(3, pSaved.GetIntByName("NumberOfDeath"));
			// After the loss TotalPoints holds the 3 points and SoldiersKilled is 999 + 2. The
			// money is what WWIIMoney gives for 3, and CurrentMission stays 0 since nothing was
			// won.
			Assert.Equal(3, pSaved.GetIntByName("TotalPoints"));
			Assert.Equal(1001, pSaved.GetIntByName("SoldiersKilled"));
			Assert.Equal(WWIIMoney.MoneyFromScore(3), pSaved.GetIntByName("WeakMoney"));
			Assert.True(pSaved.GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyKillSoldiers));
			Assert.Equal(0, pSaved.GetIntByName("CurrentMission"));
		}

		// The played-time trophy (240 minutes in all) is shown and saved under the key the trophy gallery reads; a
		// later level does not show it again
		[Fact]
		public void CampaignMission_SavesTheTimePlayedTrophy_AndDoesNotShowItAgainInTheNextLevel()
		{
			StartToMainMenu();
			// 240 played minutes meet the trophy on the first level. The second pass starts a new
			// level on the same save, must find the key already set and show no feedback.
			TestGame.Save.SetIntSetting("TotalPlayedTime", 240);
			string sKey = "TrophySuccess" + (int)eTrophies.eTrophyTimePlayed;
			WWIILevel pLevel = null;
			try
			{
				for(int i = 0; i < 2; i++)
				{
					pLevel = TestGame.StartLevel(false, 0, "Tap_Rifle", "SlideDown_MachineGun", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Napalm", "DoubleSlideDown_Helicopter");
					TestGame.Frames(30);
					Assert.Equal(i == 0, TestGame.Get<Label>(TestGame.Get<TrophiesFeedBack>(pLevel, "m_oTrophiesFeedBack"), "m_pLabel").IsVisible());
					Assert.True(TestGame.Save.GetBoolByName(sKey));
				}
			}
			finally
			{
				Dispose(pLevel);
			}
		}

		[Fact]
		public void PauseMenu_FreezesTheField_Resumes_AndQuitsToTheResultsAsALoss()
		{
			StartToMainMenu();
			WWIILevel pLevel = TestGame.StartLevel(false, 0, "Tap_Rifle", "SlideDown_MachineGun", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Napalm", "DoubleSlideDown_Helicopter");	// heroes 0, 1, 2
			try
			{
				UIScene pMenu = Menu(pLevel);
				List<HittableObject> oSoldiers = Soldiers(pLevel);
				TestGame.Until(() => oSoldiers.Count > 0, 1800, "a soldier on the field");
				HittableObject pSoldier = oSoldiers[0];

				// A spent "+N" score label, hidden, lies over the pause window's Resume: it takes no touch
				Label pScore = TestGame.Get<Label[]>(TestGame.Get<InGameMenu>(pLevel, "m_pInGameMenu"), "m_pLabelScore")[0];
				TestGame.Get<InGameMenu>(pLevel, "m_pInGameMenu").ShowScore(TestGame.Centre(pMenu.GetWidgetAtPath("Root.PauseWindow.Resume")) - new Vector2(160.0f, 40.0f), 1, 1);
				// The wait lets the label play out and hide; Resume is tapped only later, once the
				// pause window is open.
				TestGame.Until(() => !pScore.IsVisible(), 300, "the score label spent");

				TestGame.Tap(pMenu.GetWidgetAtPath("Root.IGMenu.Pause"));
				Assert.Same(pMenu.GetWidgetAtPath("Root.PauseWindow"), Popup(pMenu));
				Vector2 vAt = pSoldier.GetPosition();
				TestGame.Frames(60);
				// 60 frames with the pause window up leave the soldier exactly where it was.
				Assert.Equal(vAt, pSoldier.GetPosition());

				// If the hidden label took this touch, the popup would stay and the soldier would
				// not move in the next 60 frames.
				TestGame.Tap(pMenu.GetWidgetAtPath("Root.PauseWindow.Resume"));
				Assert.Null(Popup(pMenu));
				TestGame.Frames(60);
				Assert.NotEqual(vAt, pSoldier.GetPosition());

				TestGame.Tap(pMenu.GetWidgetAtPath("Root.IGMenu.Pause"));
				// The pause window's Button opens the main-menu popup. Cancel returns to the pause
				// window with the level still running; the second time, OK ends it.
				TestGame.Tap(pMenu.GetWidgetAtPath("Root.PauseWindow.Button"));
				Assert.Same(pMenu.GetWidgetAtPath("Root.MainMenuPopup"), Popup(pMenu));
				TestGame.Tap(pMenu.GetWidgetAtPath("Root.MainMenuPopup.Cancel"));
				Assert.Same(pMenu.GetWidgetAtPath("Root.PauseWindow"), Popup(pMenu));
				Assert.False(pLevel.IsFinished);
				TestGame.Tap(pMenu.GetWidgetAtPath("Root.PauseWindow.Button"));
				TestGame.Tap(pMenu.GetWidgetAtPath("Root.MainMenuPopup.OK"));
				TestGame.Until(() => TestGame.Stage is EndGameStage, 600, "results after quitting");
			}
			finally
			{
				Dispose(pLevel);
			}
			Assert.False(TestGame.Get<LevelExitStage>(TestGame.Stage, "m_pLevelExit").IsVictory());
			// Quitting counts as a loss: CurrentMission stays 0 and mission 0 is not marked
			// completed.
			Assert.Equal(0, TestGame.Saved().GetIntByName("CurrentMission"));
			Assert.False(TestGame.Saved().GetBoolByName("CompletedMission0"));

			EndGameStage pResults = (EndGameStage)TestGame.Stage;
			// Validating the stats opens the play-again popup, and Cancel sets the exit
			// ProfileMenu, which leads back to the main menu.
			TestGame.Tap(TestGame.Get<StatsMenu>(pResults, "m_pStatsMenu").GetValidateButton());
			Window pPlayAgain = Popup(pResults);
			Assert.Same(TestGame.Get<Window>(pResults, "m_pPlayAgainPopUp"), pPlayAgain);
			TestGame.Tap(pPlayAgain.GetWidgetAtPath("Cancel"));
			Assert.Equal("ProfileMenu", pResults.GetExitName());
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 600, "main menu after the results");
		}

		[Fact]
		public void MissionResults_AfterAWin_PayMoneyAndXP_LevelUp_ShowTrophiesHeroesAndTheCampaignEnd_ThenTheCampaignMenu()
		{
			StartToMainMenu();
			TestGame.Save.SetBoolSetting("HasFinishTuto", true);
			TestGame.Save.SetIntSetting("PlayerXP", 100);
			WWIILevel pLevel = TestGame.StartLevel(false, (int)eMissionDefinition.eC1M4, "Tap_Rifle", "SlideDown_MachineGun", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Electricity", "DoubleSlide_Nuke");	// heroes 0, 1, 8: hero 8 brings the nuke
			try
			{
				// Every wave launched at once (as Next wave does); the nuke, reloaded at once, fired by a double slide
				// whenever enemies are on the field
				WWIIMap pMap = TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap");
				AbstractPower pNuke = TestGame.Get<PowerManager>(pLevel, "m_pPowerManager").GetPowerByType(PowerType.E_POWER_LOGISTICIAN_SECOND);
				Assert.Equal("DoubleSlide_Nuke", pNuke.GetName());
				int iFrame = 0, iNextNuke = 0;
				// Each frame while the level runs, the next wave is forced. When characters are on
				// the field and at least 150 frames have passed since the last nuke (the first one
				// at once, as iNextNuke starts at 0), the nuke is set to end-of-loading and two
				// fingers slide from 700 to 350 over 8 frames, at x 250 and 390.
				TestGame.Until(delegate
				{
					if(TestGame.Stage == pLevel && !pLevel.IsFinished)
					{
						pMap.GetWavesManager().NextWave();
						if(++iFrame >= iNextNuke && pMap.GetCharactersManager().GetCharacterCount() > 0)
						{
							pNuke.SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_END_LOADING);
							TestGame.Touch(Slide(0, 250, 700, 350, 8) + Slide(1, 390, 700, 350, 8));
							iNextNuke = iFrame + 150;
						}
					}
					return TestGame.Stage is EndGameStage;
				}, 3000, "results after the last wave");
			}
			finally
			{
				Dispose(pLevel);
			}
			EndGameStage pResults = (EndGameStage)TestGame.Stage;
			Assert.True(TestGame.Get<LevelExitStage>(pResults, "m_pLevelExit").IsVictory());
			int iScore = TestGame.Get<LevelExitStage>(pResults, "m_pLevelExit").GetScore();
			UserSettings pSaved = TestGame.Saved();
			// The money is the score's money plus 100 more. C1M4 is mission 3, so CurrentMission
			// moves on to 4.
			Assert.Equal(WWIIMoney.MoneyFromScore(iScore) + 100, pSaved.GetIntByName("WeakMoney"));
			Assert.Equal(4, pSaved.GetIntByName("CurrentMission"));
			Assert.True(pSaved.GetBoolByName("CompletedMission3"));
			Assert.Equal(2, pSaved.GetIntByName("PlayerLvl"));
			// 100 XP to start plus 300 reach level 2, and 350 go with the level up, leaving 50.
			Assert.Equal(100 + 300 - 350, pSaved.GetIntByName("PlayerXP"));
			Assert.Equal(1, pSaved.GetIntByName("StrongMoney"));

			// Stats, then one page per new trophy (full team, campaign 1, graduate), the hero of the new grade, the campaign outro
			ContainerWithTransition pContainer = TestGame.Get<ContainerWithTransition>(pResults, "m_pContainer");
			Func<Widget> pPage = () => TestGame.Get<Widget>(pContainer, "m_pActiveWidget");
			TestGame.Tap(TestGame.Get<StatsMenu>(pResults, "m_pStatsMenu").GetValidateButton());
			foreach(eTrophies eTrophy in new[] { eTrophies.eTrophyFullTeam, eTrophies.eTrophyCampaign1, eTrophies.eTrophyGraduate })
			{
				Assert.True(pSaved.GetBoolByName("TrophySuccess" + (int)eTrophy));
				Assert.Same(TestGame.Get<BilanTrophyMenu>(pResults, "m_pBilanTrophyMenu").GetWindow(), pPage());
				TestGame.Tap(TestGame.Get<BilanTrophyMenu>(pResults, "m_pBilanTrophyMenu").GetValidateButton());
			}
			Assert.Same(TestGame.Get<BilanHeroMenu>(pResults, "m_pBilanHeroMenu").GetWindow(), pPage());
			// The hero page's title must be the localised name of hero table entry 2.
			Assert.Equal(AppMain.application.ResourceStringManager.GetString(WWIIEnum.oHeroTable[2].name_id), ((Window)pPage()).GetWidgetAtPath<Label>("HeroTitle").GetText());
			TestGame.Tap(TestGame.Get<BilanHeroMenu>(pResults, "m_pBilanHeroMenu").GetValidateButton());
			Assert.Same(TestGame.Get<BilanMissionMenu>(pResults, "m_pBilanMissionMenu").GetWindow(), pPage());
			TestGame.Tap(TestGame.Get<BilanMissionMenu>(pResults, "m_pBilanMissionMenu").GetValidateButton());
			// After the mission page comes m_pCampaign2End; its Ok sets the exit CampaignMenu.
			Assert.Same(TestGame.Get<Window>(pResults, "m_pCampaign2End"), pPage());
			TestGame.Tap(((Window)pPage()).GetWidgetAtPath("Ok"));
			Assert.Equal("CampaignMenu", pResults.GetExitName());
			TestGame.Until(() => TestGame.Stage is CampaignMenuStage, 600, "campaign menu after the results");
		}

		private static EndGameStage Results(int iMission, bool bVictory)
		{
			// CurrentMission is written before the stage is built. The stage gets a fresh
			// LevelExitStage that carries only the outcome, then InitScene and Init are called in
			// that order.
			TestGame.Save.SetIntSetting("CurrentMission", iMission);
			LevelExitStage pExit = new LevelExitStage();
			pExit.SetVictory(bVictory);
			EndGameStage pResults = new EndGameStage(AppMain.application.ResourceStringManager, pExit);
			pResults.InitScene();
			pResults.Init();
			return pResults;
		}

		// The campaign flow after the results (last page, or play-again Ok): tutorial menu while the tutorial is not
		// finished, else the mission intro, the campaign select when a campaign was completed; past the last mission,
		// the last mission is kept.
		[Fact]
		public void MissionResults_LeadToTheCampaignMenuMatchingTheTutorialAndTheMissionReached()
		{
			StartToMainMenu();
			// tutorial done, mission played, victory → exit, CurrentMission after it
			object[][] aCases =
			{
				new object[] { false, eMissionDefinition.eC1M1, false, "TutoMenu", eMissionDefinition.eC1M1 },
				new object[] { true, eMissionDefinition.eC2M2, false, "CampaignMenuFromEndGame", eMissionDefinition.eC2M2 },
				new object[] { true, eMissionDefinition.eC2M6, true, "CampaignMenu", eMissionDefinition.eC3M1 },
				new object[] { true, eMissionDefinition.eC3M6, true, "CampaignMenu", eMissionDefinition.eC3M6 },
			};
			// The cases share one save, with HasFinishTuto and CurrentMission rewritten each time.
			// A win on C2M6 moves CurrentMission to C3M1; a win on C3M6, the last mission, leaves
			// it there.
			foreach(object[] aCase in aCases)
			{
				TestGame.Save.SetBoolSetting("HasFinishTuto", (bool)aCase[0]);
				EndGameStage pResults = Results((int)(eMissionDefinition)aCase[1], (bool)aCase[2]);
				pResults.GoToCampaignStage(null);
				Assert.Equal((string)aCase[3], pResults.GetExitName());
				Assert.Equal((int)(eMissionDefinition)aCase[4], TestGame.Save.GetIntByName("CurrentMission"));
				// Each results stage is disposed before the next case builds its own.
				pResults.Dispose();
			}
		}
	}
}
