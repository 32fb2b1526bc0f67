/*
 * Shows the last score and a ten-entry high-score table. Init parses the "Scores" menu, moves its
 * window into the container, shows either the Ok or the Back button and calls SetTexts. SetTexts
 * reads names and scores for ranks 1 to 10 from the "Save" settings. When the top score is zero,
 * it first seeds a default table.
 */
namespace HillsOfGloryPSM
{  
    using System;
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Input;
    using Sce.PlayStation.Core.Graphics;
    using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

    public class ScoreMenu
    {
        /// <summary>
        /// Taken from the bHighScore argument: true shows and enables Ok and hides Back, and false
        /// does the reverse.
        /// </summary>
        private bool													m_bShowCurrentScore;
		private Container												m_pContainer;
        private Scene													m_pScene;
        private ResourceStringManager                                   m_pManager;
        private Window													m_pWindow = null;
		private UIScene													m_pUIScene;

        public void Dispose()
        {
            
        }

		public ScoreMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene, bool bHighScore)
        {
			m_pUIScene = pUIScene;
            m_pManager = pManager;
            m_pContainer = pContainer;
            m_pScene = pScene;
            m_bShowCurrentScore = bHighScore;
        }

        public Widget GetWindow()
        {
            return m_pWindow;
        }

		public void Init()
		{
			m_pUIScene.ParseXMLMenu(new ResourceInfo("Scores"));

			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("Scores");
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);

			if (m_bShowCurrentScore)
			{
				m_pWindow.GetWidgetAtPath<Button>("Ok").SetEnabled(true);
				m_pWindow.GetWidgetAtPath<Button>("Ok").SetVisible(true);

				m_pWindow.GetWidgetAtPath<Button>("Back").SetEnabled(false);
				m_pWindow.GetWidgetAtPath<Button>("Back").SetVisible(false);
			}
			else
			{
				m_pWindow.GetWidgetAtPath<Button>("Ok").SetEnabled(false);
				m_pWindow.GetWidgetAtPath<Button>("Ok").SetVisible(false);

				m_pWindow.GetWidgetAtPath<Button>("Back").SetEnabled(true);
				m_pWindow.GetWidgetAtPath<Button>("Back").SetVisible(true);
			}

			SetTexts();
		}

        public Button GetMainMenuButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Back");
        }

		/// <summary>
		/// Both button getters return their button whether or not Init has hidden it.
		/// </summary>
		public Button GetValidateButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Ok");
        }

		public void SetTexts()
		{
			// Parallel default tables in descending score order; index i fills rank i + 1.
			string[] aPlayers = new string[] {"Ada", "Bram", "Cleo", "Dax", "Eli", "Fay", "Gus", "Hal", "Ivy", "Jo"};
			int[] aScores = new int[] {1800, 1600, 1300, 1000, 800, 600, 400, 300, 200, 100};

			// The last score is only displayed here; it is not inserted into the table.
			m_pWindow.GetWidgetAtPath<Label>("CurrentScore").SetFormattedText(HighScores.GetLastScore().ToString());

			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");

			// A zero BestScore1 is taken as an empty table, and all ten name and score settings
			// are overwritten with the defaults.
			if (pDict.GetIntByName("BestScore1") == 0)
			{
				for (int i = 0; i < 10; ++i)
				{
					pDict.SetStringSetting("BestPlayer" + (i + 1).ToString(), aPlayers[i]);
					pDict.SetIntSetting("BestScore" + (i + 1).ToString(), aScores[i]);
				}
			}

			for (int i = 0; i < 10; ++i)
			{
				String sSettingsName = "BestScore" + (i + 1).ToString();
				String sSettingsNamePlayer = "BestPlayer" + (i + 1).ToString();
				// Each rank has its own pair of labels. For example, rank 3 writes "3 - " plus the
				// name to "Ranking.Rank3.Name" and the score to "Ranking.Rank3.Score".
				String sWidgetName = "Ranking.Rank" + (i + 1).ToString() + ".Name";
				String sWidgetScore = "Ranking.Rank" + (i + 1).ToString() + ".Score";


				string PlayerName = pDict.GetStringByName(sSettingsNamePlayer);
				int IntScore = pDict.GetIntByName(sSettingsName);
				string StringScore = IntScore.ToString();
				string PlayerRank = (i + 1).ToString() + " - " + PlayerName;

				m_pWindow.GetWidgetAtPath<Label>(sWidgetName).SetFormattedText(PlayerRank);
				m_pWindow.GetWidgetAtPath<Label>(sWidgetScore).SetFormattedText(StringScore);

			}
		}
	};
}
