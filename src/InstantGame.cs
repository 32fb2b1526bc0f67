namespace HillsOfGloryPSM
{
	public class InstantGame
	{

		public void Update()
		{
		}

	};
};
