/*
 * Models a destructible bunker. LoadMissionBunker reads the bunker's tile, position, hit points,
 * antenna point and two sets of four-point zones from an XML mission file, and it has to run
 * before any damage or healing because both of those redraw the tile. HitBunker and HealBunker
 * change the hit points, pass the life fraction to an optional gauge and pick one of four damage
 * animations through DisplayRightState. Each hit also starts an impact effect at a random point in
 * the impact zones. A random point is drawn by first choosing a quad weighted by its area, using
 * running sums built at load time, and then sampling inside that quad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core.Input;
using System.Xml;
using System.Globalization;
namespace HillsOfGloryPSM
{
    /// <summary>
    /// Holds the four corners of a zone as read from the mission file. The sampler depends on their
    /// order: point 0 is the origin, points 1 and 3 give the two edge directions, and point 2 is
    /// the opposite corner.
    /// </summary>
    public class QuadZone
    {
        public Vector2[] m_oPointList = new Vector2[4];
        public QuadZone() { }
    }

    public class BunkerController : Renderable, IDisposable
    {
        /// <summary>
        /// When set, every hit calls PrintInfo.
        /// </summary>
        static bool s_bDisplayBunkerInfo = false;

        /// <summary>
        /// Damage animations run from most damaged at index 0 to intact at index 3, and
        /// DisplayRightState indexes into them by remaining health.
        /// </summary>
        static string[] s_sBunkerStateName = { "DamageState4", "DamageState3", "DamageState2", "DamageState1" };
        static int s_iNbBunkerState = 4;

        /// <summary>
        /// Number of bunker impact tiles the constructor reserves with the explosions manager.
        /// </summary>
        static int s_iNbImpactMax = 5;

        private int m_iCurrentHitPoint;
        private int m_iMaxHitPoint;
        private WWIIMap m_pWWIIMap;
        private int m_itNextImpact;
        /// <summary>
        /// Null until LoadMissionBunker creates it from the scene's tile bank.
        /// </summary>
        private BaseAnimatedTile m_pBunkerTile;
        private string m_sBunkerTileName;
        private Vector2 m_vAntennaPosition;
        private Vector2 m_vCenterPosition;
        private List<QuadZone> m_oShootZone;
        private List<QuadZone> m_oImpactZone;
        private LifeGauge m_pLifeGauge;
        private Scene m_pScene;
        private ExplosionsManager m_pExplosionManager;
        private bool m_bFrozen;
        private TimeManager m_oTime;
        private int m_iPreviousAnim;
        private List<DynamicImpactTile> m_oBunkerImpacts = new List<DynamicImpactTile>();
        /// <summary>
        /// Running area totals, one per shoot zone and in the same order as the zone list; the last
        /// entry is the total area that scales the random draw.
        /// </summary>
        private List<float> m_oShootZoneSumArea = new List<float>();
        private List<float> m_oImpactZoneSumArea = new List<float>();

        public BunkerController(WWIIMap pWWIIMap, Scene pScene)
        {
            m_pWWIIMap = pWWIIMap;
            m_pExplosionManager = pWWIIMap.GetExplosionsManager();
            m_pScene = pScene;
            m_iPreviousAnim = -1;
            m_oTime = new TimeManager();

            // Stays at 100 until LoadMissionBunker replaces it with the file's hp_max.
            m_iMaxHitPoint = m_iCurrentHitPoint = 100;

            // Reserves the tiles under the "IMPACT_Bunker" name that AddImpact later starts.
            m_pExplosionManager.ReserveImpactTile("IMPACT_Bunker", "DefaultAnimation", s_iNbImpactMax, false, eRenderingPoolOperationType.ePoolOperationsProjector, true);
        }

        public void Dispose()
        {
            m_oShootZone.Clear();
            m_oShootZoneSumArea.Clear();
        }

        public Vector3 GetPosition()
        {
            // Before a mission is loaded there is no tile, so the origin is returned.
            if (m_pBunkerTile != null)
            {
                return m_pBunkerTile.GetPosition();
            }
            else
            {
                return Vector3.Zero;
            }
        }

        public void Update()
        {
            if (!m_bFrozen) {
            }
        }

        public override void Display()
        {
            if (m_pBunkerTile != null) m_pBunkerTile.Display();
        }

        public void SetLifeGauge(LifeGauge pLifeGauge)
        {
            m_pLifeGauge = pLifeGauge;
        }

        public override float GetSortValue()
        {
            return 0f;
        }

        public float GetLifePerc()
        {
            // Negative hit points count as zero; otherwise the result is current over max, so 40
            // of 160 gives 0.25.
            float fPerc = m_iCurrentHitPoint <= 0 ? 0f : (float)m_iCurrentHitPoint / (float)m_iMaxHitPoint;
            return fPerc;
        }

        public void HitBunker(int iDamage)
        {
            // Hit points are not clamped here and can go below zero; GetLifePerc and
            // DisplayRightState both treat a negative value as zero.
            m_iCurrentHitPoint -= iDamage;
            if (m_pLifeGauge != null) m_pLifeGauge.SetPercentage(GetLifePerc());

            if (s_bDisplayBunkerInfo) PrintInfo();
            // Needs the tile created by LoadMissionBunker, just as AddImpact needs the loaded
            // impact zones.
            DisplayRightState();
            AddImpact();
        }

        public void HealBunker(int iHeal)
        {
            // Healing is capped at the maximum, which also keeps DisplayRightState's index within
            // the four states.
            m_iCurrentHitPoint += iHeal;
            if (m_iCurrentHitPoint > m_iMaxHitPoint)
            {
                m_iCurrentHitPoint = m_iMaxHitPoint;
            }

            // Uses the gauge's no-effect setter, unlike the damage path in HitBunker.
            if (m_pLifeGauge != null) m_pLifeGauge.SetPercentageWithoutEffect(GetLifePerc());

            DisplayRightState();
        }

        public void LoadMissionBunker(ResourceInfo oFileInfo)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(oFileInfo.GetFullPath());

            XmlAttributeCollection attributesInList;

            float fPosX = 0f, fPosY = 0f;

            XmlNodeList xmlNodesBunker = doc.GetElementsByTagName("Bunker");
            // Each Bunker element overwrites the tile, position and hit points, so when there are
            // several the last one wins.
            foreach (XmlNode pBunkerNode in xmlNodesBunker)
            {
                attributesInList = pBunkerNode.Attributes;
                m_sBunkerTileName = attributesInList["resource"].Value;
                m_pBunkerTile = m_pScene.GetTilesBank().CreateTilesByIdentifier(m_sBunkerTileName, false) as BaseAnimatedTile;

                fPosX = float.Parse(attributesInList["PositionX"].Value, CultureInfo.InvariantCulture);
                fPosY = float.Parse(attributesInList["PositionY"].Value, CultureInfo.InvariantCulture);
                Vector3 vPos = new Vector3(fPosX, fPosY, 0f);
                m_pBunkerTile.SetPosition(vPos);
                // The center is the position offset by half the tile size in X and Y.
                Vector3 vCenterPos = vPos + new Vector3(m_pBunkerTile.GetSize() * 0.5f, 0f);
                m_vCenterPosition = new Vector2(vCenterPos.X, vCenterPos.Y);
                m_iMaxHitPoint = int.Parse(attributesInList["hp_max"].Value);
                // Loading restores full health before the matching intact animation is chosen.
                m_iCurrentHitPoint = m_iMaxHitPoint;

                DisplayRightState();
            }

            xmlNodesBunker = doc.GetElementsByTagName("Antenna");
            foreach (XmlNode pAntennaNode in xmlNodesBunker)
            {
                attributesInList = pAntennaNode.Attributes;
                fPosX = float.Parse(attributesInList["PositionX"].Value, CultureInfo.InvariantCulture);
                fPosY = float.Parse(attributesInList["PositionY"].Value, CultureInfo.InvariantCulture);
            }
            // Takes the coordinates of the last Antenna element. With none, fPosX and fPosY still
            // hold the last Bunker position, or zero if there was no Bunker either.
            m_vAntennaPosition = new Vector2(fPosX, fPosY);

            xmlNodesBunker = doc.GetElementsByTagName("ShootZone");
            List<QuadZone> oShootZones = new List<QuadZone>();
            foreach (XmlNode pShootZoneNode in xmlNodesBunker)
            {
                int iIndex = 0;
                QuadZone pQuad = new QuadZone();
                // Only Point children are read, in document order, into the four slots. Fewer than
                // four leaves the remaining corners at zero; more than four runs past the array
                // and throws.
                foreach (XmlNode pPoint in pShootZoneNode)
                {
                    if (pPoint.Name == "Point")
                    {
                        attributesInList = pPoint.Attributes;
                        fPosX = float.Parse(attributesInList["PositionX"].Value, CultureInfo.InvariantCulture);
                        fPosY = float.Parse(attributesInList["PositionY"].Value, CultureInfo.InvariantCulture);

                        Vector2 vPos = new Vector2(fPosX, fPosY);

                        pQuad.m_oPointList[iIndex] = vPos;
                        ++iIndex;
                    }
                }

                oShootZones.Add(pQuad);
            }

            m_oShootZone = oShootZones;
            // Builds the running area totals that GetPosStartPower samples against.
            SetZoneFromPointsList(m_oShootZone, m_oShootZoneSumArea);

            oShootZones = new List<QuadZone>();
            xmlNodesBunker = doc.GetElementsByTagName("ImpactZone");
            // Impact zones are parsed the same way and feed AddImpact.
            foreach (XmlNode pShootZoneNode in xmlNodesBunker)
            {
                int iIndex = 0;
                QuadZone pQuad = new QuadZone();
                foreach (XmlNode pPoint in pShootZoneNode)
                {
                    if (pPoint.Name == "Point")
                    {
                        attributesInList = pPoint.Attributes;
                        fPosX = float.Parse(attributesInList["PositionX"].Value, CultureInfo.InvariantCulture);
                        fPosY = float.Parse(attributesInList["PositionY"].Value, CultureInfo.InvariantCulture);

                        Vector2 vPos = new Vector2(fPosX, fPosY);

                        pQuad.m_oPointList[iIndex] = vPos;
                        ++iIndex;
                    }
                }

                oShootZones.Add(pQuad);
            }

            m_oImpactZone = oShootZones;
            SetZoneFromPointsList(m_oImpactZone, m_oImpactZoneSumArea);

        }

        /// <summary>
        /// Appends one running total per quad, splitting each quad along the 0–2 diagonal into
        /// triangles (0,1,2) and (0,2,3). For two quads of area 10 and 30 the list becomes [10,
        /// 40].
        /// </summary>
        public void SetZoneFromPointsList(List<QuadZone> oQuadList, List<float> oZoneSumArea)
        {
            float fSumArea = 0f;
            for (int iZone = 0; iZone < oQuadList.Count; ++iZone)
            {
                float fArea = ComputeTriangleArea(oQuadList[iZone].m_oPointList[0],
                                                 oQuadList[iZone].m_oPointList[1],
                                                 oQuadList[iZone].m_oPointList[2])
                                   + ComputeTriangleArea(oQuadList[iZone].m_oPointList[0],
                                                 oQuadList[iZone].m_oPointList[2],
                                                 oQuadList[iZone].m_oPointList[3]);

                fSumArea += fArea;
                oZoneSumArea.Add(fSumArea);
            }
        }

        public Vector2 GetCenterPosition()
        {
            return m_vCenterPosition;
        }

        /// <summary>
        /// Uses Heron's formula in the product form sqrt((a+b+c)(-a+b+c)(a-b+c)(a+b-c))/4 over the
        /// three side lengths. A 3-4-5 triangle gives sqrt(12·6·4·2)/4 = 24/4 = 6.
        /// </summary>
        public float ComputeTriangleArea(Vector2 vPoint1, Vector2 vPoint2, Vector2 vPoint3)
        {
            float a = (vPoint2 - vPoint1).Length();
            float b = (vPoint3 - vPoint2).Length();
            float c = (vPoint3 - vPoint1).Length();

            float fResult = (float)System.Math.Sqrt((a + b + c) * (-a + b + c) * (a - b + c) * (a + b - c)) / 4f;

            return fResult;
        }

        public void Start()
        {
            // Start and Stop toggle the frozen flag together with the timer.
            m_oTime.Start();
            m_bFrozen = false;
        }

        public void Stop()
        {
            m_oTime.Stop();
            m_bFrozen = true;
        }

        public int GetCurrentHitPoint()
        {
            return m_iCurrentHitPoint;
        }

        public int GetMaxHitPoint()
        {
            return m_iMaxHitPoint;
        }

        public Vector2 GetPosStartPower()
        {
            // Returns a random point in the shoot zones, weighted by zone area.
            return GetRandomPointInZone(m_oShootZone, m_oShootZoneSumArea);
        }

        public void AddImpact()
        {
            Vector2 vPos = GetRandomPointInZone(m_oImpactZone, m_oImpactZoneSumArea);

            m_pExplosionManager.StartImpact("IMPACT_Bunker", vPos, false);
        }

        /// <summary>
        /// Picks a quad with probability proportional to its area, then draws a point from that
        /// quad by rejection sampling.
        /// </summary>
        public Vector2 GetRandomPointInZone(List<QuadZone> oQuadList, List<float> oZoneSumArea)
        {
            Random pRandGenerator = new Random();
            // Draws a value in [0, total area). An empty sum list makes the index -1 and throws.
            float fRand = (float)(oZoneSumArea[oZoneSumArea.Count - 1] * pRandGenerator.NextDouble());

            int iCurrentIndex = 0;
            // Stops at the first running total above the draw. With totals [10, 40], a draw of 25
            // skips 10 and selects quad 1.
            foreach (float fSum in oZoneSumArea)
            {
                if (fSum > fRand)
                {
                    break;
                }

                ++iCurrentIndex;
            }

            // Covers the case where no total exceeds the draw and the loop runs past the end.
            if (iCurrentIndex >= oQuadList.Count)
            {
                iCurrentIndex = oQuadList.Count - 1;
            }

            Vector2 vOrigin = oQuadList[iCurrentIndex].m_oPointList[0];
            Vector2 vUDir = oQuadList[iCurrentIndex].m_oPointList[1] - vOrigin;
            Vector2 vVDir = oQuadList[iCurrentIndex].m_oPointList[3] - vOrigin;
            Vector2 vDiagonal = oQuadList[iCurrentIndex].m_oPointList[2] - vOrigin;

            Vector2 vRez;
            Vector2 vToOpposite;

            // Repeats until the candidate lies on point 0's side of the line that passes through
            // point 2 perpendicular to the 0–2 diagonal.
            do
            {
                float fRandU = (float)(pRandGenerator.NextDouble());
                float fRandV = (float)(pRandGenerator.NextDouble());

                // The candidate can fall anywhere in the parallelogram spanned by the two edges
                // from point 0.
                vRez = vOrigin + fRandU * vUDir + fRandV * vVDir;

                vToOpposite = oQuadList[iCurrentIndex].m_oPointList[2] - vRez;

            } while (vDiagonal.Dot(vToOpposite) < 0f);

            return vRez;
        }

        public bool IsDestroyed()
        {
            // Zero or negative hit points count as destroyed.
            return m_iCurrentHitPoint <= 0;
        }

        public void Serialize(UserSettings pGameModeDictionary)
        {
        }

        public void Restore(UserSettings pGameModeDictionary)
        {
        }

        public void DisplayRightState()
        {
            // Negative hit points are treated as zero when computing the index.
            int iHitDelt = (m_iCurrentHitPoint < 0) ? 0 : m_iCurrentHitPoint;
            float fCurrentPerc = (float)(s_iNbBunkerState - 1) * (float)iHitDelt / (m_iMaxHitPoint);

            // The index is the ceiling of 3 × hp / max. With max 100: hp 100 gives 3
            // (DamageState1), hp 50 gives 1.5 → 2 (DamageState2), and hp 1 gives 0.03 → 1
            // (DamageState3).
            int iCurrentIndex = (int)System.Math.Ceiling(fCurrentPerc);

            if (m_iPreviousAnim != -1 && m_iPreviousAnim != iCurrentIndex)
            {
            }

            m_iPreviousAnim = iCurrentIndex;

            // A destroyed bunker always shows the most damaged state, index 0.
            if (IsDestroyed())
            {
                m_pBunkerTile.PlayAnimation(s_sBunkerStateName[0], null);
            }
            else
            {
                m_pBunkerTile.PlayAnimation(s_sBunkerStateName[iCurrentIndex], null);
            }
        }

        public void PrintInfo()
        {
        }
    }
}
