/*
 * Log categories by subsystem and output channels by severity or target, numbered from 0.
 */
namespace HillsOfGloryPSM
{
    public enum LogCategory
    {
        E_CORE = 0,
        E_INPUT = 1,
        E_LOADING = 2,
        E_GAMEPLAY = 3,
        E_MENU = 4,
    }

    public enum LogChannel
    {
        E_DEFAULT = 0,
        E_WARNING = 1,
        E_ERROR = 2,
        E_SCREEN = 3,
    }
}
