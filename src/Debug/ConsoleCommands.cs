/*
 * Contracts for the debug console: a caller with paired Init and Term calls, and a loader that
 * returns success and hands back console command data.
 */
using System.Collections.Generic;
using System.Diagnostics;
using HillsOfGloryPSM.Collections;
using HillsOfGloryPSM.Debug;

namespace HillsOfGloryPSM.Debug
{
    public interface IDebugConsoleCaller
    {

        void Init();


        void Term();


    }

    public interface IDebugConsoleSettingsLoader
    {
        bool LoadConsoleSettings(out List<ConsoleCommandData> commandData);
    }
}
