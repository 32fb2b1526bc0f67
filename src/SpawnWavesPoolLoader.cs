/*
 * Files each spawn-pool wave that has at least one unit group by its difficulty alone, and also
 * under a fresh global id in the shared by-id dictionary. Both dictionaries are passed in and
 * filled in place, so WavesManager sees the results directly.
 */
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
    public class SpawnWavesPoolLoader : WavesPoolLoader
    {
        Dictionary<int, List<WaveConfig>> m_oSpawnWaveConfigMap;

        public SpawnWavesPoolLoader(Dictionary<int, List<WaveConfig>> oWaveConfigMap, Dictionary<int, WaveConfig> oWaveConfigById)
            : base("SpawnPool", oWaveConfigById)
        {
            m_oSpawnWaveConfigMap = oWaveConfigMap;
        }
        public override void RegisterWaveConfig(WaveConfig oWaveConfig)
        {
            if (oWaveConfig.m_oUnitGroupList.Count > 0)
            {
                // The id is read before the post-increment below, so the id stored on the config
                // equals its key in m_oWaveConfigById.
                oWaveConfig.m_iWaveConfigId = WavesManager.s_iWaveConfigNumber;

                if (!m_oSpawnWaveConfigMap.ContainsKey(oWaveConfig.m_iWaveDifficulty))
                    m_oSpawnWaveConfigMap.Add(oWaveConfig.m_iWaveDifficulty, new List<WaveConfig>());
                
                m_oSpawnWaveConfigMap[oWaveConfig.m_iWaveDifficulty].Add(oWaveConfig);

                m_oWaveConfigById.Add(WavesManager.s_iWaveConfigNumber++, oWaveConfig);
                
            }

        }



    }
}
