// Stand-in for the PSM SDK (Sce.PlayStation.Core.Input), written from the game's calls.
// Touches are replayed from a script (env PSM_TOUCH, or Touch.Replay): one event a line,
// "<frame> <x> <y> <Down|Move|Up> [<finger id>]", x,y in pixels of the 960x544 screen, '#' starts a comment.
// Frame 0 is the first frame of the run (PSM_TOUCH) or the next frame (Replay).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Sce.PlayStation.Core.Environment;

namespace Sce.PlayStation.Core.Input
{
	public enum TouchStatus { None, Down, Up, Move, Canceled }

	public struct TouchData
	{
		public float X, Y;
		public TouchStatus Status;
		public int ID;
	}

	public static class Touch
	{
		private static readonly List<KeyValuePair<int, TouchData>> s_oEvents = new List<KeyValuePair<int, TouchData>>();
		private static readonly SortedDictionary<int, TouchData> s_oDown = new SortedDictionary<int, TouchData>();
		private static List<TouchData> s_oCurrent = new List<TouchData>();
		private static int s_iCurrentFrame = -1;
		private static bool s_bEnvLoaded;

		public static void Replay(string path)
		{
			Load(path, SystemEvents.FrameCount);
		}

		/// <summary>
		/// deviceIndex is ignored and touches come from the replay script. The SDK reads the
		/// device's touch screen.
		/// </summary>
		public static List<TouchData> GetData(int deviceIndex)
		{
			if (!s_bEnvLoaded)
			{
				s_bEnvLoaded = true;
				string path = System.Environment.GetEnvironmentVariable("PSM_TOUCH");
				if (!string.IsNullOrEmpty(path))
				{
					Load(path, 0);
				}
			}
			if (s_iCurrentFrame != SystemEvents.FrameCount)
			{
				s_iCurrentFrame = SystemEvents.FrameCount;
				Step(s_iCurrentFrame - 1);
			}
			return new List<TouchData>(s_oCurrent);
		}

		private static void Load(string path, int firstFrame)
		{
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Split('#')[0];
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
				{
					continue;
				}
				TouchData data = new TouchData();
				data.X = float.Parse(parts[1], CultureInfo.InvariantCulture) / 960f - 0.5f;
				data.Y = float.Parse(parts[2], CultureInfo.InvariantCulture) / 544f - 0.5f;
				data.Status = (TouchStatus)Enum.Parse(typeof(TouchStatus), parts[3], true);
				data.ID = parts.Length > 4 ? int.Parse(parts[4]) : 0;
				int frame = firstFrame + int.Parse(parts[0]);
				int at = s_oEvents.FindLastIndex(e => e.Key <= frame) + 1;
				s_oEvents.Insert(at, new KeyValuePair<int, TouchData>(frame, data));
			}
		}

		// Builds the touches of a frame (0-based): fingers down and not moved are reported as Move at their last place.
		private static void Step(int frame)
		{
			SortedDictionary<int, TouchData> touches = new SortedDictionary<int, TouchData>();
			foreach (KeyValuePair<int, TouchData> finger in s_oDown)
			{
				TouchData data = finger.Value;
				data.Status = TouchStatus.Move;
				touches[finger.Key] = data;
			}
			while (s_oEvents.Count > 0 && s_oEvents[0].Key <= frame)
			{
				TouchData data = s_oEvents[0].Value;
				s_oEvents.RemoveAt(0);
				touches[data.ID] = data;
				if (data.Status == TouchStatus.Up || data.Status == TouchStatus.Canceled)
				{
					s_oDown.Remove(data.ID);
				}
				else
				{
					s_oDown[data.ID] = data;
				}
			}
			s_oCurrent = new List<TouchData>(touches.Values);
		}
	}
}
