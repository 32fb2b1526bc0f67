using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{ 
	// represents a wave of the game.
	// A wave has a duration. It creates enemies according to its description.
	// there are several types of enemy (units, bombers etc.)
	// when all the defined enemies of al groups are killed, the wave stops
	
	
    public class WaveConfig
    {
        public float m_fDuration;

        public string m_sWaveType;

        public int m_iWaveConfigId;

        public int m_iWaveDifficulty;
        
        public List<UnitGroupConfig> m_oUnitGroupList = new List<UnitGroupConfig>();
    }
	
	public class WaveController : IDisposable // derived from the structure WaveDesc
	{
		private CharactersManager	m_pCharactersManager;			// instance to the pool of
		// enemies to be managed by this class
		private WaveConfig m_pWaveConfig;

 

		private float			m_fDuration;

		private bool			m_bIsFreezed;

		private bool			m_bRunning;
		
		private TimeManager		m_oBeginTime;
		
		private List<int>		m_oCurrentEnemiesIndex = new List<int>();
		private int				m_iOverrideWayDifficulty;
		
		private WWIIMap 	m_pWWIIMap;
			
		// external interface functions
		
		private static bool	s_bDisplayWaveInfos = true;

		public WaveController (CharactersManager pCharactersManager, WWIIMap pWWIIMap) 
			// instanciates one WAve with its manager of 
			// pool of enms and a description
		{
			m_pCharactersManager = pCharactersManager;
			m_pWaveConfig = null;
			m_fDuration = 0.0f;
			m_bIsFreezed = false;
			m_bRunning = false;
			m_pWWIIMap = pWWIIMap;
			
			m_oBeginTime = new TimeManager();
			m_oBeginTime.Stop();
			
		}
		public WaveController (CharactersManager pCharactersManager, WaveConfig pWaveConfig, WWIIMap pWWIIMap, int iWayDifficulty=0)
		// instanciates one WAve with its manager of 
		// pool of enms and a description
		{
			m_pCharactersManager = pCharactersManager;
			m_pWaveConfig = null;
			m_fDuration = 0.0f;
			m_bIsFreezed = false;
			m_bRunning = false;
			m_pWWIIMap = pWWIIMap;
			m_iOverrideWayDifficulty = iWayDifficulty;
			
			m_oBeginTime = new TimeManager();
			m_oBeginTime.Stop();

			SetWaveFromDesc(pWaveConfig);
		}		


		public void Dispose() // removes instance
		{
		}
		
		public void Update() // function to call by scene at pMachine->framePeriod() to do wave management
		{
			// Running is recomputed each frame. It stays true while any group reports unfinished
			// or the wave's duration has not elapsed.
			if ((m_bRunning == false) || (m_pWaveConfig == null))
				return ;
			
			int i = 0;
			m_bRunning = false;
			foreach (UnitGroupConfig group in m_pWaveConfig.m_oUnitGroupList)
			{
				m_bRunning |= !UpdateUnitGroup(group, i);
				i++;
			}
			
			m_bRunning |= (m_oBeginTime.GetTimeElapsedInSeconds() < m_pWaveConfig.m_fDuration);
		}
		
		/// <summary>
		/// Spawns at most one unit per call, spaced evenly: a duration of 10 with 5 units spawns
		/// after delay + 0, 2, 4, 6 and 8 seconds. Returns true once all units have spawned or once
		/// delay + duration has passed, even if some never spawned.
		/// </summary>
		public bool UpdateUnitGroup(UnitGroupConfig pUnitGroupConfig, int iIndexEnemy)
		{
		   double dt = m_oBeginTime.GetTimeElapsedInSeconds();
			
		   if (dt > pUnitGroupConfig.m_fDelay + pUnitGroupConfig.m_fDuration)
		   {
					 return true;
		   }
			
			float fGroupDuration = pUnitGroupConfig.m_fDuration / pUnitGroupConfig.m_iNumber; // -iNumber is the number of enms to be installed
			if (dt > pUnitGroupConfig.m_fDelay + fGroupDuration*m_oCurrentEnemiesIndex[iIndexEnemy])
			{			
				// Only a positive override replaces the group's way difficulty; the default 0
				// keeps it.
				if (m_iOverrideWayDifficulty > 0)
				{
				   UnitGroupConfig pConfigModif = pUnitGroupConfig;
				   pConfigModif.m_iWayDifficulty = m_iOverrideWayDifficulty;

					m_pCharactersManager.SpawnCharacter(pConfigModif);
				}
				else
				{
				    m_pCharactersManager.SpawnCharacter(pUnitGroupConfig);
				}
				m_oCurrentEnemiesIndex[iIndexEnemy]++;
			}
			
			return (m_oCurrentEnemiesIndex[iIndexEnemy] == pUnitGroupConfig.m_iNumber);

		}
		
		public float GetProgression() 
		{
			float prog = m_oBeginTime.GetTimeElapsedInSeconds() / m_pWaveConfig.m_fDuration;
			return  prog > 1.0f ? 1.0f: prog;
		}
		
		/// <summary>
		/// Also true before Start, since m_bRunning begins false.
		/// </summary>
		public bool IsFinished() // tells if the wave is finished
		{
			return (m_bRunning == false);
		}
		
		public void Start()
		{
			m_oBeginTime.Resume();
			m_bRunning = true;
		}
		
		public void Stop()
		{
			m_oBeginTime.Stop();
			m_bRunning = false;
		}
	
		public void SetWaveFromDesc(WaveConfig pWaveConfig)
		{
			Stop();
			m_pWaveConfig = pWaveConfig;
			UpdateWaveWays();
	
			for (int i=0; i<m_pWaveConfig.m_oUnitGroupList.Count; i++)
				m_oCurrentEnemiesIndex.Add(0);
		}
		
		/// <summary>
		/// Picks one random way per group, cached by unit type and way difficulty. An empty list is
		/// refilled from GetAllWays, stepping difficulty down to 0 until a list has ways. Each pick
		/// is removed, so groups sharing a key get different ways until the list runs out. vWays
		/// holds three types, so the unit type must cast to 0..2.
		/// </summary>
		public void UpdateWaveWays()
		{
			Dictionary<int, List<WayController>>[] vWays = new Dictionary<int, List<WayController>>[3];
			for (int type = 0; type < 3; ++type)
				vWays[type] = new Dictionary<int, List<WayController>>();
			
			foreach (UnitGroupConfig gp in m_pWaveConfig.m_oUnitGroupList)
			{
				EHittable type = m_pCharactersManager.GetUnitTypeFromUnitGroupConfig(gp);
				Dictionary<int, List<WayController>> vTypeWays = vWays[(int)type];
				
				if (!vTypeWays.ContainsKey(gp.m_iWayDifficulty))
					vTypeWays.Add(gp.m_iWayDifficulty, new List<WayController>());
				
				int level = gp.m_iWayDifficulty;
				while (vTypeWays[gp.m_iWayDifficulty].Count == 0 && level > -1)
				{
					vTypeWays[gp.m_iWayDifficulty] = m_pWWIIMap.GetWavesManager().GetAllWays(type, level);
					level --;
				}
				
				List<WayController> vAvailableWays = vTypeWays[gp.m_iWayDifficulty];
				if (vAvailableWays.Count == 0)
					continue;
				
				Random rd = new Random();
				
				int index = rd.Next() % vAvailableWays.Count;
				
				WayController pWay = vAvailableWays[index];
				vAvailableWays.RemoveAt(index);
				
				if (pWay == null) return;
				
				gp.m_pWayController = pWay;
			}
			
		}
		
		public void Serialize(UserSettings pGameModeDictionary, int iIndex)
		{
		}

		public void Restore(UserSettings pGameModeDictionary, int iIndex)
		{
		}
		
		public bool IsDisplayingInfo()
		{
		      return s_bDisplayWaveInfos;
		}
	}
}
