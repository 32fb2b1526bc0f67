/*
 * Runs the endless variant of the level. The constructor sets the base endless flag, so the base
 * Update counts minutes and seconds instead of wave progression. Only defeat ends the level. The
 * map is drawn at random from a fixed list unless a saved game is being resumed, and the chosen
 * name is stored so a resume loads the same map. On finish the score goes to the high scores and
 * the exit is marked as an endless non-victory.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM {
    public class WWIIEndlessLevel : WWIILevel
    {
        private const int iNbRandomMissions = 10;

        /// <summary>
        /// GetLevelInfo picks an index from 0 to iNbRandomMissions - 1, so this array must hold at
        /// least that many names.
        /// </summary>
        private readonly string[] oRandomMap = { "EndlessLevel1", "Campagne2Mission4", "Campagne2Mission5", "Campagne2Mission6",
                      "Campagne3Mission1", "Campagne3Mission2", "Campagne3Mission3", "Campagne3Mission4",
                      "Campagne3Mission5", "Campagne3Mission6" };

        public WWIIEndlessLevel(string sName, ResourceStringManager m_ResourceStringManager, string sSoundName)
            : base(sName, m_ResourceStringManager, sSoundName)
        {
            // This overrides the false set by the base constructor.
            m_bEndlessMode = true;

        }

        /// <summary>
        /// Victory never ends an endless run; only defeat of the map does.
        /// </summary>
        protected override bool IsLevelOver()
        {
            return m_pWWIIMap.IsDefeated();
        }

        public override string GetExitName()
        {
            return("EndGame");
        }

        protected override void BeforeFinish()
        {
            // The base call records victory from the map; the two calls below overwrite that, so
            // an endless exit is always a non-victory.
            base.BeforeFinish();
            HighScores.ProcessNewPlayerScore(m_iScore);

            m_oExit.SetVictory(false);
            m_oExit.SetEndless(true);

        }

        protected override string GetLevelInfo()
        {            

            // This is the same condition Init uses to call Restore, so the restored state is laid
            // on the map it was saved from.
            if (m_pDict.GetBoolByName("SavedData") && (!m_pDict.GetBoolByName("WasInMenu")))
            {
                return m_pDict.GetStringByName("MapName");
            }
            else
            {
                Random m_oRandom = new Random();
                // Next() is never negative, so the result is 0 to 9; for example, 123457 gives 7,
                // which selects "Campagne3Mission4".
                int iRandom = m_oRandom.Next() % iNbRandomMissions;
                m_pDict.SetStringSetting("MapName", oRandomMap[iRandom]);
                return oRandomMap[iRandom];
            }            
        }

        protected override string GetWaveSequenceInfo()
        {
            return "EndlessLevel1";
        }

        protected override string GetGameOverString()
        {
            // A score of 699 gives "loose03", 700 gives "loose02", and 2000 or more gives
            // "loose01".
            if (m_iScore < 700)
            {
                return "loose03";
            }
            else if (m_iScore < 2000)
            {
                return "loose02";
            }
            else
            {
                return "loose01";
            }            
        }

        protected override void UpdateAchivements()
        {
            base.UpdateAchivements();

            // This trophy is checked against the save directly every frame, so it is shown once
            // and then skipped after the flag is written.
            if (!AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("TrophySuccess" + (int)eTrophies.eTrophyPlayEndless))
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyPlayEndless);
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyPlayEndless, true);
            }

            // The time counts saved endless minutes plus this run's minutes; the session flag
            // stops the trophy from firing again on later frames.
            if (!m_sUnlockedAchivementsInPreviousSessions.TimeEndless &&
                !m_sUnlockedAchivementsInThisSession.TimeEndless &&
                AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("EndlessPlayedTime") + m_iCurrentScoreM >= Trophies.TROPHY_REQUIRED_ENDLESS_TIME)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyTimeEndless);
                m_sUnlockedAchivementsInThisSession.TimeEndless = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyTimeEndless, true);
            }

            if (!m_sUnlockedAchivementsInPreviousSessions.ScoreEndless &&
                !m_sUnlockedAchivementsInThisSession.ScoreEndless &&
                m_iScore >= Trophies.TROPHY_REQUIRED_ENDLESS_SCORE)
            {
                m_oTrophiesFeedBack.ShowAchievement(eTrophies.eTrophyScoreEndless);
                m_sUnlockedAchivementsInThisSession.ScoreEndless = true;
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("TrophySuccess" + (int)eTrophies.eTrophyScoreEndless, true);
            }
        }
    }
}
