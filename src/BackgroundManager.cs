namespace HillsOfGloryPSM
{
	// The scene's layer of buildings, drawn by WWIILevel over the renderer's pools.
	// No level of this game places buildings: the map's background is WWIIBackGround, drawn by WWIIMap.
	public class BackgroundManager
	{
		/// <summary>
		/// Has no body; calling it draws nothing.
		/// </summary>
		public void Display()
		{
		}
	}
}
