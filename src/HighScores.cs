/*
 * Stores the player's scores in the "Save" user settings and, when a new personal best arrives,
 * rebuilds a ten-place leaderboard. ProcessNewPlayerScore always stores the last score. Only a
 * score strictly above BestScore triggers Sort, which merges the player's best with up to ten
 * friend entries and the built-in default names and scores. Sort writes the result as
 * BestPlayer1..10 and BestScore1..10 and returns the player's zero-based rank. The getters read
 * the same settings keys back.
 */
#region Using

using System.Text;
using Sce.PlayStation.HighLevel.GameEngine2D;

#endregion

namespace HillsOfGloryPSM
{
	public static class HighScores
	{
		#region Members
		private const int iGameModeNumber = 2;
		/// <summary>
		/// Static initializers read AppMain.application, so it must be set before HighScores is
		/// first used.
		/// </summary>
		private static string oDefaultNameClassic = AppMain.application.ResourceStringManager.GetString("playerName");
		private static string[] oGameMode = new string[iGameModeNumber] { WWIIEnum.NORMAL_MODE, WWIIEnum.ENDLESS_MODE };
		private static string[] oDefaultNamesClassic = new string[] { "Hector", "Igor", "Jasper", "Kurt", "Leo", "Marcel", "Nils", "Oscar", "Quentin", "Victor" };
		private static int[] oDefaultScoresClassic = { 1800, 1600, 1300, 1000, 800, 600, 400, 300, 200, 100 };
		#endregion

		/// <summary>
		/// Both lookups ignore the mode and return references to the same classic arrays.
		/// </summary>
		public static string[] GetDefaultNamesByGameMode(string sGameMode)
		{
			return (oDefaultNamesClassic);
		}
		public static int[] GetDefaultScoresByGameMode(string sGameMode)
		{
			return (oDefaultScoresClassic);
		}

		public static int GetPlayerBestRankPosition()
		{
			UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			return (pSettings.GetIntByName("HighScorePosition"));
		}

		public static int GetLastScore()
		{
			UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			return (pSettings.GetIntByName("HighScore_LastScore"));
		}

		public static int GetBestScore()
		{
			UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			return (pSettings.GetIntByName("BestScore"));
		}

		public static bool IsLastScoreBestPlayerScore()
		{
			return (GetBestScore() == GetLastScore());
		}

		/// <summary>
		/// Returns true only for a strictly higher best. A tie or a lower score stores 42 in
		/// HighScorePosition instead of a rank, and only the improving path calls
		/// UserSettingsHelper.Save.
		/// </summary>
		public static bool ProcessNewPlayerScore(int iScore)
		{
			UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");

			// Save last Score
			pSettings.SetIntSetting("HighScore_LastScore", iScore);
			int iBestPlayerScore = pSettings.GetIntByName("BestScore");
			if (iBestPlayerScore < iScore)
			{
				pSettings.SetIntSetting("BestScore", iScore);
				int iPosition = Sort(pSettings, "Save");
				pSettings.SetIntSetting("HighScorePosition", iPosition);
				UserSettingsHelper.Save();
				return (true);
			}
			else
			{
				pSettings.SetIntSetting("HighScorePosition", 42);
				return (false);
			}
		}

		private static int Sort(UserSettings pDict, string sGameMode)
		{
			string sNameKey, sScoreKey;
			int[] iFriendScore = new int[10];
			string[] sFriendName = new string[10];
			int[] newScore = new int[10];
			string[] newName = new string[10];
			// The second player slot holds score 0, so once the player's best is placed, later
			// comparisons use 0.
			int[] playerScore = new int[2];
			playerScore[0] = pDict.GetIntByName("BestScore");
			playerScore[1] = 0;
			string[] playerName = new string[2];
			playerName[0] = oDefaultNameClassic;
			playerName[1] = "romeo?";
			string[] arrayName = GetDefaultNamesByGameMode(sGameMode);
			int[] arrayScore = GetDefaultScoresByGameMode(sGameMode);
			bool PlayerAdd = false;
			int iFriendIndex = 0;
			int iPlayerIndex = 0;
			int iArrayIndex = 0;
			int iPlayerRank = 0;
			int iFriendScoreNumber = 0;

			for (int i = 0; i < 10; i++)
			{
				sNameKey = "";
				sScoreKey = "";
				sNameKey += "FriendName" + (i + 1).ToString();
				sScoreKey += "FriendScore" + (i + 1).ToString();
				sFriendName[i] = pDict.GetStringByName(sNameKey);
				iFriendScore[i] = pDict.GetIntByName(sScoreKey);
				// A friend counts only when its stored name is non-empty; iFriendScoreNumber feeds
				// the forcing test below.
				if (sFriendName[i] != "")
					iFriendScoreNumber++;
			}
			for (int i = 0; i < 10; i++)
			{
				// Each slot takes the player if the player's score ties or beats both the next
				// friend and the next default. Otherwise it takes the friend if the friend ties or
				// beats the next default, or if the remaining slots (10 - i) are fewer than
				// iEntriesToPlace. Otherwise it takes the next default. Example: a best of 1500,
				// with friend scores below the defaults and no forcing, places 1800 and 1600
				// first, giving the player rank 2.
				bool bAddPlayerScore = (playerScore[iPlayerIndex] >= iFriendScore[iFriendIndex]);
				bool bAddDefaultScore = (playerScore[iPlayerIndex] >= arrayScore[iArrayIndex]);
				int iEntriesToPlace = ((PlayerAdd) ? 1 : 0) + iFriendScoreNumber - iFriendIndex;

				bool bForceAdd = ((10 - i) < iEntriesToPlace);
				bool bForceAdd2 = (iFriendScore[iFriendIndex] >= arrayScore[iArrayIndex]) ? true : bForceAdd;
				if (bAddPlayerScore && bAddDefaultScore)
				{
					newName[i] = playerName[iPlayerIndex];
					newScore[i] = playerScore[iPlayerIndex];
					iPlayerIndex++;
					iPlayerRank = i;
					PlayerAdd = true;
				}
				else if (bForceAdd2)
				{
					newName[i] = sFriendName[iFriendIndex];
					newScore[i] = iFriendScore[iFriendIndex];
					iFriendIndex++;
				}
				else
				{
					newName[i] = arrayName[iArrayIndex];
					newScore[i] = arrayScore[iArrayIndex];
					iArrayIndex++;
				}

			}
			// A player who did not make the top ten but has HasRegisteredAScore set still
			// overwrites the last slot and is reported at rank 9.
			if (PlayerAdd == false && pDict.GetBoolByName("HasRegisteredAScore"))
			{
				newName[9] = playerName[0];
				newScore[9] = playerScore[0];
				iPlayerRank = 9;
			}
			for (int i = 0; i < 10; i++)
			{
				sNameKey = "";
				sScoreKey = "";
				sNameKey += "BestPlayer" + (i + 1).ToString();
				sScoreKey += "BestScore" + (i + 1).ToString();
				pDict.SetStringSetting(sNameKey, newName[i]);
				pDict.SetIntSetting(sScoreKey, newScore[i]);
			}
			return (iPlayerRank);
		}
	}
}
