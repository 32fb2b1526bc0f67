/*
 * Opens the debug console, presses its SwitchTouchDebug button and checks that one touch then adds
 * a line set, before Back hides the console.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using HillsOfGloryPSM.Debug;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class StageChainTests
	{
		[Fact]
		public void DebugConsole_IsShownRunsTheCallersMethodByItsCommandAndIsHidden()
		{
			TestGame.Start();
			DebugConsoleManager pConsole = DebugInfo.DebugConsoleMan;
			ConsoleMenuCreator pMenu = (ConsoleMenuCreator)typeof(DebugConsoleManager).GetField("_displayedConsole", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pConsole);
			IDictionary oLines = (IDictionary)typeof(DebugLines).GetField("m_oLineSets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DebugInfo.Lines);
			// Emptied so that the count afterwards comes only from the touch.
			oLines.Clear();

			pConsole.Show();
			Assert.True(pMenu.Visible);
			pMenu.Children.OfType<Sce.PlayStation.HighLevel.UI.Button>().Single(b => b.Text == "SwitchTouchDebug").Press();
			// One finger down at the centre of the 960 x 544 screen.
			TestGame.Touch("0 480 272 Down\n");
			TestGame.Frames(2);
			Assert.Equal(1, oLines.Count);

			pMenu.Children.OfType<Sce.PlayStation.HighLevel.UI.Button>().Single(b => b.Text == "Back").Press();
			Assert.False(pMenu.Visible);
		}
	}
}
