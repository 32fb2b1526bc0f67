/*
 * Menu and mission identifiers: two flag sets for menu screens, mission ids grouped by campaign,
 * credit text alignment and mission kinds.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;
namespace HillsOfGloryPSM
{
    /// <summary>
    /// Each screen is its own bit, so several can be set in one value; eNothing (0) means none is
    /// set.
    /// </summary>
    [Flags]
    internal enum eMenuEnum
    {
        eNothing = 0,
        eCampaignSelect = 1,
        eMissionSelect = 2,
        eCampaignIntro = 4,
        eMissionIntro = 8,
        eTeamSelect = 16,
        eEndMission = 32,
        eEndCampaign = 64,
        eMissionLoose = 128,

    }

    [Flags]
    internal enum eEndGameMenuEnum
    {
        eNothing = 0,
        eStats = 1,
        eBilanTrophy = 2,
        eBilanMission = 4,
        eBilanHero = 8,
        eCampaign2End = 16,

    }

    /// <summary>
    /// Numbered from 0 in campaign order: campaign 1 uses 0 to 3, campaign 2 uses 4 to 9 and
    /// campaign 3 uses 10 to 15, so eMissionCount is 16.
    /// </summary>
    public enum eMissionDefinition
    {
        // add here other missions context
        eC1M1 = 0,
        eC1M2,
        eC1M3,
        eC1M4,

        eC2M1,
        eC2M2,
        eC2M3,
        eC2M4,
        eC2M5,
        eC2M6,

        eC3M1,
        eC3M2,
        eC3M3,
        eC3M4,
        eC3M5,
        eC3M6,

        eMissionCount,
    }

    public enum CreditsAlignMode
    {
        CreditAlignModeLeft,
        CreditAlignModeCenter,
        CreditAlignModeRight
    }

    public enum MissionType
    {
        eMissionAttack = 0,
        eMissionDefense ,
        eMissionAccident,
    }
}
