/*
 * An empty manager class: it has no fields, and its constructor does nothing.
 */
namespace HillsOfGloryPSM
{
	public class BonusManager
	{
		public BonusManager()
		{
		}
	};
};
