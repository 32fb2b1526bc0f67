namespace HillsOfGloryPSM
{
	// PSM entry point: creates the game and runs its loop.
	public static class AppMain
	{
		/// <summary>
		/// Static so code such as Atlas reaches the graphics device through it.
		/// </summary>
		public static HillsOfGlory application;

		public static void Main(string[] args)
		{
			application = new HillsOfGlory();
			application.Run();
		}
	}
}
