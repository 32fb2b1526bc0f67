/*
 * Holds a static table of twenty trophy entries, each pairing an eTrophies value with a title
 * string and a description string, plus integer thresholds whose names tie them to trophy
 * requirements. The table and constants are static, so they exist whether or not a Trophies
 * instance is ever built with the empty constructor.
 */
namespace HillsOfGloryPSM
{
	/// <summary>
	/// Value type, so assigning or reading an entry from the table yields a copy; changing a field
	/// on that copy leaves the table unchanged.
	/// </summary>
	public struct Trophy
	{
		public eTrophies id; 
		public string    title;
		public string    description;

		/// <summary>
		/// All three fields are set straight from the arguments with no checks, so a null title or
		/// description is stored as is.
		/// </summary>
		public Trophy(eTrophies oId, string oTitle, string oDescription)
		{
			id          = oId;
			title       = oTitle;
			description = oDescription;
		}
	}

	public class Trophies
	{
		public Trophies()
		{

		}

		/// <summary>
		/// Entries are reached by position in this array, which is public and whose elements can be
		/// replaced. The string numbering skips 09, so up to index 7 the number is index plus 1
		/// (index 0 holds TrophyTitle01), and from index 8 on it is index plus 2 (index 8 holds
		/// TrophyTitle10).
		/// </summary>
		public static Trophy[] oTrophyTable = 
		{
			new Trophy(eTrophies.eTrophyFullTeam		, "TrophyTitle01",	"TrophyDescription01"),
			new Trophy(eTrophies.eTrophyCampaign1		, "TrophyTitle02",	"TrophyDescription02"),
			new Trophy(eTrophies.eTrophyCampaign2		, "TrophyTitle03",	"TrophyDescription03"),
			new Trophy(eTrophies.eTrophyCampaign3		, "TrophyTitle04",	"TrophyDescription04"),
			new Trophy(eTrophies.eTrophyOriginalTeam	, "TrophyTitle05",	"TrophyDescription05"),
			new Trophy(eTrophies.eTrophyFemaleTeam		, "TrophyTitle06",	"TrophyDescription06"),
			new Trophy(eTrophies.eTrophyHighLvlTeam		, "TrophyTitle07",	"TrophyDescription07"),
			new Trophy(eTrophies.eTrophyTimePlayed		, "TrophyTitle08",	"TrophyDescription08"),
			new Trophy(eTrophies.eTrophyGraduate		, "TrophyTitle10",	"TrophyDescription10"),
			new Trophy(eTrophies.eTrophyPlayEndless		, "TrophyTitle11",	"TrophyDescription11"),
			new Trophy(eTrophies.eTrophyScoreEndless	, "TrophyTitle12",	"TrophyDescription12"),
			new Trophy(eTrophies.eTrophyTimeEndless		, "TrophyTitle13",	"TrophyDescription13"),
			new Trophy(eTrophies.eTrophyKillTanks		, "TrophyTitle14",	"TrophyDescription14"),
			new Trophy(eTrophies.eTrophyKillSoldiers	, "TrophyTitle15",	"TrophyDescription15"),
			new Trophy(eTrophies.eTrophyKillOfficers	, "TrophyTitle16",	"TrophyDescription16"),
			new Trophy(eTrophies.eTrophyKillSS			, "TrophyTitle17",	"TrophyDescription17"),
			new Trophy(eTrophies.eTrophyKillVTB			, "TrophyTitle18",	"TrophyDescription18"),
			new Trophy(eTrophies.eTrophyFlame			, "TrophyTitle19",	"TrophyDescription19"),
			new Trophy(eTrophies.eTrophyElectricity		, "TrophyTitle20",	"TrophyDescription20"),
			new Trophy(eTrophies.eTrophyRank			, "TrophyTitle21",	"TrophyDescription21")
		};

		/// <summary>
		/// Plain integer counts and thresholds; only the two time values state a unit.
		/// </summary>
		public const int TROPHY_REQUIRED_LEVEL					= 20;
		public const int TROPHY_REQUIRED_TIME					= 240;	//X MINUTES
		public const int TROPHY_REQUIRED_ENDLESS_TIME			= 20;	//X MINUTES
		public const int TROPHY_REQUIRED_ENDLESS_SCORE			= 1500;
		public const int TROPHY_REQUIRED_SOLDIER_KILL			= 1000;
		public const int TROPHY_REQUIRED_TANK_KILL				= 50;
		public const int TROPHY_REQUIRED_VTB_KILL				= 20;
		public const int TROPHY_REQUIRED_OFFICER_KILL			= 750;
		public const int TROPHY_REQUIRED_SUPER_SOLDIER_KILL		= 1000;
		public const int TROPHY_REQUIRED_SOLDIER_BURN			= 500;
		public const int TROPHY_REQUIRED_SOLDIER_ELECTRIC		= 1000;
	}
}
