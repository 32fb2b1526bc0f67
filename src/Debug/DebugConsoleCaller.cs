namespace HillsOfGloryPSM.Debug
{
	//! The game's debug console caller: each <Command Function> of assets/data/DebugConsole.xml names one of its methods.
	public class DebugConsoleCaller : IDebugConsoleCaller
	{
		/// <summary>
		/// Init and Term are empty; this caller keeps no state of its own.
		/// </summary>
		public void Init()
		{
		}

		public void Term()
		{
		}

		// Traces the fingers on screen (DebugTouchProcessing), or stops tracing them
		public void SwitchTouchDebug()
		{
			AppMain.application.Input.SwitchTouchDebug();
		}
	}
}
