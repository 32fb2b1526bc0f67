/*
 * Files each standard-pool wave that has at least one unit group in a two-level map keyed by
 * difficulty and then wave type, and also under a fresh global id in the shared by-id dictionary.
 * WavesManager.LaunchWave later picks at random from the list found at one difficulty and type.
 */
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
    public class StandardWavesPoolLoader : WavesPoolLoader
    {

        Dictionary<int, Dictionary<string, List<WaveConfig>>> m_oWaveConfigMap;

        public StandardWavesPoolLoader(Dictionary<int, Dictionary<string,List<WaveConfig>>> oWaveConfigMap, Dictionary<int, WaveConfig> oWaveConfigById)
            : base("Pool", oWaveConfigById)
        {
            m_oWaveConfigMap = oWaveConfigMap;
        }
        public override void RegisterWaveConfig(WaveConfig oWaveConfig)
        {
            if (oWaveConfig.m_oUnitGroupList.Count > 0)
            {
                oWaveConfig.m_iWaveConfigId = WavesManager.s_iWaveConfigNumber;
                
                if (!m_oWaveConfigMap.ContainsKey(oWaveConfig.m_iWaveDifficulty))
                {
                    m_oWaveConfigMap.Add(oWaveConfig.m_iWaveDifficulty, new Dictionary<string, List<WaveConfig>>());
                }
                if (!m_oWaveConfigMap[oWaveConfig.m_iWaveDifficulty].ContainsKey(oWaveConfig.m_sWaveType))
                    m_oWaveConfigMap[oWaveConfig.m_iWaveDifficulty].Add(oWaveConfig.m_sWaveType, new List<WaveConfig>());
                // Waves with the same difficulty and type pile up in one list, giving LaunchWave
                // more candidates, while each still gets its own id.
                m_oWaveConfigMap[oWaveConfig.m_iWaveDifficulty][oWaveConfig.m_sWaveType].Add(oWaveConfig);

                m_oWaveConfigById.Add(WavesManager.s_iWaveConfigNumber++, oWaveConfig);
            }

        }



    }
}
