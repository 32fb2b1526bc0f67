namespace HillsOfGloryPSM
{
	// The result that a stage hands on to the next one (AbstractStage.Init(AbstractExitStage)).
	public abstract class AbstractExitStage
	{
	}
}
