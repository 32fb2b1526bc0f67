/*
 * Turns each Wave node under WavesSettings plus the pool name into a WaveConfig with its unit
 * groups, then hands it to the subclass's RegisterWaveConfig, which decides how it is filed. The
 * caller supplies the by-id dictionary, so several loaders can fill one id space.
 */
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
    public abstract class WavesPoolLoader
    {

        protected string m_sWavesPoolName;
        protected Dictionary<int, WaveConfig> m_oWaveConfigById;
        public abstract void RegisterWaveConfig(WaveConfig oWaveConfig);

        public WavesPoolLoader(string sWavesPoolName, Dictionary<int, WaveConfig> oWaveConfigById)
        {
			m_sWavesPoolName = sWavesPoolName;
            m_oWaveConfigById = oWaveConfigById;
        }
        public void LoadWavesPool(XmlNode hRoot)
        {
            // The path is relative to hRoot, so for a whole XmlDocument, WavesSettings must be the
            // root element.
            foreach (XmlNode pWaveNode in hRoot.SelectNodes("WavesSettings/" + m_sWavesPoolName + "/Wave"))
            {
                WaveConfig pWaveConfig = new WaveConfig();

                // Waves without a Difficulty are skipped. Duration, Number and UnitType have no
                // such check, so a missing one makes .Value throw.
                if (pWaveNode.Attributes["Difficulty"] == null)
                    continue;

                pWaveConfig.m_iWaveDifficulty = int.Parse(pWaveNode.Attributes["Difficulty"].Value);
                if(pWaveNode.Attributes["WaveType"] != null)
                {
                    pWaveConfig.m_sWaveType = pWaveNode.Attributes["WaveType"].Value;
                }
                // The invariant culture makes a value such as 2.5 parse the same on every locale.
                pWaveConfig.m_fDuration = float.Parse(pWaveNode.Attributes["Duration"].Value, CultureInfo.InvariantCulture);

                foreach (XmlNode pUnitNode in pWaveNode.SelectNodes("UnitGroup"))
                {
                    UnitGroupConfig pUnitGroupConfig = new UnitGroupConfig();
                    float fDelay = 0.0f;

                    int iNumber = 0;

                    iNumber = int.Parse(pUnitNode.Attributes["Number"].Value);
                    // Negative counts clamp to 0, and such groups are then left out below.
                    pUnitGroupConfig.m_iNumber = iNumber >= 0 ? iNumber : 0;

                    iNumber = 0;
                    if (pUnitNode.Attributes["WayDifficulty"] != null)
                        iNumber = int.Parse(pUnitNode.Attributes["WayDifficulty"].Value);
                    pUnitGroupConfig.m_iWayDifficulty = iNumber >= 0 ? iNumber : 0;

                    if (pUnitNode.Attributes["Delay"] == null)
                    {
                        pUnitGroupConfig.m_fDelay = 0.0f;
                    }
                    else
                    {
                        pUnitGroupConfig.m_fDelay = float.Parse(pUnitNode.Attributes["Delay"].Value, CultureInfo.InvariantCulture);
                    }

                    if (pUnitNode.Attributes["Duration"] == null)
                    {
                        // Without its own Duration, a group runs for the rest of the wave: a wave
                        // of 30 with a delay of 5 gives 25.
                        pUnitGroupConfig.m_fDuration = pWaveConfig.m_fDuration - pUnitGroupConfig.m_fDelay;
                    }
                    else
                    {
                        pUnitGroupConfig.m_fDuration = float.Parse(pUnitNode.Attributes["Duration"].Value, CultureInfo.InvariantCulture);
                    }

                    pUnitGroupConfig.m_sUnitType = pUnitNode.Attributes["UnitType"].Value;
                    // A wave whose groups all have zero units ends with an empty list, which both
                    // RegisterWaveConfig implementations ignore.
                    if (pUnitGroupConfig.m_iNumber > 0)
                    {
                        pWaveConfig.m_oUnitGroupList.Add(pUnitGroupConfig);
                    }
                }

                RegisterWaveConfig(pWaveConfig);
            }
        }



    }
}
