/*
 * Runs a level's scripted sequence of enemy waves. LoadWaveFile fills the wave pools through both
 * loaders, LoadMissionWays builds way controllers grouped by unit type and way difficulty, and
 * LoadMissionWaveSequence reads the ordered triggers. Each unpaused Update advances the running
 * WaveControllers and disposes finished ones; when none remain, the next trigger fires its event
 * and launches a random config from the matching pool. Named events go to registered callbacks,
 * and the "Jump" callback rewinds the trigger cursor to a random StartLoop position.
 * s_iWaveConfigNumber is a static id counter shared with the loaders and reset by Clean.
 */
using System.Xml;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
    public class WavesManager : System.IDisposable
    {
        public delegate void CallBackWaveEvent(string sWaveName);
        
        // Objects Gestion

        Dictionary<EHittable, Dictionary<int, List<WayController>>> m_oWayList = new Dictionary<EHittable, Dictionary<int, List<WayController>>>();
        /// <summary>
        /// Standard pool, keyed by difficulty and then wave type, filled by StandardWavesPoolLoader
        /// and read by LaunchWave.
        /// </summary>
        Dictionary<int, Dictionary<string, List<WaveConfig>>> m_oWaveConfigMap = new Dictionary<int, Dictionary<string, List<WaveConfig>>>();
        /// <summary>
        /// Spawn pool keyed by difficulty alone, filled by SpawnWavesPoolLoader and read by
        /// LaunchSpawnWave.
        /// </summary>
        Dictionary<int, List<WaveConfig>> m_oSpawnWaveConfigMap = new Dictionary<int, List<WaveConfig>>();

        /// <summary>
        /// Ordered triggers of the level; NextWave walks them with m_oCurrentWave as the cursor.
        /// </summary>
        List<WaveTriggerConfig> m_oTriggerWaveMap = new List<WaveTriggerConfig>();
        /// <summary>
        /// Both trigger waves and spawn waves land here, and NextWave runs only once this list is
        /// empty.
        /// </summary>
        List<WaveController> m_oWavesLaunched = new List<WaveController>();

        /// <summary>
        /// Shared by both loaders, so ids are unique across the two pools.
        /// </summary>
        Dictionary<int, WaveConfig> m_oWaveConfigById = new Dictionary<int, WaveConfig>();
        Dictionary<int, WayController> m_oWayControllerById = new Dictionary<int, WayController>();

        Dictionary<string,List<CallBackWaveEvent>> m_oListeners = new Dictionary<string, List<CallBackWaveEvent>>();

        WWIIMap m_pWWIIMap;

        /// <summary>
        /// Index of the next trigger to launch; Jump can move it backwards.
        /// </summary>
        private int m_oCurrentWave;
        /// <summary>
        /// Counts launches since the sequence was loaded and is never rewound by Jump;
        /// GetProgression reads it.
        /// </summary>
        private int m_iCurrentWave;
        /// <summary>
        /// Positions in m_oTriggerWaveMap of the triggers whose event is "StartLoop", the targets
        /// Jump picks from.
        /// </summary>
        private List<int> m_oStartLoops = new List<int>();

        bool m_bPause;

        public static int s_iWaveConfigNumber;

        public WavesManager(WWIIMap pWWIIMap)
        {
            m_pWWIIMap = pWWIIMap;
            m_bPause = false;
        }

        public void Dispose()
        {
            Clean();
        }

        /// <summary>
        /// Drops the level state (triggers, running waves, ways) but keeps the wave pools and the
        /// listeners, so a new level can reuse the loaded pools.
        /// </summary>
        public void CleanLevel()
        {
            m_oTriggerWaveMap.Clear();
            m_oStartLoops.Clear();

            // Each running wave is stopped before it is disposed.
            foreach (WaveController pWaveController in m_oWavesLaunched)
            {
                pWaveController.Stop();
                pWaveController.Dispose();
            }
            m_oWavesLaunched.Clear();
            m_oWayList.Clear();

            m_oWayControllerById.Clear();
            WayController.ResetCounter();
        }

        /// <summary>
        /// Clearing m_oWaveConfigById together with resetting the counter to 0 keeps the next
        /// load's id Add calls from hitting an existing key.
        /// </summary>
        public void Clean()
        {
            CleanLevel();
            m_oWaveConfigMap.Clear();
            m_oWaveConfigById.Clear();

            s_iWaveConfigNumber = 0;
        }

        /// <summary>
        /// Nothing prevents duplicates: a callback added twice is invoked twice.
        /// </summary>
        public void ListenEvent(string sEventName, CallBackWaveEvent oCallBack)
        {
            if (!m_oListeners.ContainsKey(sEventName))
                m_oListeners.Add(sEventName, new List<CallBackWaveEvent>());
            m_oListeners[sEventName].Add(oCallBack);
        }
                

        public void LaunchToOneListener(string sName, CallBackWaveEvent oValue)
        {
            if (oValue != null)
                oValue(sName);
        }

        /// <summary>
        /// Unknown event names are ignored, and null callbacks are skipped by LaunchToOneListener;
        /// callbacks for one name run in the order they were added.
        /// </summary>
        public void LaunchEvent(string sEventName)
        {
            if (m_oListeners.ContainsKey(sEventName))
            {
                foreach (CallBackWaveEvent oValue in m_oListeners[sEventName])
                {
                    LaunchToOneListener(sEventName, oValue);
                }
            }
        }


        public void Update()
        {
            if (!m_bPause)
                ManageWaves();
        }

        /// <summary>
        /// Iterates over a copy so finished controllers can be removed from m_oWavesLaunched
        /// mid-loop. If two waves finish in the same call, both are removed and the next trigger
        /// launches in that same call.
        /// </summary>
        public void ManageWaves()
        {
            foreach (WaveController pWaveController in new List<WaveController>(m_oWavesLaunched))
            {
                if (pWaveController.IsFinished())
                {
                    pWaveController.Dispose();
                    m_oWavesLaunched.Remove(pWaveController);
                }
                else
                {
                    pWaveController.Update();
                }
            }

            if (m_oWavesLaunched.Count == 0)
            {
                NextWave();
            }
        }

        public void DisplayPoolDebug()
        {

        }

        public void DisplayWayDebug()
        {

        }

        /// <summary>
        /// Both counters advance before LaunchWave, so a Jump fired by the trigger's event inside
        /// LaunchWave sets the cursor last and is not overwritten.
        /// </summary>
        public void NextWave()
        {
            if (m_oCurrentWave < m_oTriggerWaveMap.Count)
            {
                WaveTriggerConfig oTrigger = m_oTriggerWaveMap[m_oCurrentWave];
                m_oCurrentWave++;
                m_iCurrentWave++;
				LaunchWave(oTrigger);
            }

        }

        /// <summary>
        /// The event fires before the pool lookup, so it fires even when no config matches. On an
        /// early return nothing is added to m_oWavesLaunched, so the next Update calls NextWave
        /// again and the trigger is effectively skipped.
        /// </summary>
        public void LaunchWave(WaveTriggerConfig oWaveTriggerConfig)
        {
            if (oWaveTriggerConfig.m_sEventTriggered != null || oWaveTriggerConfig.m_sEventTriggered != string.Empty)
            {
                LaunchEvent(oWaveTriggerConfig.m_sEventTriggered);
            }

            if (!m_oWaveConfigMap.ContainsKey(oWaveTriggerConfig.m_iWaveDifficulty)) return;
            if (!m_oWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty].ContainsKey(oWaveTriggerConfig.m_sType)) return;
            int iNumberOfPossibleWaves = m_oWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty][oWaveTriggerConfig.m_sType].Count;
            if (iNumberOfPossibleWaves == 0) return;

            System.Random oRand = new System.Random();
            // Random.Next() is non-negative, so the modulo lands in [0, n): with n = 3 and Next()
            // = 10 the index is 1.
            int iChosenConfigIndex = iNumberOfPossibleWaves == 1 ? 0 : oRand.Next() % iNumberOfPossibleWaves;

            // Trigger waves pass a way difficulty of 0, whereas LaunchSpawnWave passes the
            // trigger's own value.
            WaveController oWaveController = new WaveController(m_pWWIIMap.GetCharactersManager(), m_oWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty][oWaveTriggerConfig.m_sType][iChosenConfigIndex], m_pWWIIMap, 0);

            oWaveController.Start();
            m_oWavesLaunched.Add(oWaveController);
        }

        /// <summary>
        /// Returns null when the difficulty has no spawn configs. The chosen config is the pool's
        /// own instance, so the way difficulty written onto its unit groups stays on it for later
        /// launches. The returned wave also holds back NextWave until it finishes.
        /// </summary>
        public WaveController LaunchSpawnWave(SpawnWaveTriggerConfig oWaveTriggerConfig)
        {
            if (!m_oSpawnWaveConfigMap.ContainsKey(oWaveTriggerConfig.m_iWaveDifficulty)) return null;
            int iNumberOfPossibleWaves = m_oSpawnWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty].Count;
            if (iNumberOfPossibleWaves == 0) return null;

            System.Random oRand = new System.Random();
            int iChosenConfigIndex = iNumberOfPossibleWaves == 1 ? 0 : oRand.Next() % iNumberOfPossibleWaves;

            for (int aL = 0; aL < m_oSpawnWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty][iChosenConfigIndex].m_oUnitGroupList.Count; ++aL)
            {
                m_oSpawnWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty][iChosenConfigIndex].m_oUnitGroupList[aL].m_iWayDifficulty = oWaveTriggerConfig.m_iWayDifficulty;
            }

            WaveController oWaveController = new WaveController(m_pWWIIMap.GetCharactersManager(), m_oSpawnWaveConfigMap[oWaveTriggerConfig.m_iWaveDifficulty][iChosenConfigIndex], m_pWWIIMap, oWaveTriggerConfig.m_iWayDifficulty);

            oWaveController.Start();
            m_oWavesLaunched.Add(oWaveController);

            return oWaveController;
        }

        /// <summary>
        /// Returns a copy, so callers may modify the list without touching the registry; it is
        /// empty when nothing matches.
        /// </summary>
        public List<WayController> GetAllWays(EHittable eUnitType, int iWayDifficulty)
        {
            if (m_oWayList.ContainsKey(eUnitType))
            {
                if (m_oWayList[eUnitType].ContainsKey(iWayDifficulty))
                {
                    return new List<WayController>(m_oWayList[eUnitType][iWayDifficulty]);
                }
            }
            return new List<WayController>();
        }

        public void SetPause(bool bPause)
        {
            m_bPause = bPause;
        }

        public WayController GetWayById(int iWayId)
        {
            if (m_oWayControllerById.ContainsKey(iWayId))
            {
                return m_oWayControllerById[iWayId];
            }
            else return null;
        }

        public WaveConfig GetWaveConfigById(int iWaveConfigId)
        {
            if (m_oWaveConfigById.ContainsKey(iWaveConfigId))
            {
                return m_oWaveConfigById[iWaveConfigId];
            }
            else return null;
        }

        /// <summary>
        /// Each trigger is worth an equal share, and only the first running wave's progress counts.
        /// With 4 triggers, m_iCurrentWave = 2 and the running wave at 0.5, the result is 0.25 +
        /// 0.25 × 0.5 = 0.375. With no triggers it is 1, and before any launch it is 0.
        /// </summary>
        public float GetProgression()
        {
            int iTotalWaveTriggerConfig = m_oTriggerWaveMap.Count;

            if (iTotalWaveTriggerConfig == 0) return 1.0f;

            float fTotalPerWave = 1.0f / iTotalWaveTriggerConfig;

            float fCurrentPart = (m_iCurrentWave > 0 ? m_iCurrentWave - 1 : 0) * fTotalPerWave;
            float fWaveProgression = m_oWavesLaunched.Count > 0 ? m_oWavesLaunched[0].GetProgression() : m_iCurrentWave > 0 ? 1.0f : 0.0f;

            return fCurrentPart + fTotalPerWave * fWaveProgression;
        }

        public void Start()
        {
            SetPause(false);
            for (int aL = 0; aL != m_oWavesLaunched.Count; aL++)
            {
                m_oWavesLaunched[aL].Start();
            }
        }

        public void Stop()
        {
            SetPause(true);
            for (int aL = 0; aL != m_oWavesLaunched.Count; aL++)
            {
                m_oWavesLaunched[aL].Stop();
            }

        }

        /// <summary>
        /// Removes triggers from the end backwards up to and including the first one whose event is
        /// "EndTuto". Events [A, EndTuto, B, C] become [A]. Without an "EndTuto" trigger, or with
        /// an empty list, the index drops below 0 and the list throws ArgumentOutOfRangeException.
        /// </summary>
        public void TruncateNextWaves()
        {
            int iNbWaves = m_oTriggerWaveMap.Count;
            iNbWaves--;
            while (m_oTriggerWaveMap[iNbWaves].m_sEventTriggered != "EndTuto")
            {
                m_oTriggerWaveMap.RemoveAt(iNbWaves--);
            }
            m_oTriggerWaveMap.RemoveAt(iNbWaves--);
        }


        /// <summary>
        /// True only when no wave is running and the cursor has passed the last trigger.
        /// </summary>
        public bool IsFinished()
        {
            return (m_oWavesLaunched.Count <= 0 && m_oCurrentWave == m_oTriggerWaveMap.Count);
        }

        public WWIIMap GetWWIIMap()
        {
            return m_pWWIIMap;
        }

        /// <summary>
        /// Both loaders read the same document, under WavesSettings/Pool and
        /// WavesSettings/SpawnPool, and each call appends to the existing pools.
        /// </summary>
        public void LoadWaveFile(ResourceInfo oWaveFileInfo)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(oWaveFileInfo.GetFullPath());

            StandardWavesPoolLoader pPoolLoader = new StandardWavesPoolLoader(m_oWaveConfigMap, m_oWaveConfigById);
            pPoolLoader.LoadWavesPool(oDoc);

            SpawnWavesPoolLoader pSpawnPoolLoader = new SpawnWavesPoolLoader(m_oSpawnWaveConfigMap, m_oWaveConfigById);
            pSpawnPoolLoader.LoadWavesPool(oDoc);
        }

        /// <summary>
        /// Because CleanLevel also empties the triggers and StartLoop positions, this must run
        /// before LoadMissionWaveSequence, or the sequence just loaded is wiped.
        /// </summary>
        public void LoadMissionWays(ResourceInfo oLevelFileInfo)
        {
            CleanLevel();

            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(oLevelFileInfo.GetFullPath());

            LoadMissionWays(oDoc);
        }

        /// <summary>
        /// Triggers are appended rather than replaced, and both counters restart at 0 so the
        /// sequence begins from its first trigger.
        /// </summary>
        public void LoadMissionWaveSequence(ResourceInfo oLevelFileInfo)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(oLevelFileInfo.GetFullPath());
            LoadMissionWaves(oDoc);
            ListenEvent("Jump", new CallBackWaveEvent(Jump));

            m_oCurrentWave = 0;
            m_iCurrentWave = 0;
        }

        public void LoadMissionWaves(XmlNode hRoot)
        {
            foreach (XmlNode pWaveSeqNode in hRoot.SelectNodes("Level/Waves/Wave"))
            {
                WaveTriggerConfig oPendingWaveConfig;
                // The struct is not created with new, so the compiler requires every field to be
                // set on each path before the Add; a missing Difficulty or Type makes .Value
                // throw.
                oPendingWaveConfig.m_iWaveDifficulty = int.Parse(pWaveSeqNode.Attributes["Difficulty"].Value);
                oPendingWaveConfig.m_sType = pWaveSeqNode.Attributes["Type"].Value;
                if (pWaveSeqNode.Attributes["Event"] != null)
                {
                    oPendingWaveConfig.m_sEventTriggered = pWaveSeqNode.Attributes["Event"].Value;
                }
                else
                {
                    oPendingWaveConfig.m_sEventTriggered = "";
                }
                m_oTriggerWaveMap.Add(oPendingWaveConfig);
                
            }

            // Records the position of each StartLoop trigger so Jump can send the cursor back
            // there.
            foreach(WaveTriggerConfig oEntry in m_oTriggerWaveMap){
				if (oEntry.m_sEventTriggered == "StartLoop")
				{
					m_oStartLoops.Add(m_oTriggerWaveMap.IndexOf(oEntry));
				}
			}
        }

        /// <summary>
        /// Ways whose LoadWay fails are disposed and never registered. Each successful way's
        /// GetWayId must be unique, or the Add to m_oWayControllerById throws.
        /// </summary>
        public void LoadMissionWays(XmlNode hRoot)
        {
            int iWayDifficulty = 0;
            foreach (XmlNode pWaySettingsNode in hRoot.SelectNodes("Level/WaySettings/Way"))
            {

                iWayDifficulty = int.Parse(pWaySettingsNode.Attributes["WayDifficulty"].Value);
                EHittable eUnitType = m_pWWIIMap.GetCharactersManager().GetUnitTypeFromString(pWaySettingsNode.Attributes["Unit"].Value);

                WayController pWayController = new WayController(iWayDifficulty, eUnitType);
                bool bSuccess = pWayController.LoadWay(pWaySettingsNode);
                if (bSuccess)
                {
                    if (!m_oWayList.ContainsKey(eUnitType))
                    {
                        m_oWayList.Add(eUnitType, new Dictionary<int, List<WayController>>());
                    }
                    if (!m_oWayList[eUnitType].ContainsKey(iWayDifficulty))
                        m_oWayList[eUnitType].Add(iWayDifficulty, new List<WayController>());
                    m_oWayList[eUnitType][iWayDifficulty].Add(pWayController);

                    m_oWayControllerById.Add(pWayController.GetWayId(), pWayController);
                }
                else
                {
                    pWayController.Dispose();
                }
            }

        }

        public void Serialize(UserSettings pGameModeDictionary)
        {

        }

        public void Restore(UserSettings pGameModeDictionary)
        {

        }
        

        /// <summary>
        /// Called from LaunchEvent while a trigger whose event is "Jump" is launching, so the
        /// StartLoop trigger itself is the next one launched. With [W0, W1 StartLoop, W2, W3 Jump],
        /// W1 runs again once W3 finishes. Integer modulo by zero throws when no StartLoop trigger
        /// exists.
        /// </summary>
        public void Jump(string sEventName)
        {
            System.Random oRand = new System.Random();
            int iIndexJump = oRand.Next() % m_oStartLoops.Count;
            m_oCurrentWave = m_oStartLoops[iIndexJump];
        }

    }

}
