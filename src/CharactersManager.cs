/*
 * Owns the enemy units on screen and the unit templates they are built from. LoadUnitType parses a
 * waves XML file into named UnitTypeConfig templates and per-category class properties, and
 * reserves each distinct tile ID once. SpawnCharacter looks up a template by name, builds the
 * matching controller, places it on its way controller's first target and files it by its
 * EHittable value. Every Update gives each unit the seconds elapsed since the previous update and
 * drops any unit whose Update returns true. Pause and freeze calls are forwarded to all units, and
 * the IncreasePV wave event raises every template's hit points.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core.Input;
using System.Globalization;
using System.Xml;

namespace HillsOfGloryPSM
{
    public class CharactersManager : Renderable, IDisposable {

        /// <summary>
        /// Both constructors take the per-type unit lists from the map and register the unit type
        /// names. Only the second records a file for LoadUnitType; with the first, LoadUnitFile has
        /// to supply one.
        /// </summary>
        public CharactersManager(TilesBank pTilesBank, WWIIMap pWWIIMap)
        {
            m_pTilesBank = pTilesBank;
            m_pWWIIMap = pWWIIMap;
            m_oScreenCharacters = pWWIIMap.GetHittables();
            m_oTime = new TimeManager();
            m_bIsFreezedByBonus = false;
            m_bIsFreezed = false;
            m_bHasRestoredGame = false;
            m_pBonusManager = null;

            // Soldier and Officer share E_HITTABLE_FIRST, so CreateCharacter turns both into a
            // SoldierController.
            m_oUnitTypeMapping["Soldier"] = EHittable.E_HITTABLE_FIRST;
            m_oUnitTypeMapping["Officer"] = EHittable.E_HITTABLE_FIRST;
            m_oUnitTypeMapping["Tank"] = EHittable.E_HITTABLE_CHAR_TANK;
            m_oUnitTypeMapping["Truck"] = EHittable.E_HITTABLE_CHAR_TRUCK;

            Init();
        }

        public CharactersManager(string sPathFileToLoad, TilesBank pTilesBank, WWIIMap pWWIIMap)
        {
            m_pTilesBank = pTilesBank;
            m_pWWIIMap = pWWIIMap;
            m_oScreenCharacters = pWWIIMap.GetHittables();
            m_pBonusManager = null;
            m_bIsFreezed = false;
            m_bIsFreezedByBonus = false;
            m_oFileToLoad = new ResourceInfo(sPathFileToLoad);
            m_oTime = new TimeManager();

            m_oUnitTypeMapping["Soldier"] = EHittable.E_HITTABLE_FIRST;
            m_oUnitTypeMapping["Officer"] = EHittable.E_HITTABLE_FIRST;
            m_oUnitTypeMapping["Tank"] = EHittable.E_HITTABLE_CHAR_TANK;
            m_oUnitTypeMapping["Truck"] = EHittable.E_HITTABLE_CHAR_TRUCK;

            Init();
        }

        public void Dispose()
        {
            // Disposes each unit in the first three per-type lists before clearing that list.
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Dispose();
                }

                m_oScreenCharacters[iType].Clear();
            }

            m_oUnitTypeList.Clear();
        }

        public void Init() 
        {
            // Resets the count of hit point increases already applied.
            m_iPVIncrease = 0;
            m_bDancing = false;
            m_pSoundEngine = AppMain.application.GetSoundEngine();
            // Subscribes IncreaseConfigsHitPoints to the waves manager's IncreasePV event.
            m_pWWIIMap.GetWavesManager().ListenEvent("IncreasePV", new WavesManager.CallBackWaveEvent(IncreaseConfigsHitPoints));
        }

        public void Update(bool bDancing = false, bool bStay = false)
        {

            // Start only sets this flag; restarting all the units happens here, once, on the next
            // update.
            if (m_bHasRestoredGame)
            {
                StartAllChar();
                m_bHasRestoredGame = false;
            }

            UpdateAliveCharacters();
        }

        /// <summary>
        /// A null sorts before any non-null value and two nulls compare equal; otherwise the order
        /// comes from CharacterController.Compare.
        /// </summary>
        private static int CompareCharacters( HittableObject x, HittableObject  y)
        {
            if (x == null) {
               if (y == null) {
                  return 0;
               } else {
                   return -1;
               }
            } else {
               if (y == null) {
                  return 1;
               } else {
                  return (x as CharacterController).Compare(y as CharacterController);
               }
            }
        }


        public void UpdateAliveCharacters()
        {
            // Reads the elapsed time and then swaps in a fresh timer, so each update measures only
            // the time since the previous one. At 60 updates per second, each unit receives about
            // 0.0167 s.
            float fTimeElapsed = m_oTime.GetTimeElapsedInSeconds();
            m_oTime = new TimeManager();

            for (int iType = 0; iType < 3; ++iType)
            {
                // Iterates over a copy so that finished units can be removed from the live list
                // inside the loop without breaking enumeration.
                foreach (CharacterController pContr in new List<HittableObject>(m_oScreenCharacters[iType]))
                {
                    // A unit whose Update returns true is disposed and removed.
                    if (pContr.Update(fTimeElapsed))
                    {
                        pContr.Dispose();
                        m_oScreenCharacters[iType].Remove(pContr);
                    }
                }
            }
        }

        /// <summary>
        /// Draws list by list, so every unit in list 0 is drawn before any unit in list 1.
        /// </summary>
        public override void Display()
        {
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Display();
                }
            }
        }

        public void DisplayDebug()
        {

        }

        /// <summary>
        /// Pauses the manager's timer and every unit; Restart resumes this same timer rather than
        /// creating a new one.
        /// </summary>
        public void Stop()
        {
            m_bIsFreezed = true;
            m_oTime.Stop();

            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Stop();
                }
            }
        }

        public override float GetSortValue()
        {
            return 0f;
        }

        public void Restart()
        {
            m_bIsFreezed = false;
            m_oTime.Resume();
          
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Restart();
                }
            }
        }

        public List<List<HittableObject>> GetOnScreenCharacters()
        {
            return m_oScreenCharacters;
        }

        public CharacterController CreateCharacter(UnitTypeConfig pUnitType)
        {
            CharacterController pController;

            // Only the three mapped types produce a controller. Any other EHittable, including
            // E_HITTABLE_NONE from an unknown type string, returns null.
            switch(pUnitType.m_eUnitType) {
                case EHittable.E_HITTABLE_FIRST:
                    pController = new SoldierController(m_pWWIIMap, m_pTilesBank, pUnitType);
                    break;
                case EHittable.E_HITTABLE_CHAR_TANK:
                    // LoadUnitType builds tank templates as TankTypeConfig, so this cast yields
                    // the tank-specific settings.
                    TankTypeConfig pTankType = pUnitType as TankTypeConfig; 
                    pController = new TankController(m_pWWIIMap, m_pTilesBank, pTankType);
                    break;
                case EHittable.E_HITTABLE_CHAR_TRUCK:
                    pController = new TruckController(m_pWWIIMap, m_pTilesBank, pUnitType);
                    break;
                default:
                    pController = null;
                    return null;
            } 

            return pController;
        }

        public CharacterController SpawnCharacter(UnitGroupConfig pUnitGroupConfig)
        {
            // A template name that is unknown, or was rejected at load, yields null instead of a
            // unit.
            if (!m_oUnitTypeList.ContainsKey(pUnitGroupConfig.m_sUnitType))
            {
                return null;
            }

            UnitTypeConfig pUnitTypeConfig = m_oUnitTypeList[pUnitGroupConfig.m_sUnitType];
            CharacterController pUnit = CreateCharacter(pUnitTypeConfig);
            pUnit.SetWayController(pUnitGroupConfig.m_pWayController);

            // InitTargetPosition receives the starting position by ref and can change it before
            // Init places the unit there.
            Vector2 vFirstPosition = pUnit.GetPosition();
            pUnitGroupConfig.m_pWayController.InitTargetPosition(ref vFirstPosition,0, pUnit.GetPosition());
            pUnit.Init(vFirstPosition);

            // Units are filed under the integer value of their EHittable type; only lists 0 to 2
            // are updated, drawn, stopped and counted.
            m_oScreenCharacters[(int)pUnitTypeConfig.m_eUnitType].Add(pUnit);

            return pUnit;
        }

        /// <summary>
        /// Each IncreasePV event adds iPVIncreaseForEndless × (events so far + 1) to every
        /// template, so the increments grow linearly. With a step of 10, hit points go 100 → 110 →
        /// 130 → 160.
        /// </summary>
        public void IncreaseConfigsHitPoints(string sWaveEventName)
        {

            foreach (UnitTypeConfig pConfig in m_oUnitTypeList.Values)
            {
                pConfig.m_iHitPoint += WWIIEnum.iPVIncreaseForEndless * (m_iPVIncrease + 1);
            }

            m_iPVIncrease++;
        }

        /// <summary>
        /// Falls back to E_HITTABLE_FIRST for an unknown name, unlike GetUnitTypeFromString, which
        /// returns E_HITTABLE_NONE.
        /// </summary>
        public EHittable GetUnitTypeFromUnitGroupConfig(UnitGroupConfig pUnitGroupConfig)
        {
            if (!m_oUnitTypeList.ContainsKey(pUnitGroupConfig.m_sUnitType)) {
                return EHittable.E_HITTABLE_FIRST;
            }

            return m_oUnitTypeList[pUnitGroupConfig.m_sUnitType].m_eUnitType;
        }

        public void LoadUnitFile( ResourceInfo oFileInfo )
        {
            // LoadUnitType reads the file from this field, so the field is set first.
            m_oFileToLoad = oFileInfo;
            LoadUnitType();
        }

        /// <summary>
        /// Counts only the first three per-type lists.
        /// </summary>
        public int GetCharacterCount()
        {
            int iResult = 0;
            for (int iType = 0; iType < 3; ++iType)
            {
                iResult += m_oScreenCharacters[iType].Count;
            }
            return iResult;
        }

        public EHittable GetUnitTypeFromString(string sUnitType)
        {
            // Any string other than the four names registered by the constructors maps to
            // E_HITTABLE_NONE.
            if (m_oUnitTypeMapping.ContainsKey(sUnitType)) {
                return m_oUnitTypeMapping[sUnitType];
            }
            else {
                return EHittable.E_HITTABLE_NONE;
            }
        }

        public void LoadUnitType()
        {
            CultureInfo pCulture = CultureInfo.InvariantCulture;

            XmlDocument pDoc = new XmlDocument();
            pDoc.Load(m_oFileToLoad.GetFullPath());

            // Each UnitTypes node is one unit category. Its Type attribute selects the EHittable
            // value, and its UnitType children are the named templates.
            XmlNodeList xmlNodesElem = pDoc.SelectNodes("WavesSettings/WaveUnitTypes/UnitTypes");

            foreach (XmlNode pUnitTypeNode in xmlNodesElem)
            {
                var sUnitType = pUnitTypeNode.Attributes["Type"].Value;
                EHittable eSoldierType = GetUnitTypeFromString(sUnitType);

                UnitClassPropertiesDesc pClassPropertiesDesc = new UnitClassPropertiesDesc();
                
                //Damage
                XmlNodeList xmlNodesDamages = pUnitTypeNode.SelectNodes("UnitClassProperties/DamageStates/DamageState");
                // Thresholds are kept in document order, and DamageState nodes without
                // hp_ratio_min are skipped.
                foreach (XmlNode pDamage in xmlNodesDamages)
                {
                    float fCurrentDamage = 0f;
                    if (pDamage.Attributes["hp_ratio_min"] != null)
                    {
                        // Parsed with the invariant culture, so '.' is always read as the decimal
                        // separator.
                        fCurrentDamage = float.Parse(pDamage.Attributes["hp_ratio_min"].Value, CultureInfo.InvariantCulture.NumberFormat);
                        pClassPropertiesDesc.vDamagesThreshold.Add(fCurrentDamage);
                    }
                }

                XmlNodeList xmlNodesAngles = pUnitTypeNode.SelectNodes("UnitClassProperties/Positions/Position");
                foreach (XmlNode pDamage in xmlNodesAngles)
                {
                    float fCurrentAngle = 0f;
                    if (pDamage.Attributes["angle_min"] != null)
                    {
                        fCurrentAngle = float.Parse(pDamage.Attributes["angle_min"].Value, CultureInfo.InvariantCulture.NumberFormat);
                        pClassPropertiesDesc.vAnglesThresholdDeg.Add(fCurrentAngle);
                    }
                }

                UnitClassProperties pClassProperties = new UnitClassProperties(m_pTilesBank, pClassPropertiesDesc);
                // Class properties are stored under the category string, and tank turret
                // properties under the same string plus "_Turret".
                m_oUnitClassPropertiesMap[sUnitType] = pClassProperties;

                UnitClassProperties pTurretProperties = null;
                if (eSoldierType == EHittable.E_HITTABLE_CHAR_TANK)
                {
                    //load turret properties
                     xmlNodesAngles = pUnitTypeNode.SelectNodes("UnitClassProperties/TurretPositions/Position");
                     // The descriptor is reused for the turret: its damage thresholds are kept,
                     // while its angle list is emptied and refilled from TurretPositions.
                     pClassPropertiesDesc.vAnglesThresholdDeg.Clear();
                     foreach (XmlNode pDamage in xmlNodesAngles)
                     {
                         float fCurrentAngle = 0f;
                         if (pDamage.Attributes["angle_min"] != null)
                         {
                             fCurrentAngle = float.Parse(pDamage.Attributes["angle_min"].Value, CultureInfo.InvariantCulture.NumberFormat);
                             pClassPropertiesDesc.vAnglesThresholdDeg.Add(fCurrentAngle);
                         }
                     }

                     String sTurretPropertiesName = sUnitType + "_Turret";
                     pTurretProperties = new UnitClassProperties(m_pTilesBank, pClassPropertiesDesc);
                     m_oUnitClassPropertiesMap[sTurretPropertiesName] = pTurretProperties;
                }


                //Unit templates
                xmlNodesElem = pUnitTypeNode.SelectNodes("UnitType");

                // xmlNodesElem was reassigned just above, but the outer foreach already holds the
                // enumerator of the original UnitTypes list, so the outer loop is unaffected.
                foreach (XmlNode pDataNode in xmlNodesElem)
                {
                    UnitTypeConfig pConfig;

                    if (eSoldierType == EHittable.E_HITTABLE_CHAR_TANK)
                    {
                        pConfig = new TankTypeConfig();

                        //Tank properties
                        XmlNodeList xmlNodesTank = pDataNode.SelectNodes("TankProperties");
                        // Only the first TankProperties node is read; without one, the turret
                        // offset and tile ID keep their defaults.
                        if (xmlNodesTank.Count > 0)
                        {
                            XmlNode pTankNode = xmlNodesTank[0];
                            (pConfig as TankTypeConfig).m_vTurretOffset.X = float.Parse(pTankNode.Attributes["offset_x"].Value, CultureInfo.InvariantCulture.NumberFormat);
                            (pConfig as TankTypeConfig).m_vTurretOffset.Y = float.Parse(pTankNode.Attributes["offset_y"].Value, CultureInfo.InvariantCulture.NumberFormat);
                            String sTurretTileID = pTankNode.Attributes["turret_tileID"].Value;
                            if (sTurretTileID != null)
                            {
                                (pConfig as TankTypeConfig).m_sTurretTileID = sTurretTileID;

                                // m_pAnimatedTileProviders serves as a set of tile IDs already
                                // reserved, so each ID reserves its 100 tiles only once, however
                                // many templates share it.
                                if (!m_pAnimatedTileProviders.ContainsKey((pConfig as TankTypeConfig).m_sTurretTileID))
                                {
                                    m_pAnimatedTileProviders.Add((pConfig as TankTypeConfig).m_sTurretTileID, null);
                                    m_pTilesBank.ReserveTilesByIdentifier((pConfig as TankTypeConfig).m_sTurretTileID, 100, true);
                                }
                            }
                        }

                        (pConfig as TankTypeConfig).m_pTurretClassProperties = pTurretProperties;

                    }
                    else
                    {
                        pConfig = new UnitTypeConfig();
                    }

                    pConfig.m_pClassProperties = pClassProperties;

                    // speed, lastSpotShootFrequency, hp and shootDamage are optional and keep the
                    // config's defaults when absent.
                    if (pDataNode.Attributes["speed"] != null)
                    {
                        pConfig.m_fSpeed = float.Parse(pDataNode.Attributes["speed"].Value, CultureInfo.InvariantCulture.NumberFormat);
                    }

                    if (pDataNode.Attributes["lastSpotShootFrequency"] != null)
                    {
                        pConfig.m_fLastSpotShootFrequency = float.Parse(pDataNode.Attributes["lastSpotShootFrequency"].Value, CultureInfo.InvariantCulture.NumberFormat);
                    }

                    if (pDataNode.Attributes["hp"] != null)
                    {
                        pConfig.m_iHitPoint = int.Parse(pDataNode.Attributes["hp"].Value);
                    }

                    if (pDataNode.Attributes["shootDamage"] != null)
                    {
                        pConfig.m_iShootDamage = int.Parse(pDataNode.Attributes["shootDamage"].Value);
                    }

                    // tileID, soundID and name are read without a null check, so a missing one
                    // throws when .Value is read on the null attribute.
                    pConfig.m_sTileID = pDataNode.Attributes["tileID"].Value;

                    if (!m_pAnimatedTileProviders.ContainsKey(pConfig.m_sTileID))
                    {
                        m_pAnimatedTileProviders.Add(pConfig.m_sTileID, null);
                        m_pTilesBank.ReserveTilesByIdentifier(pConfig.m_sTileID, 100, true);
                    }

                    pConfig.m_sSoundID = pDataNode.Attributes["soundID"].Value;
                    pConfig.m_eUnitType = eSoldierType;
                    String sConfigName = pDataNode.Attributes["name"].Value;

                    pConfig.m_sName = sConfigName;

                    // A template is kept only if it has positive speed, shot frequency and hit
                    // points, non-negative damage and a non-empty name; for example, hp="0" drops
                    // it silently.
                    var bAddCreature = pConfig.m_fSpeed > 0 &&
                          pConfig.m_fLastSpotShootFrequency > 0 &&
                          pConfig.m_iHitPoint > 0 &&
                          pConfig.m_iShootDamage >= 0 &&
                          sConfigName != null && sConfigName != string.Empty;

                    if (bAddCreature)
                    {
                        // When a name repeats, the first template loaded is kept.
                        if (!m_oUnitTypeList.ContainsKey(sConfigName))
                        {
                            m_oUnitTypeList.Add(sConfigName, pConfig);
                        }
                    }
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
        /// Defers restarting every unit to the next Update call.
        /// </summary>
        public void Start()
        {
            m_bHasRestoredGame = true;
        }

        public void StartAllChar()
        {
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Restart();
                }
            }
        }

        public void FreezeAllCharacters()
        {
            // Bonus freezing is tracked separately from the pause flag set by Stop and Restart,
            // and it is what IsFreezedByBonus reports.
            m_bIsFreezedByBonus = true;
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.Freeze();
                }
            }
        }

        public void UnFreezeAllCharacters()
        {
            m_bIsFreezedByBonus = false;
            for (int iType = 0; iType < 3; ++iType)
            {
                foreach (CharacterController pContr in m_oScreenCharacters[iType])
                {
                    pContr.UnFreeze();
                }
            }
        }

        public bool IsFreezedByBonus()
        {
            return m_bIsFreezedByBonus;
        }

        public void SetBonusManager(BonusManager pBonusManager)
        {
            m_pBonusManager = pBonusManager;
        }

        /// <summary>
        /// Keys are the tile IDs already reserved in the tiles bank; the values are always null
        /// here.
        /// </summary>
        private Dictionary<String, String> m_pAnimatedTileProviders = new Dictionary<String, String>();
        /// <summary>
        /// Templates by name, filled by LoadUnitType and read by SpawnCharacter.
        /// </summary>
        private Dictionary<String, UnitTypeConfig> m_oUnitTypeList = new  Dictionary<String, UnitTypeConfig>();
        /// <summary>
        /// One list of units per EHittable index; the constructors replace this empty list with the
        /// map's.
        /// </summary>
        private List<List<HittableObject>> m_oScreenCharacters = new List<List<HittableObject>>();
        private Dictionary<String, EHittable> m_oUnitTypeMapping = new Dictionary<String, EHittable>();
        private Dictionary<String, UnitClassProperties> m_oUnitClassPropertiesMap = new Dictionary<String, UnitClassProperties>();

        private bool m_bIsFreezedByBonus;

        private bool m_bIsFreezed;
        private bool m_bDancing;
        private ResourceInfo m_oFileToLoad;
        
        private WWIIMap m_pWWIIMap;
        private TilesBank m_pTilesBank;
        private SoundEngine m_pSoundEngine;
        private BonusManager m_pBonusManager;
        private bool m_bHasRestoredGame;

        private TimeManager m_oTime;
        /// <summary>
        /// Number of IncreasePV events handled so far, which scales the next increase.
        /// </summary>
        private int m_iPVIncrease = 0;
    }
}
