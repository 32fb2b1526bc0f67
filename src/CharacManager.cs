using System.Collections.Generic;

using Sce.PlayStation.Core;


namespace HillsOfGloryPSM
{
    //! CharacManager handles a list of Charac simple structure
    //! stored in the class as pointer to Charac.
    //! Each Charac are referenced thanks to a string which the user
    //! can define its meaning.
    //!
    //! @ingroup aup_fw_uttools
    public class CharacManager
    {
        private Dictionary<string, Charac> m_oCharacMap = new Dictionary<string, Charac>();

        public CharacManager()
        {
        }

        // use the pair
        public CharacManager(List<KeyValuePair<string, float>> oValueList)
        {
            m_oCharacMap = new Dictionary<string, Charac>();

            // A name repeated in the list makes Dictionary.Add throw ArgumentException, unlike
            // AddCharac.
            foreach(KeyValuePair<string, float> keyValuePair in oValueList)
            	m_oCharacMap.Add(keyValuePair.Key,new Charac(keyValuePair.Value));
        }

        public Charac AddCharac(string sName, float fValue)
        {
 			// An existing name keeps its Charac and its current ratio. Only the base value is
 			// replaced, and the stored instance is returned.
 			if(m_oCharacMap.ContainsKey(sName))
            {
                m_oCharacMap[sName].SetBaseValue(fValue);
            }
            else
            {
                m_oCharacMap.Add(sName,new Charac(fValue));
            }

            return m_oCharacMap[sName];
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException. SetRatio, SetBaseValue and GetValue go
        /// through the map the same way.
        /// </summary>
        public Charac GetCharac(string sName)
        {
            return m_oCharacMap[sName];
        }

        /// <summary>
        /// Every ratio goes back to 1.0, and base values are kept.
        /// </summary>
        public void ResetRatio()
        {

            foreach (Charac charac in m_oCharacMap.Values)
                charac.ResetRatio();
        }

        public void SetRatio(string sName,float fRatio)
        {
            GetCharac(sName).SetRatio(fRatio);
        }

        public void SetBaseValue(string sName, float fValue)
        {
            GetCharac(sName).SetBaseValue(fValue);
        }

        public float GetValue(string sName)
        {
            return m_oCharacMap[sName].GetValue();
        }
        
        
        public void Dispose()
        {
        }
    }

}
