/*
 * Builds a bare UIScene whose root container holds a page window and a popup window, plays
 * scripted touches through TestGame, and records which button callbacks fire. Press updates the
 * scene after every frame so the touches reach the widgets. The test checks that a release slid
 * off the pressed button clicks nothing, and that a shown popup takes the touches until it is
 * hidden.
 */
using System.Globalization;
using System.Text;
using Sce.PlayStation.Core;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class UITests
	{
		// Press at vFrom, slide to vTo, lift there; the scene is updated after each frame as a stage would.
		private static void Press(UIScene pUIScene, Vector2 vFrom, Vector2 vTo)
		{
			TestGame.Touch("0 " + TestGame.Point(vFrom) + " Down\n1 " + TestGame.Point(vTo) + " Move\n2 " + TestGame.Point(vTo) + " Up\n");
			for (int i = 0; i < 4; i++)
			{
				TestGame.Frames(1);
				pUIScene.Update();
			}
		}

		private static Button AddButton(Container pParent, string sName, float fX, StringBuilder oClicks)
		{
			Button pButton = new Button();
			pButton.SetName(sName);
			pButton.SetLocation(new Vector2(fX, 400));
			pButton.SetSize(new Vector2(200, 80));
			pButton.SetSoundTap("");
			// Each click appends the button's name and a semicolon, so the string lists the clicks
			// in order.
			pButton.SetCallback(delegate(Widget pSender) { oClicks.Append(pSender.GetName() + ";"); });
			pParent.AddWidget(pButton);
			return pButton;
		}

		private static Window AddWindow(Container pParent, string sName)
		{
			Window pWindow = new Window();
			pWindow.SetName(sName);
			pWindow.SetSize(new Vector2(640, 960));
			pParent.AddWidget(pWindow);
			return pWindow;
		}

		[Fact]
		public void Touches_GoToTheButtonUnderTheFinger_AndToTheShownPopupOnly()
		{
			TestGame.Start();
			UIScene pUIScene = new UIScene(AppMain.application.ResourceStringManager, new Scene());
			pUIScene.SetEnabled(true);
			ContainerWithTransition pRoot = new ContainerWithTransition();
			pRoot.SetName("Root");
			pRoot.SetSize(new Vector2(640, 960));
			pUIScene.AddWidgetToScene(pRoot);
			Window pPage = AddWindow(pRoot, "Page");
			Window pPopup = AddWindow(pRoot, "Popup");
			StringBuilder oClicks = new StringBuilder();
			AddButton(pPage, "Left", 100, oClicks);
			AddButton(pPage, "Right", 340, oClicks);
			// Ok sits exactly where Left does, so one press at vOnLeft lands on both.
			AddButton(pPopup, "Ok", 100, oClicks);
			// (200, 440) lies inside Left's 100..300 by 400..480 area; (440, 440) lies inside
			// Right's 340..540.
			Vector2 vOnLeft = new Vector2(200, 440);
			Vector2 vOnRight = new Vector2(440, 440);

			Press(pUIScene, vOnLeft, vOnLeft);
			Press(pUIScene, vOnRight, vOnRight);
			// the release goes to the pressed button, which ignores it off its area; the neighbour under the finger gets nothing
			Press(pUIScene, vOnLeft, vOnRight);
			Assert.Equal("Left;Right;", oClicks.ToString());

			pRoot.ShowPopup(pPopup);
			// With the popup shown, this press clicks Ok instead of Left, and the next one on
			// Right clicks nothing.
			Press(pUIScene, vOnLeft, vOnLeft);
			Press(pUIScene, vOnRight, vOnRight);
			Assert.Equal("Left;Right;Ok;", oClicks.ToString());

			pRoot.HidePopup();
			Press(pUIScene, vOnLeft, vOnLeft);
			// Once the popup is hidden, the page's buttons get touches again.
			Assert.Equal("Left;Right;Ok;Left;", oClicks.ToString());
			pUIScene.Dispose();
		}
	}
}
