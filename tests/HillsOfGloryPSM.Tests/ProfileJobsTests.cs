/*
 * Drives the main menu's profile pages with taps at widget centres and checks what they show.
 * Labels are compared with resource strings, and textures are compared by reference with the
 * current stage's texture bank. Private fields such as the root's active page are read through
 * TestGame.Get. Each test first starts the game, either on a fresh profile or on a Save.data built
 * by StartAtMainMenu before the game reads it.
 */
using System;
using System.IO;
using HillsOfGloryPSM.DataAccess;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// Profile jobs of the main menu, played with its buttons: stats, trophies and heroes galleries, promo code screen.
	public class ProfileJobsTests
	{
		// Starts the game on fresh documents, on a returning player's save written first if given, and waits for the main menu
		private static MainMenuStage StartAtMainMenu(Action<UserSettings> pPrepareSave)
		{
			// Host(true) wipes and relinks /Documents before the file is written, so the save
			// lands in an empty folder.
			if (pPrepareSave != null)
			{
				TestGame.Host(true);
				UserSettingsManager pManager = new UserSettingsManager();
				UserSettings pSave = pManager.CreateUserSettings("Save");
				// These base values make the save a returning player's, so tapping Profil opens
				// the page directly, while the fresh-profile tests must first dismiss
				// PopUpProfil01.
				pSave.SetBoolSetting("InitFirstStart", true);
				pSave.SetBoolSetting("ProfilFirstVisit", true);
				pSave.SetIntSetting("PlayerLvl", 1);
				// The callback runs after the base values, so it can override them, as the stats
				// test does with PlayerLvl 3.
				pPrepareSave(pSave);
				using (FileStream oFile = File.Create("/Documents/Save.data"))
					pManager.SerializeUserSettings("Save", oFile);
			}
			// With a prepared save, fresh must be false or Start would delete the file just
			// written.
			TestGame.Start(pPrepareSave == null);
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 900, "main menu");
			return (MainMenuStage)TestGame.Stage;
		}

		/// <summary>
		/// The scene is looked up again on each call, so paths resolve against whichever stage is
		/// current.
		/// </summary>
		private static T W<T>(string sPath) where T : Widget
		{
			return TestGame.Get<UIScene>(TestGame.Stage, "m_UIScene").GetWidgetAtPath<T>(sPath);
		}

		private static void Tap(string sPath)
		{
			TestGame.Tap(W<Widget>(sPath));
		}

		/// <summary>
		/// Name of the widget Root holds as m_pActiveWidget, i.e. the page now shown.
		/// </summary>
		private static string Page
		{
			get { return TestGame.Get<Widget>(W<Widget>("Root"), "m_pActiveWidget").GetName(); }
		}

		private static string Text(string sKey)
		{
			return AppMain.application.ResourceStringManager.GetString(sKey);
		}

		private static object Texture(string sPath)
		{
			return TestGame.Get<object>(W<Widget>(sPath), "m_pBackgroundTexture");
		}

		private static object BankTexture(string sName)
		{
			// Assert.Same below relies on the bank returning the very object a widget holds for
			// that name.
			return TestGame.Get<Scene>(TestGame.Stage, "_Scene").GetTextureBank().GetTexture(new ResourceInfo(sName));
		}

		[Fact]
		public void ProfileStats_ShowMoneyRankXPGaugeAndBestScoreOfTheSave()
		{
			StartAtMainMenu(delegate(UserSettings pSave)
			{
				pSave.SetIntSetting("WeakMoney", 1234);
				pSave.SetIntSetting("StrongMoney", 7);
				pSave.SetIntSetting("PlayerLvl", 3);
				// A quarter of the XP needed for level 3; the fill width check below expects 128,
				// to one decimal place.
				pSave.SetIntSetting("PlayerXP", WWIIMoney.XPRequiredFromLvl(3) / 4);
				pSave.SetIntSetting("BestScore", 4321);
			});
			Tap("Root.MainMenu.Profil");
			Tap("Root.Profil.Stats");
			Assert.Equal("Stats", Page);

			Assert.Equal("1234", W<Label>("Root.Stats.WeakMoneyLabel").GetText());
			Assert.Equal("7", W<Label>("Root.Stats.StrongMoneyLabel").GetText());
			Assert.Equal("3", W<Label>("Root.Stats.RankNumber").GetText());
			Assert.Equal(Text("playerRank03"), W<Label>("Root.Stats.RankLabel").GetText());
			Assert.Same(BankTexture("Grade03"), Texture("Root.Stats.Rank"));
			Assert.Equal(128.0f, W<Widget>("Root.Stats.XPGaugeFill").GetSize().X, 1);
			Assert.Equal("4321", W<Label>("Root.Stats.HighScore").GetText());

			Tap("Root.Stats.Back");
			Assert.Equal("Profil", Page);
		}

		/// <summary>
		/// Slots 1 to 4 show trophies iFirst to iFirst + 3, and only index iWon is unlocked; for
		/// example, iFirst 16 covers entries 16 to 19. The up arrow is off only on the first page
		/// and the down arrow only on the page starting at 16.
		/// </summary>
		private static void AssertTrophyPage(int iFirst, int iWon)
		{
			for (int i = 0; i < 4; i++)
			{
				string sSlot = "Root.Trophies.TrophySlot" + (i + 1);
				Assert.Equal(Text(Trophies.oTrophyTable[iFirst + i].title), W<Label>(sSlot + ".TrophyTitle").GetText());
				Assert.Same(BankTexture((iFirst + i == iWon) ? "TrophyUnlock" : "TrophyLock"), Texture(sSlot + ".Trophy"));
			}
			Assert.Equal(iFirst == 0, W<OnOffButton>("Root.Trophies.UpArrow").IsButtonOff());
			Assert.Equal(iFirst == 16, W<OnOffButton>("Root.Trophies.DownArrow").IsButtonOff());
		}

		[Fact]
		public void TrophiesGallery_PagesFourByFour_AndShowsWonTheTrophyThatThePlayersSaveFileHolds()
		{
			// A save holding the "play endless" trophy, as the endless level writes it: the gallery shows the table 4 by 4,
			// the arrows stop at either end
			int iWon = (int)eTrophies.eTrophyPlayEndless;
			StartAtMainMenu(delegate(UserSettings pSave) { pSave.SetBoolSetting("TrophySuccess" + iWon, true); });
			Tap("Root.MainMenu.Profil");
			Tap("Root.Profil.Trophies");
			Assert.Equal("Trophies", Page);
			AssertTrophyPage(0, iWon);
			// Up on the first page changes nothing.
			Tap("Root.Trophies.UpArrow");
			AssertTrophyPage(0, iWon);
			Tap("Root.Trophies.DownArrow");
			Tap("Root.Trophies.DownArrow");
			AssertTrophyPage(8, iWon);
			// From 8, three presses give 12, 16 and then stay at 16.
			Tap("Root.Trophies.DownArrow");
			Tap("Root.Trophies.DownArrow");
			Tap("Root.Trophies.DownArrow");
			AssertTrophyPage(16, iWon);
			Tap("Root.Trophies.UpArrow");
			AssertTrophyPage(12, iWon);

			Tap("Root.Trophies.Back");
			Assert.Equal("Profil", Page);
		}

		[Fact]
		public void HeroesGallery_UnlockedHeroOpensItsCard_LockedOnePlaysInterfaceLocked()
		{
			// Fresh profile: the first-visit popup appears and is dismissed before the heroes
			// page.
			StartAtMainMenu(null);
			Tap("Root.MainMenu.Profil");
			Tap("Root.PopUpProfil01.Ok");
			Tap("Root.Profil.Heroes");
			Assert.Equal("Heroes", Page);
			Assert.Same(BankTexture("Hero2"), Texture("Root.Heroes.Frame2"));
			Assert.Same(BankTexture("Locked"), Texture("Root.Heroes.Frame3"));

			// First start: heroes 1 and 2 are unlocked
			Tap("Root.Heroes.Frame2Button");
			Assert.Equal("HeroPresentation", Page);
			Assert.Equal(Text("heroName02"), W<Label>("Root.HeroPresentation.UnlockedSection.HeroName").GetText());
			Tap("Root.HeroPresentation.Back");
			Assert.Equal("Heroes", Page);

			// Sound effects load over frames, so the test waits until the sound exists before
			// counting its players.
			AudioManager pAudio = TestGame.Get<AudioManager>(AppMain.application.GetSoundEngine(), "m_pAudioManager");
			TestGame.Until(() => pAudio.FindSound("InterfaceLocked") != null, 300, "sound effects loaded");
			Assert.Empty(pAudio.FindSound("InterfaceLocked").SoundPlayers);
			Tap("Root.Heroes.Frame3Button");
			Assert.Equal("Heroes", Page);
			// The locked frame adds exactly one player and leaves the page unchanged.
			Assert.Single(pAudio.FindSound("InterfaceLocked").SoundPlayers);

			// Three pages: 6 + 6 + hero 13, the arrows stop at either end
			Tap("Root.Heroes.LeftArrow");
			Assert.Same(BankTexture("Hero2"), Texture("Root.Heroes.Frame2"));
			// Two presses reach the last page; the third changes nothing and leaves the right
			// arrow off.
			Tap("Root.Heroes.RightArrow");
			Tap("Root.Heroes.RightArrow");
			Tap("Root.Heroes.RightArrow");
			Assert.True(W<OnOffButton>("Root.Heroes.RightArrow").IsButtonOff());
			// Frame1 of the last page is hero 13, locked on a fresh profile.
			Assert.Same(BankTexture("Locked"), Texture("Root.Heroes.Frame1"));
			Tap("Root.Heroes.LeftArrow");
			Assert.False(W<OnOffButton>("Root.Heroes.LeftArrow").IsButtonOff());

			Tap("Root.Heroes.Back");
			Assert.Equal("Profil", Page);
		}

		// The profile's Code button and More games' CodeButton share one callback (ShowCodes)
		[Fact]
		public void PromoCode_OpensFromMoreGamesAndProfile_BackReturnsToProfile()
		{
			StartAtMainMenu(null);
			Tap("Root.MainMenu.MoreGames");
			Tap("Root.MoreGames.CodeButton");
			Assert.Equal("InputCodePromo", Page);
			Tap("Root.InputCodePromo.Back");
			// Back from the code screen leads to Profil, even when it was opened from More games.
			Assert.Equal("Profil", Page);
		}
	}
}
