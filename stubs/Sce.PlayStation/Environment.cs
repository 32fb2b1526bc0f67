// Stand-in for the PSM SDK (Sce.PlayStation.Core.Environment), written from the game's calls.
// Env PSM_FRAMES=<n>: the host ends the run (exit code 0) after n frames; PSM_LANGUAGE overrides the system language ("en-US").
using System;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		private static readonly int s_iMaxFrames = int.TryParse(System.Environment.GetEnvironmentVariable("PSM_FRAMES"), out int n) ? n : -1;

		// Not in the SDK: the host's frame counter (the touch replay's clock).
		internal static int FrameCount { get; private set; }

		public static void CheckEvents()
		{
			if (s_iMaxFrames >= 0 && FrameCount >= s_iMaxFrames)
			{
				Console.WriteLine("Host: run ended after " + FrameCount + " frames");
				System.Environment.Exit(0);
			}
			FrameCount++;
		}
	}

	public static class SystemParameters
	{
		public static string Language { get { return System.Environment.GetEnvironmentVariable("PSM_LANGUAGE") ?? "en-US"; } }
	}

	public static class Shell
	{
		public struct Action
		{
			public string Url;

			public static Action BrowserAction(string url) { return new Action { Url = url }; }
		}

		/// <summary>
		/// Only prints the URL, where the SDK's Shell.Execute opens it in the browser.
		/// </summary>
		public static void Execute(ref Action action)
		{
			Console.WriteLine("Shell: open " + action.Url);
		}
	}
}
