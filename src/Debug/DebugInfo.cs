using System;

namespace HillsOfGloryPSM.Debug
{
	//! Global debug hub: the debug console, the touch-trace lines and SLogger's debug channel.
	public static class DebugInfo
	{
		/// <summary>
		/// Stays null until a manager is assigned; console buttons dereference it when pressed.
		/// </summary>
		public static DebugConsoleManager DebugConsoleMan = null;
		public static DebugLines Lines = new DebugLines();

		public static void Log(string sMessage)
		{
			Console.WriteLine(sMessage);
		}
	}
}
