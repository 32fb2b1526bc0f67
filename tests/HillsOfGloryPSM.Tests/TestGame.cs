using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using HillsOfGloryPSM;
using HillsOfGloryPSM.DataAccess;
using Sce.PlayStation.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HillsOfGloryPSM.Tests
{
	// Starts the game as AppMain.Main does, on the host stand-in (/Application -> src, /Documents -> a fresh folder).
	public static class TestGame
	{
		/// <summary>
		/// Walks up from the output folder until src/HillsOfGloryPSM.csproj is found. If it never
		/// is, GetDirectoryName gives null at the filesystem root and Path.Combine throws.
		/// </summary>
		public static string Root
		{
			get
			{
				string sDir = AppContext.BaseDirectory;
				while(!File.Exists(Path.Combine(sDir, "src", "HillsOfGloryPSM.csproj")))
					sDir = Path.GetDirectoryName(sDir);
				return sDir;
			}
		}

		public static void Host(bool bFreshDocuments)
		{
			string sDocuments = Path.Combine(Root, ".documents-tests");
			// Deleted only when fresh documents are asked for, so Start(false) finds the Save.data
			// of the earlier start.
			if(bFreshDocuments && Directory.Exists(sDocuments))
				Directory.Delete(sDocuments, true);
			Directory.CreateDirectory(sDocuments);
			Link("/Application", Path.Combine(Root, "src"));
			Link("/Documents", sDocuments);
		}

		private static void Link(string sLink, string sTarget)
		{
			// Left alone when it already points at the target.
			if(new FileInfo(sLink).LinkTarget == sTarget)
				return;
			if(File.Exists(sLink) || Directory.Exists(sLink))
				File.Delete(sLink);
			File.CreateSymbolicLink(sLink, sTarget);
		}

		public static HillsOfGlory Start(bool bFreshDocuments = true)
		{
			Host(bFreshDocuments);
			// No finger of an earlier test's script is left on the screen
			BindingFlags eStatic = BindingFlags.NonPublic | BindingFlags.Static;
			Type oTouch = typeof(Sce.PlayStation.Core.Input.Touch);
			((System.Collections.IList)oTouch.GetField("s_oEvents", eStatic).GetValue(null)).Clear();
			((System.Collections.IDictionary)oTouch.GetField("s_oDown", eStatic).GetValue(null)).Clear();
			((System.Collections.IList)oTouch.GetField("s_oCurrent", eStatic).GetValue(null)).Clear();
			// A new game object each time, so no stage or settings object of an earlier start
			// carries on.
			AppMain.application = new HillsOfGlory();
			Assert.True(AppMain.application.Initialize());
			return AppMain.application;
		}

		public static void Frames(int iCount)
		{
			for(int i = 0; i < iCount; i++)
				AppMain.application.Frame();
		}

		// Runs frames until the condition holds; fails after iMaxFrames.
		public static void Until(Func<bool> pCondition, int iMaxFrames, string sWhat)
		{
			// Checked before each frame: a condition already true runs no frame.
			for(int i = 0; i < iMaxFrames && !pCondition(); i++)
				AppMain.application.Frame();
			// Checked once more, so a condition reached on the last allowed frame passes.
			Assert.True(pCondition(), "not reached: " + sWhat);
		}

		// A field of the object or of one of its bases, public or not
		public static T Get<T>(object pObject, string sField)
		{
			// Walks the base types because GetField does not return private fields declared in a
			// base class.
			for(Type t = pObject.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo pField = t.GetField(sField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if(pField != null)
					return (T)pField.GetValue(pObject);
			}
			throw new MissingFieldException(sField);
		}

		public static AbstractStage Stage
		{
			get { return (AbstractStage)typeof(HillsOfGlory).GetField("_currentStage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppMain.application); }
		}

		public static UserSettings Save
		{
			get { return AppMain.application.UserSettingsMan.GetUserSettings("Save"); }
		}

		// The settings written in /Documents/Save.data, read back by a fresh manager
		public static UserSettings Saved()
		{
			// A fresh manager, so the values come from the file and not from the game's memory.
			UserSettingsManager pManager = new UserSettingsManager();
			using(FileStream oFile = File.OpenRead("/Documents/Save.data"))
				pManager.DeserializeUserSettings("Save", oFile);
			return pManager.GetUserSettings("Save");
		}

		// Replaces the current stage by a level as WWIILevelLoadingScreen starts it after the exit PlayCampaign (PlayEndless
		// if bEndless): mission iMission, played with the six powers (WWIIEnum.oPowerTypeKey order) at level 1, written in
		// Save as the team select writes them.
		public static WWIILevel StartLevel(bool bEndless, int iMission, params string[] aPowers)
		{
			Save.SetIntSetting("CurrentMission", iMission);
			// aPowers needs at least six names; fewer throws IndexOutOfRangeException.
			for(int i = 0; i < 6; i++)
			{
				Save.SetStringSetting(WWIIEnum.oPowerTypeKey[i] + "Name", aPowers[i]);
				Save.SetIntSetting(WWIIEnum.oPowerTypeKey[i] + "Level", 1);
			}
			// The old stage is disposed and the level is set by reflection, bypassing the game's
			// own stage switch.
			Stage.Dispose();
			WWIILevel pLevel = bEndless ? new WWIIEndlessLevel("WWIIEndlessLevel", AppMain.application.ResourceStringManager, "WWIIEndlessLevel")
				: new WWIILevel("WIILevel", AppMain.application.ResourceStringManager, "WIILevel");
			pLevel.InitScene();
			Assert.True(pLevel.Init());
			typeof(HillsOfGlory).GetField("_currentStage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppMain.application, pLevel);
			return pLevel;
		}

		// Touch script point (pixels of the 960 x 544 screen) of a point of the UI's portrait space (y up):
		// the inverse of GraphicsDeviceRotated.FromScreen.
		public static string Point(Vector2 vUI)
		{
			BaseGraphicsDevice pGraphic = AppMain.application.Graphic;
			Vector2 vOffset = pGraphic.GetDeviceDefaultOffset();
			// Axes are swapped and flipped: UI Y gives screen x and UI X gives screen y. With a
			// zero offset, the UI point (Height / 2, Width / 2) becomes (480, 272).
			float fX = (1.0f - (vUI.Y - vOffset.Y) / pGraphic.Width) * 960.0f;
			float fY = (1.0f - (vUI.X + vOffset.X) / pGraphic.Height) * 544.0f;
			// Invariant culture, so the script never gets a comma as the decimal separator.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1}", fX, fY);
		}

		// Touch script line of a point of the UI's portrait space for one finger.
		public static string Line(int iFrame, Vector2 vUI, string sStatus, int iFinger)
		{
			// Format: frame, x, y, status, finger.
			return iFrame + " " + Point(vUI) + " " + sStatus + " " + iFinger + "\n";
		}

		// One finger: down at vFrom, moves to vTo over iMoveFrames frames, stays iHoldFrames, lifts.
		public static string Finger(int iFinger, Vector2 vFrom, Vector2 vTo, int iMoveFrames, int iHoldFrames)
		{
			System.Text.StringBuilder oScript = new System.Text.StringBuilder(Line(0, vFrom, "Down", iFinger));
			// Move lines at frames 1 to iMoveFrames, evenly spaced; the last one lands on vTo.
			for(int i = 1; i <= iMoveFrames; i++)
				oScript.Append(Line(i, vFrom + (vTo - vFrom) * ((float)i / iMoveFrames), "Move", iFinger));
			// With 8 move frames and no hold, Up comes at frame 9. With zero move frames, Down is
			// followed straight by Up.
			oScript.Append(Line(iMoveFrames + iHoldFrames + 1, vTo, "Up", iFinger));
			return oScript.ToString();
		}

		// Centre of a widget in the UI's space: its location summed up its parents, plus half its size.
		public static Vector2 Centre(Widget pWidget)
		{
			Vector2 vCentre = pWidget.GetSize() * 0.5f;
			// Locations are relative to the parent, so they are summed up the chain.
			for(Widget pW = pWidget; pW != null; pW = pW.GetParent())
				vCentre += pW.GetLocation();
			return vCentre;
		}

		// Presses and releases the widget as a finger would, through the host's touch screen, then runs a few frames.
		public static void Tap(Widget pWidget)
		{
			string sPoint = Point(Centre(pWidget));
			Touch("0 " + sPoint + " Down\n2 " + sPoint + " Up\n");
			// The script spans frames 0 to 2; six frames play it fully and let the widget react.
			Frames(6);
		}

		public static void Touch(string sScript)
		{
			string sPath = Path.GetTempFileName();
			File.WriteAllText(sPath, sScript);
			Sce.PlayStation.Core.Input.Touch.Replay(sPath);
		}
	}
}
