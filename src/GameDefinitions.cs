/*
 * Plain data types for gameplay: wave trigger settings, per-update results, trophy identifiers and
 * unlock flags, armor damage ratios, power kinds and states, and sound categories. None of them
 * carries behaviour; each is a value type or an enumeration.
 */
using Sce.PlayStation.Core;

using HillsOfGloryPSM.Input;

namespace HillsOfGloryPSM {
	public struct SpawnWaveTriggerConfig {
		public int   m_iWaveDifficulty;
		public int   m_iWayDifficulty;
	}

        public struct WaveTriggerConfig
        {
            public int m_iWaveDifficulty;
            public string m_sType;
            public string m_sEventTriggered;
        }

        #region UpdateState

        /// <summary>
        /// UpdateStateOk is 0, so a default UpdateState reads as ok; the other members follow
        /// implicitly as 1, 2 and 3.
        /// </summary>
        public enum UpdateState
        {
            UpdateStateOk = 0,

            UpdateStateDeath,
            UpdateStateWin,
            UpdateStateGotoMainMenu
        }
	#endregion

    #region Trophies
    /// <summary>
    /// One flag per tracked trophy category; a default instance has every flag false.
    /// </summary>
    public struct UnlockedTrophysInLastSession
    {
        public bool DestroyProps;
        public bool ScoreEndless;
        public bool TimeEndless;
        public bool TimePlayed;

        public bool SoldiersKills;
        public bool TanksKills;
        public bool VTBKills;
        public bool OfficerKills;
        public bool SSKills;

        public bool FlameKills;
        public bool ElectricityKills;
     };

        /// <summary>
        /// Members before eTrophyCount take the values 0 to 19 and eTrophyCount is 20;
        /// TrophiesFeedBack casts a trophy to int to index the trophy table.
        /// </summary>
        public enum eTrophies
        {
            eTrophyFullTeam,
            eTrophyCampaign1,
            eTrophyCampaign2,
            eTrophyCampaign3,
            eTrophyOriginalTeam,
            eTrophyFemaleTeam,
            eTrophyHighLvlTeam,
            eTrophyTimePlayed,
            eTrophyGraduate,
            eTrophyPlayEndless,
            eTrophyScoreEndless,
            eTrophyTimeEndless,
            eTrophyKillTanks,
            eTrophyKillSoldiers,
            eTrophyKillOfficers,
            eTrophyKillSS,
            eTrophyKillVTB,
            eTrophyFlame,
            eTrophyElectricity,
            eTrophyRank,

            eTrophyCount,
            /// <summary>
            /// Declared after eTrophyCount, so its value is 21 and it lies outside the 0 to 19
            /// range that eTrophyCount counts.
            /// </summary>
            eTrophyDestroyProps,
        };
        #endregion
    #region ArmorResistance
    /// <summary>
    /// One damage ratio per armor class: armoured, semi-armoured and infantry.
    /// </summary>
    public struct ArmorResistance
    {
        public float m_fArmouredRatio;
        public float m_fSemiArmouredRatio;
        public float m_fInfanteryRatio;


    };
    #endregion
	#region PowerDescription
    public enum PowerIndicatorState
    {
        E_POWERINDICATOR_STATE_LOADED = 0,
        E_POWERINDICATOR_STATE_LOADING = 1,
        E_POWERINDICATOR_STATE_END_LOADING = 2,
    };

    /*! The enumeration of different power used in the game */
    public enum PowerType
    {
		/// <summary>
		/// -1 keeps "no power" below the 0 to 5 range of real powers, and E_POWER_COUNT is 6, the
		/// number of those powers.
		/// </summary>
		E_POWER_NONE = -1,
        E_POWER_GUNMAN_FIRST = 0,
        E_POWER_GUNMAN_SECOND = 1,
        E_POWER_ARTILLERYMAN_FIRST = 2,
        E_POWER_ARTILLERYMAN_SECOND = 3,
        E_POWER_LOGISTICIAN_FIRST = 4,
        E_POWER_LOGISTICIAN_SECOND = 5,
        E_POWER_COUNT = 6,
    };

    public enum PowerState
    {
        E_POWER_STATE_PAUSE = 0,
        E_POWER_STATE_IDLE = 1,
        E_POWER_STATE_LAUNCH_EFFECT = 2,
        E_POWER_STATE_WAITING_STRIKE = 3,
        E_POWER_STATE_RUNNING_EFFECT = 4,
        E_POWER_STATE_END_EFFECT = 5,
    };
    #endregion
	#region Sound Variables
    public enum SoundType
    {
        SOUND_TYPE_BACKGROUND = 0,
        SOUND_TYPE_EFFECT = 1
    };
    #endregion
}
