using System;
using System.Reflection;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Campaign select and purchase, mission select and briefing, team select, hero shop and training:
	// CampaignMenuStage and its menus, reached from the main menu's Play and left by its exits, as HillsOfGlory joins them.
	public class CampaignMenuJobsTests
	{
		// The powers of the three starting heroes, slot by slot (WWIIEnum.oPowerTypeKey order)
		private static readonly string[] S_DEFAULT_POWERS = { "Tap_Rifle", "SlideDown_MachineGun", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Napalm", "DoubleSlideDown_Helicopter" };

		/// <summary>
		/// Expected titles and labels are looked up rather than written out, so the assertions
		/// follow the loaded resource language.
		/// </summary>
		private static string Text(string sKey)
		{
			return AppMain.application.ResourceStringManager.GetString(sKey);
		}

		// From the start: main menu (the profile set by pSetup), Play, the campaign menu
		private static CampaignMenuStage OpenCampaignMenu(Action<UserSettings> pSetup)
		{
			TestGame.Start();
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1200, "main menu");
			// The save is written after the main menu is up and before Play, so the campaign menu
			// reads the profile pSetup gives.
			pSetup(TestGame.Save);
			TestGame.Tap(TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene").GetWidgetAtPath("Root.MainMenu.Play"));
			TestGame.Until(() => TestGame.Stage is CampaignMenuStage, 1200, "campaign menu");
			return (CampaignMenuStage)TestGame.Stage;
		}

		private static Widget Page(CampaignMenuStage pStage)
		{
			// TestGame.Get reads private fields by name, so renaming m_pContainer, m_pActiveWidget
			// or any field named in these tests fails only when the tests run.
			return TestGame.Get<Widget>(TestGame.Get<ContainerWithTransition>(pStage, "m_pContainer"), "m_pActiveWidget");
		}

		// Title of the popup shown over the page, null without one
		private static string PopUpTitle(CampaignMenuStage pStage)
		{
			// m_pPopup is null while no popup is open. Callers use that to check that the last Ok
			// closed the chain.
			Window pPopUp = TestGame.Get<Window>(TestGame.Get<ContainerWithTransition>(pStage, "m_pContainer"), "m_pPopup");
			return pPopUp == null ? null : pPopUp.GetWidgetAtPath<Label>("Title").GetText();
		}

		private static void TapCampaign(CampaignMenuStage pStage, int iCampaign)
		{
			// Campaign widgets are named from the 1-based campaign number, e.g. StartCampaign2.
			TestGame.Tap(TestGame.Get<CampaignSelectMenu>(pStage, "m_pCampaignSelectMenu").GetWindow().GetWidgetAtPath("Campaigns.StartCampaign" + iCampaign));
		}

		// The level that the exit started, once loaded, is disposed
		private static void DisposeLevel<T>() where T : WWIILevel
		{
			TestGame.Until(() => TestGame.Stage is T, 1800, typeof(T).Name);
			// The level started by the exit is disposed so it is not left running after the test.
			TestGame.Stage.Dispose();
		}

		// Campaign menu with the tutorial done → campaign 1 (restart-tutorial popup: Cancel) → mission 1 → Play → team
		// The buy page refuses: rank 1 < 2; rank 2 with too few gold and no bulky cash to convert; 1 bulky cash < 2. Nothing is spent.
		private static void AssertPurchaseRefused(CampaignMenuStage pStage, Window pPresentation, PopUpMenu pPopUp, int iGold)
		{
			// 1000 gold at rank 1 is still refused, which shows the rank is checked before the
			// money.
			TestGame.Save.SetIntSetting("WeakMoney", 1000);
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyWeak"));
			Assert.Equal(Text("RankRequiredTItle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			TestGame.Save.SetIntSetting("PlayerLvl", 2);
			// Callers pass one gold below the price, e.g. 39 for campaign 2's 40 or 100 for hero
			// 3's 200.
			TestGame.Save.SetIntSetting("WeakMoney", iGold);
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyWeak"));
			Assert.Equal(Text("NotEnoughtGoldCoinsTitle"), PopUpTitle(pStage));
			// Ok on the missing-gold popup opens the bulky cash offer. With none to convert it is
			// refused in turn.
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.Equal(Text("NotEnoughtBulkyCashTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			// One bulky cash against a price of 2.
			TestGame.Save.SetIntSetting("StrongMoney", 1);
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyStrong"));
			Assert.Equal(Text("NotEnoughtBulkyCashTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			// The last Ok leaves no popup open.
			Assert.Null(PopUpTitle(pStage));
			// Both balances are unchanged, so a refusal spends nothing.
			Assert.Equal(iGold, TestGame.Save.GetIntByName("WeakMoney"));
			Assert.Equal(1, TestGame.Save.GetIntByName("StrongMoney"));
		}

		private static CampaignMenuStage OpenTeamSelect(Action<UserSettings> pSetup)
		{
			// With the tutorial done, campaign 1 asks whether to restart it. Cancel leads to the
			// mission list instead of the tutorial.
			CampaignMenuStage pStage = OpenCampaignMenu(delegate(UserSettings pSave) { pSave.SetBoolSetting("HasFinishTuto", true); pSetup(pSave); });
			TapCampaign(pStage, 1);
			TestGame.Tap(TestGame.Get<CampaignSelectMenu>(pStage, "m_pCampaignSelectMenu").GetPopUpMenu().GetCancelButton());
			TestGame.Tap(TestGame.Get<MissionSelectMenu>(pStage, "m_pMissionSelectMenu").GetWindow().GetWidgetAtPath("MissionSlot1.MissionButton"));
			// Outside the tutorial, Play on the briefing opens the team select rather than
			// starting the level.
			TestGame.Tap(TestGame.Get<MissionMenu>(pStage, "m_pMissionMenu").GetValidateButton());
			Assert.Same(TestGame.Get<TeamSelectMenu>(pStage, "m_pTeamSelectMenu").GetWindow(), Page(pStage));
			return pStage;
		}

		[Fact]
		public void Campaign1_BeforeTheTutorialIsDone_GoesToTheTutorialMission_OrOffersToContinueIt()
		{
			CampaignMenuStage pStage = OpenCampaignMenu(delegate(UserSettings pSave) { });
			CampaignSelectMenu pCampaigns = TestGame.Get<CampaignSelectMenu>(pStage, "m_pCampaignSelectMenu");
			MissionMenu pBriefing = TestGame.Get<MissionMenu>(pStage, "m_pMissionMenu");

			// first time: the briefing of mission 1 in tutorial mode; Back returns to the campaigns
			TapCampaign(pStage, 1);
			Assert.Same(pBriefing.GetWindow(), Page(pStage));
			// CurrentMission is 0-based: 0 is mission 1.
			Assert.Equal(0, TestGame.Save.GetIntByName("CurrentMission"));
			Assert.True(TestGame.Save.GetBoolByName("IsInTuto"));
			TestGame.Tap(pBriefing.GetMainMenuButton());
			Assert.Same(pCampaigns.GetWindow(), Page(pStage));

			// tutorial left at mission 2: Cancel restarts it at mission 1
			TestGame.Save.SetIntSetting("CurrentMission", 1);
			TapCampaign(pStage, 1);
			Assert.Equal(Text("PopUpContinueSavedTitle"), PopUpTitle(pStage));
			TestGame.Tap(pCampaigns.GetPopUpMenu().GetCancelButton());
			Assert.Null(PopUpTitle(pStage));
			Assert.Equal(0, TestGame.Save.GetIntByName("CurrentMission"));
			Assert.Same(pBriefing.GetWindow(), Page(pStage));

			// Ok continues it, saved (back through the mission list: the stage still holds mission 2); the continued
			// mission restores the powers' levels, as mission 1's exit leaves them
			TestGame.Tap(pBriefing.GetMainMenuButton());
			TestGame.Tap(TestGame.Get<MissionSelectMenu>(pStage, "m_pMissionSelectMenu").GetMainMenuButton());
			Assert.Same(pCampaigns.GetWindow(), Page(pStage));
			// Cancel above reset it to 0, so mission 2 is set again before the popup is offered.
			TestGame.Save.SetIntSetting("CurrentMission", 1);
			// The CurrentLevel values that the continued mission is expected to restore as the
			// powers' levels.
			foreach(string sPower in S_DEFAULT_POWERS)
				TestGame.Save.SetIntSetting(sPower + "CurrentLevel", 1);
			TapCampaign(pStage, 1);
			TestGame.Tap(pCampaigns.GetPopUpMenu().GetOkButton());
			// Read through Saved(), as the choice must be saved and not only set on the profile.
			Assert.True(TestGame.Saved().GetBoolByName("RestartFromTuto"));
			Assert.Equal(Text("camp01MissionDescription02"), pBriefing.GetWindow().GetWidgetAtPath<Label>("MissionDesc").GetText());

			// Play skips the team select: the starting powers at level 1, exit PlayTutoMission2
			TestGame.Tap(pBriefing.GetValidateButton());
			// Play goes through the loading screen, and the level it will open is its NextStage.
			Assert.IsType<WWIITutoLevelMission2>(((LoadingScreen)TestGame.Stage).NextStage);
			// One entry per power slot of WWIIEnum.oPowerTypeKey.
			for(int i = 0; i < 6; i++)
			{
				Assert.Equal(S_DEFAULT_POWERS[i], TestGame.Save.GetStringByName(WWIIEnum.oPowerTypeKey[i] + "Name"));
				Assert.Equal(1, TestGame.Save.GetIntByName(WWIIEnum.oPowerTypeKey[i] + "Level"));
			}
			DisposeLevel<WWIITutoLevelMission2>();
		}

		[Fact]
		public void LockedCampaigns_AreBoughtOnlyWithTheRankAndEnoughMoney_ElseRefusedUnchanged()
		{
			CampaignMenuStage pStage = OpenCampaignMenu(delegate(UserSettings pSave) { });
			CampaignSelectMenu pCampaigns = TestGame.Get<CampaignSelectMenu>(pStage, "m_pCampaignSelectMenu");
			Window pPresentation = TestGame.Get<Window>(pCampaigns, "m_pCampaignDescription");
			PopUpMenu pPopUp = pCampaigns.GetPopUpMenu();

			TapCampaign(pStage, 2);
			Assert.Same(pPresentation, Page(pStage));
			// 39 is one gold below campaign 2's price of 40.
			AssertPurchaseRefused(pStage, pPresentation, pPopUp, 39);
			Assert.False(TestGame.Save.GetBoolByName("Campaign2Unlocked"));

			// 45 gold: bought for 40, saved; back on the campaigns it is no longer locked
			TestGame.Save.SetIntSetting("WeakMoney", 45);
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyWeak"));
			Assert.Equal(Text("BuyCampaignTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.True(TestGame.Saved().GetBoolByName("Campaign2Unlocked"));
			// 45 - 40 = 5 gold left.
			Assert.Equal(5, TestGame.Saved().GetIntByName("WeakMoney"));
			// The second Ok closes the purchase confirmation and returns to the campaign list.
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.Same(pCampaigns.GetWindow(), Page(pStage));
			Assert.False(pCampaigns.GetWindow().GetWidgetAtPath("Campaigns.Locked2").IsVisible());

			// campaign 3 with 5 bulky cash, whatever the rank
			TestGame.Save.SetIntSetting("PlayerLvl", 1);
			TestGame.Save.SetIntSetting("StrongMoney", 5);
			TestGame.Tap(pCampaigns.GetWindow().GetWidgetAtPath("Campaigns.Buy3"));
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyStrong"));
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.True(TestGame.Saved().GetBoolByName("Campaign3Unlocked"));
			// 5 - 5 = 0, so campaign 3 costs exactly the 5 bulky cash given.
			Assert.Equal(0, TestGame.Saved().GetIntByName("StrongMoney"));

			// a bought campaign opens its missions
			TestGame.Tap(pPopUp.GetOkButton());
			TapCampaign(pStage, 3);
			Assert.Same(TestGame.Get<MissionSelectMenu>(pStage, "m_pMissionSelectMenu").GetWindow(), Page(pStage));
			Assert.Equal((int)eMissionDefinition.eC3M1, TestGame.Save.GetIntByName("CurrentMission"));
		}

		[Fact]
		public void MissionSelect_SetsTheCurrentMission_AndTheBriefingShowsItsText()
		{
			CampaignMenuStage pStage = OpenCampaignMenu(delegate(UserSettings pSave)
			{
				pSave.SetBoolSetting("HasFinishTuto", true);
				pSave.SetBoolSetting("Campaign2Unlocked", true);
				// Completion flags count missions across campaigns from 0. Campaign 1 holds 0 to
				// 3, so 4 is campaign 2 mission 1, stamped below.
				pSave.SetBoolSetting("CompletedMission4", true);
			});
			MissionSelectMenu pMissions = TestGame.Get<MissionSelectMenu>(pStage, "m_pMissionSelectMenu");
			MissionMenu pBriefing = TestGame.Get<MissionMenu>(pStage, "m_pMissionMenu");
			Window pList = pMissions.GetWindow();

			// campaign 1 once the tutorial is done: restart-tutorial popup, Cancel → its 4 missions
			TapCampaign(pStage, 1);
			Assert.Equal(Text("RestartTutorialTitle"), PopUpTitle(pStage));
			TestGame.Tap(TestGame.Get<CampaignSelectMenu>(pStage, "m_pCampaignSelectMenu").GetPopUpMenu().GetCancelButton());
			Assert.Same(pList, Page(pStage));
			Assert.False(TestGame.Save.GetBoolByName("IsInTuto"));
			// Campaign 1 has 4 missions, so the fifth slot stays hidden.
			Assert.False(pList.GetWidgetAtPath("MissionSlot5").IsVisible());

			// campaign 2: 6 missions, the completed one stamped
			TestGame.Tap(pMissions.GetMainMenuButton());
			TapCampaign(pStage, 2);
			Assert.Same(pList, Page(pStage));
			Assert.True(pList.GetWidgetAtPath("MissionSlot6").IsVisible());
			Assert.Equal(Text("camp02MissionTitle03"), pList.GetWidgetAtPath<Label>("MissionSlot3.MissionTitle").GetText());
			Assert.True(pList.GetWidgetAtPath("MissionSlot1.SuccessStamp").IsVisible());
			Assert.False(pList.GetWidgetAtPath("MissionSlot2.SuccessStamp").IsVisible());

			TestGame.Tap(pList.GetWidgetAtPath("MissionSlot3.MissionButton"));
			// Slot 3 of campaign 2 maps to eC2M3.
			Assert.Equal((int)eMissionDefinition.eC2M3, TestGame.Save.GetIntByName("CurrentMission"));
			Assert.Same(pBriefing.GetWindow(), Page(pStage));
			Assert.Equal(Text("camp02MissionDescription03"), pBriefing.GetWindow().GetWidgetAtPath<Label>("MissionDesc").GetText());
			Assert.True(pBriefing.GetWindow().GetWidgetAtPath("PictoDefense").IsVisible());
			Assert.False(pBriefing.GetWindow().GetWidgetAtPath("PictoAttack").IsVisible());
		}

		[Fact]
		public void TeamSelect_PlaysOnlyWithThreeUnlockedHeroes_BoughtIfNeeded_AndWritesTheirPowers()
		{
			// Rank 2 is needed below to buy hero 3 with gold.
			CampaignMenuStage pStage = OpenTeamSelect(delegate(UserSettings pSave) { pSave.SetIntSetting("PlayerLvl", 2); });
			TeamSelectMenu pTeam = TestGame.Get<TeamSelectMenu>(pStage, "m_pTeamSelectMenu");
			Window pWindow = pTeam.GetWindow();
			Window pPresentation = TestGame.Get<HeroPresentationMenu>(pTeam, "m_pHeroPresentationMenu").GetWindow();
			PopUpMenu pPopUp = TestGame.Get<PopUpMenu>(pTeam, "m_pPopUp");
			OnOffButton pPlay = (OnOffButton)pTeam.GetValidateButton();

			// no hero chosen: Play is off and says so
			Assert.True(pPlay.IsButtonOff());
			TestGame.Tap(pPlay);
			Assert.Equal(Text("heroMissingTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());

			// the arrows cycle each slot's heroes through the empty slot
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot1.LeftArrow"));
			// Left from the empty slot wraps to the last hero, heroName10, and Right from there
			// returns to the empty slot.
			Assert.Equal(Text("heroName10"), pWindow.GetWidgetAtPath<Label>("HeroSlot1.HeroTitle").GetText());
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot1.RightArrow"));
			Assert.Equal(Text("SlotShooterTitle"), pWindow.GetWidgetAtPath<Label>("HeroSlot1.HeroTitle").GetText());
			for(int i = 1; i <= 3; i++)
				TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot" + i + ".RightArrow"));
			// the third (hero 3) is locked
			Assert.True(pPlay.IsButtonOff());
			TestGame.Tap(pPlay);
			Assert.Equal(Text("LockedHeroTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());

			// bought with 200 gold at rank 2, saved; Play turns on
			TestGame.Save.SetIntSetting("WeakMoney", 200);
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot3.Train"));
			Assert.Same(pPresentation, Page(pStage));
			TestGame.Tap(pPresentation.GetWidgetAtPath("BuySection.BuyWeak"));
			Assert.Equal(Text("BuyHeroTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			// Hero numbers in save keys are 0-based: HeroUnlocked2 is hero 3.
			Assert.True(TestGame.Saved().GetBoolByName("HeroUnlocked2"));
			Assert.Equal(0, TestGame.Saved().GetIntByName("WeakMoney"));
			TestGame.Tap(pPopUp.GetOkButton());
			TestGame.Tap(pPresentation.GetWidgetAtPath("Back"));
			Assert.False(pPlay.IsButtonOff());

			// Play: the three heroes' powers and levels, the chosen heroes, exit PlayCampaign
			TestGame.Save.SetIntSetting("HeroLvl1", 4);
			TestGame.Tap(pPlay);
			Assert.IsType<WWIILevel>(((LoadingScreen)TestGame.Stage).NextStage);
			int[] aLevels = { 1, 1, 4, 4, 1, 1 };
			for(int i = 0; i < 6; i++)
			{
				Assert.Equal(S_DEFAULT_POWERS[i], TestGame.Save.GetStringByName(WWIIEnum.oPowerTypeKey[i] + "Name"));
				Assert.Equal(aLevels[i], TestGame.Save.GetIntByName(WWIIEnum.oPowerTypeKey[i] + "Level"));
			}
			Assert.Equal(0, TestGame.Save.GetIntByName("LastSelectedHero3"));
			DisposeLevel<WWIILevel>();
		}

		[Fact]
		public void HeroPurchaseAndTraining_AreRefusedWithoutRankOrMoney_AndTrainingRaisesTheLevel()
		{
			CampaignMenuStage pStage = OpenTeamSelect(delegate(UserSettings pSave) { });
			TeamSelectMenu pTeam = TestGame.Get<TeamSelectMenu>(pStage, "m_pTeamSelectMenu");
			Window pWindow = pTeam.GetWindow();
			Window pPresentation = TestGame.Get<HeroPresentationMenu>(pTeam, "m_pHeroPresentationMenu").GetWindow();
			PopUpMenu pPopUp = TestGame.Get<PopUpMenu>(pTeam, "m_pPopUp");

			// hero 3 (rank 2, 200 gold or 2 bulky cash)
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot3.RightArrow"));
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot3.Train"));
			// 100 gold is below hero 3's price of 200.
			AssertPurchaseRefused(pStage, pPresentation, pPopUp, 100);
			Assert.False(TestGame.Save.GetBoolByName("HeroUnlocked2"));
			TestGame.Tap(pPresentation.GetWidgetAtPath("Back"));

			// training hero 1 from level 1 costs 150 + e^1 → 153 gold: 152 and no bulky cash to convert is refused
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot1.RightArrow"));
			TestGame.Save.SetIntSetting("WeakMoney", 152);
			// No bulky cash, so the conversion offer after the gold refusal is refused too.
			TestGame.Save.SetIntSetting("StrongMoney", 0);
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot1.Train"));
			Assert.Equal(Text("NotEnoughtGoldCoinsTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.Equal(Text("NotEnoughtBulkyCashTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			// A refused training leaves the level and the gold unchanged.
			Assert.Equal(1, TestGame.Save.GetIntByName("HeroLvl0"));
			Assert.Equal(152, TestGame.Save.GetIntByName("WeakMoney"));

			TestGame.Save.SetIntSetting("WeakMoney", 153);
			TestGame.Tap(pWindow.GetWidgetAtPath("HeroSlot1.Train"));
			Assert.Equal(Text("TrainingAskTitle"), PopUpTitle(pStage));
			TestGame.Tap(pPopUp.GetOkButton());
			Assert.Equal(2, TestGame.Saved().GetIntByName("HeroLvl0"));
			// 153 - 153 = 0.
			Assert.Equal(0, TestGame.Saved().GetIntByName("WeakMoney"));
			// The slot's level label is refreshed with the new level.
			Assert.Equal("2", pWindow.GetWidgetAtPath<Label>("HeroSlot1.LvlLabel").GetText());
		}
	}
}
