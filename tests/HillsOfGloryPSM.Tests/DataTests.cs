using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Sce.PlayStation.Core;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class DataTests
	{
		private static XmlDocument Load(string sName)
		{
			XmlDocument oDoc = new XmlDocument();
			// Data files are read through ResourceInfo's path, so the test compares against the
			// same files the game loads.
			oDoc.Load(new ResourceInfo(sName).GetFullPath());
			return oDoc;
		}

		// Campaign 2 mission 1 (index 4) and the endless run load with nothing missing from the resource index and every
		// power loaded; ways, bunker and wave sequence come from their files; the endless sequence loops from StartLoop
		// once its Jump wave is launched. The data files' decimals are read alike on a device whose culture writes them with a comma.
		[Theory]
		[InlineData(false, "en-US")]
		[InlineData(true, "en-US")]
		[InlineData(false, "fr-FR")]
		public void Level_LoadsWaysBunkerAndWavesFromItsFiles(bool bEndless, string sCulture)
		{
			// A level as the loading screen starts it: the Save of a player with a team, the sound engine of the main menu.
			// sLog: what the sound engine and the level logged while loading.
			HillsOfGlory pGame = TestGame.Start();
			pGame.UserSettingsMan.CreateUserSettings("Save");
			// ResourceInfo logs each unknown name once per process: the names that earlier tests met are forgotten, so that
			// every resource missing for this level is logged again
			HashSet<string> oMissing = (HashSet<string>)typeof(ResourceInfo).GetField("s_oMissing", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			// The lock is taken while clearing the shared static set that ResourceInfo's logging
			// uses.
			lock(oMissing)
				oMissing.Clear();
			TextWriter pConsole = Console.Out;
			StringWriter oLog = new StringWriter();
			// Console output is captured while loading so the asserts below can search the log.
			Console.SetOut(oLog);
			WWIILevel pLevel;
			string sLog;
			CultureInfo oCulture = CultureInfo.CurrentCulture;
			// The culture under test applies only while loading. The finally restores it before
			// CheckLevel, whose float.Parse then runs in the culture it started with.
			CultureInfo.CurrentCulture = new CultureInfo(sCulture);
			try
			{
				pGame.SoundEngine = new SoundEngine();
				pGame.SoundEngine.Init();
				pGame.SoundEngine.CurrentMusic = "Musique";
				// Mission index 4 is campaign 2 mission 1.
				pLevel = TestGame.StartLevel(bEndless, 4, "Tap_Rifle", "SlideDown_MachineGun", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Napalm", "DoubleSlideDown_Helicopter");
			}
			finally
			{
				CultureInfo.CurrentCulture = oCulture;
				Console.SetOut(pConsole);
				sLog = oLog.ToString();
			}
			// The level is disposed even when an assertion fails, so it does not leak into later
			// tests.
			try
			{
				// Both strings are matched against the text of the loader's log messages.
				Assert.DoesNotContain("missing resource", sLog);
				Assert.DoesNotContain("has not been loaded correctly", sLog);
				CheckLevel(bEndless);
			}
			finally
			{
				pLevel.Dispose();
			}
		}

		private static void CheckLevel(bool bEndless)
		{
			WWIIMap pMap = WWIIMap.GetCurrentWWIIMap();
			WavesManager pWaves = pMap.GetWavesManager();
			// The endless run takes its map from the save's MapName. A mission takes it from its
			// entry in the mission table.
			string sMap = bEndless ? AppMain.application.UserSettingsMan.GetUserSettings("Save").GetStringByName("MapName") : WWIIEnum.oMissionTable[4].filename;
			XmlDocument oMap = Load(sMap);

			XmlNodeList oWays = oMap.SelectNodes("Level/WaySettings/Way");
			Dictionary<string, int> oWaysPerKind = new Dictionary<string, int>();
			for(int i = 0; i < oWays.Count; i++)
			{
				// Ways are numbered by their order in the file.
				Assert.Equal(oWays[i].SelectNodes("WayPoints/WayPoint").Count, pWaves.GetWayById(i).GetNumberOfWayPoints());
				string sKind = oWays[i].Attributes["Unit"].Value + oWays[i].Attributes["WayDifficulty"].Value;
				oWaysPerKind[sKind] = (oWaysPerKind.ContainsKey(sKind) ? oWaysPerKind[sKind] : 0) + 1;
			}
			// One past the last way gives null, so no way beyond the file was added.
			Assert.Null(pWaves.GetWayById(oWays.Count));
			// Only ways of WayDifficulty 0 are counted against GetAllWays(..., 0).
			Assert.Equal(oWaysPerKind["Soldier0"], pWaves.GetAllWays(EHittable.E_HITTABLE_CHAR_SOLDIER, 0).Count);
			Assert.Equal(oWaysPerKind["Tank0"], pWaves.GetAllWays(EHittable.E_HITTABLE_CHAR_TANK, 0).Count);
			Assert.Equal(oWaysPerKind["Truck0"], pWaves.GetAllWays(EHittable.E_HITTABLE_CHAR_TRUCK, 0).Count);

			XmlNode oBunker = oMap.SelectSingleNode("Level/Bunker");
			BunkerController pBunker = pMap.GetBunkerController();
			Assert.Equal(int.Parse(oBunker.Attributes["hp_max"].Value), pBunker.GetMaxHitPoint());
			Assert.Equal(pBunker.GetMaxHitPoint(), pBunker.GetCurrentHitPoint());
			Assert.Equal(new Vector3(float.Parse(oBunker.Attributes["PositionX"].Value), float.Parse(oBunker.Attributes["PositionY"].Value), 0f), pBunker.GetPosition());

			List<string> oExpected = new List<string>();
			List<string> oLaunched = new List<string>();
			// The endless run takes its waves from EndlessLevel1, not from the map file.
			XmlNodeList oSequence = Load(bEndless ? "EndlessLevel1" : sMap).SelectNodes("Level/Waves/Wave");
			foreach(XmlNode oWave in oSequence)
			{
				if(oWave.Attributes["Event"] == null)
					continue;
				string sEvent = oWave.Attributes["Event"].Value;
				// One listener per event name. oExpected still gets every occurrence, since a
				// sequence can repeat a name.
				if(!oExpected.Contains(sEvent))
					pWaves.ListenEvent(sEvent, oLaunched.Add);
				oExpected.Add(sEvent);
			}
			// Twice the wave count is enough for the endless sequence to pass Jump and loop, and
			// for a mission's sequence to run out.
			for(int i = 0; i < 2 * oSequence.Count; i++)
				pWaves.NextWave();
			if(bEndless)
			{
				// Only the first pass is compared. Later launches belong to the loop.
				Assert.Equal(oExpected, oLaunched.GetRange(0, oExpected.Count));
				Assert.Equal("StartLoop", oLaunched[oLaunched.IndexOf("Jump") + 1]);
				Assert.False(pWaves.IsFinished());
			}
			else
				Assert.Equal(oExpected, oLaunched);
		}

		// Every mission of the table and the endless sequence: each wave has a pool to draw from (a missing one is skipped
		// without a word), the tutorial missions can be cut at EndTuto, and every map has ways for the three unit classes
		// (the endless sequence runs on any of them).
		[Fact]
		public void Missions_WavesHavePoolsTutorialsEndAndMapsHaveWaysForEveryUnitClass()
		{
			TestGame.Host(false);
			HashSet<string> oPool = new HashSet<string>();
			foreach(XmlNode oWave in Load("WavesSettings").SelectNodes("WavesSettings/Pool/Wave"))
				oPool.Add(oWave.Attributes["Difficulty"].Value + oWave.Attributes["WaveType"].Value);

			List<string> oFiles = new List<string>();
			foreach(Mission oMission in WWIIEnum.oMissionTable)
				oFiles.Add(oMission.filename);
			oFiles.Add("EndlessLevel1");
			for(int i = 0; i < oFiles.Count; i++)
			{
				XmlDocument oDoc = Load(oFiles[i]);
				foreach(XmlNode oWave in oDoc.SelectNodes("Level/Waves/Wave"))
					Assert.Contains(oWave.Attributes["Difficulty"].Value + oWave.Attributes["Type"].Value, oPool);
				// Only the first 4 missions of the table are tutorials with an EndTuto wave.
				// EndlessLevel1, added last, must have none.
				Assert.Equal(i < 4, oDoc.SelectSingleNode("Level/Waves/Wave[@Event='EndTuto']") != null);
				foreach(string sUnit in new string[] { "Soldier", "Tank", "Truck" })
					Assert.NotNull(oDoc.SelectSingleNode("Level/WaySettings/Way[@Unit='" + sUnit + "' and @WayDifficulty='0']"));
			}
		}
	}
}
