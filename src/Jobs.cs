/*
 * A lockable resource that jobs take and release, and the job states, including two error states.
 */
namespace HillsOfGloryPSM
{
    public interface IConcurrencyResource
    {
        bool Available { get; }
        bool Lock(AbstractJob effect);
        bool Unlock(AbstractJob effect);
    }

    public enum JobState
    {
        E_IDLE = 0,
        E_RUNNING = 1,
        E_WAITING_DEPENDENCY = 2,
        E_ERROR_DEPENDENCY = 3,
        E_ERROR = 4,
    }
}
