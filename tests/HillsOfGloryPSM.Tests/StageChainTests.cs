using System.Collections;
using System.Linq;
using System.Reflection;
using HillsOfGloryPSM.Debug;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class StageChainTests
	{
		private static void SetField(object pObject, string sField, object pValue)
		{
			pObject.GetType().GetField(sField, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pObject, pValue);
		}

		// The finished stage takes its exit; returns the stage that the loading screen then starts.
		private static AbstractStage NextStageOf(AbstractStage pFinished)
		{
			SetField(AppMain.application, "_currentStage", pFinished);
			typeof(HillsOfGlory).GetMethod("LaunchNextStage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AppMain.application, null);
			Assert.IsType<WWIILevelLoadingScreen>(TestGame.Stage);
			return ((LoadingScreen)TestGame.Stage).NextStage;
		}

		[Fact]
		public void LaunchNextStage_MainMenuPlayEndlessAndTutoMenuMissionsStartTheirLevels()
		{
			TestGame.Start();
			ResourceStringManager pStrings = AppMain.application.ResourceStringManager;

			MainMenuStage pMainMenu = new MainMenuStage("MainMenuStage", pStrings);
			SetField(pMainMenu, "m_sExitName", "PlayEndless");
			SetField(pMainMenu, "m_bIsFinished", true);
			Assert.IsType<WWIIEndlessLevel>(NextStageOf(pMainMenu));

			System.Type[] oMissions = { typeof(WWIITutoLevelMission1), typeof(WWIITutoLevelMission2), typeof(WWIITutoLevelMission3), typeof(WWIITutoLevelMission4) };
			for(int i = 0; i < oMissions.Length; i++)
			{
				TutoMenuStage pTutoMenu = new TutoMenuStage("TutoMenuStage", pStrings);
				pTutoMenu.SetExitName("PlayTutoMission" + (i + 1));
				Assert.IsType(oMissions[i], NextStageOf(pTutoMenu));
			}
		}

		[Fact]
		public void DebugConsole_IsShownRunsTheCallersMethodByItsCommandAndIsHidden()
		{
			TestGame.Start();
			DebugConsoleManager pConsole = DebugInfo.DebugConsoleMan;
			ConsoleMenuCreator pMenu = (ConsoleMenuCreator)typeof(DebugConsoleManager).GetField("_displayedConsole", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pConsole);
			IDictionary oLines = (IDictionary)typeof(DebugLines).GetField("m_oLineSets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DebugInfo.Lines);
			oLines.Clear();

			pConsole.Show();
			Assert.True(pMenu.Visible);
			pMenu.Children.OfType<Sce.PlayStation.HighLevel.UI.Button>().Single(b => b.Text == "SwitchTouchDebug").Press();
			TestGame.Touch("0 480 272 Down\n");
			TestGame.Frames(2);
			Assert.Equal(1, oLines.Count);

			pMenu.Children.OfType<Sce.PlayStation.HighLevel.UI.Button>().Single(b => b.Text == "Back").Press();
			Assert.False(pMenu.Visible);
		}
	}
}
