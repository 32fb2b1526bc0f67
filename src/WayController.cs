/*
 * Holds one path, for a given difficulty and unit type, as waypoints loaded from XML, and picks
 * random targets inside a waypoint's circle. Each instance takes the next id from a static
 * counter, which ResetCounter sets back to zero.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	// structure that describes a way for a unit

	public class WayController : IDisposable // derived from the structure WayDesc
	{
		private int	m_iDifficulty;
		
		private EHittable m_eUnitType;
		
		private int m_iWayId;
		
		private static int s_iNbWay;
		
		private List<WayPoint> m_oWayPointsList = new List<WayPoint>();
			
		// external interface functions
		public WayController (int iDifficulty, EHittable eUnitType)
		{
			m_iDifficulty = iDifficulty;
			m_eUnitType = eUnitType;
			
			m_iWayId = s_iNbWay++;
		}// initializes an instance
		
		public void Dispose() // removes any known instance
		{
			m_oWayPointsList.Clear();
		}
		
		public bool LoadWay (XmlNode pElem)// extracts the description form a xml node
		{
			foreach (XmlNode pWayPoint in pElem.SelectNodes("WayPoints/WayPoint"))
			{
				WayPoint hWayPoint = new WayPoint ();
				
				// Coordinates and radius parse with the invariant culture, so the XML needs dot
				// decimals; ShootingType uses the current culture. A missing attribute makes
				// .Value throw.
				hWayPoint.m_vCenter.X = float.Parse ((pWayPoint.Attributes["PositionX"]).Value, CultureInfo.InvariantCulture);
				hWayPoint.m_vCenter.Y = float.Parse ((pWayPoint.Attributes["PositionY"]).Value, CultureInfo.InvariantCulture);
				hWayPoint.m_fRadius = float.Parse ((pWayPoint.Attributes["RadiusArea"]).Value, CultureInfo.InvariantCulture);
				hWayPoint.m_iShootingType = 0;

				hWayPoint.m_iShootingType = int.Parse ((pWayPoint.Attributes["ShootingType"]).Value);
				m_oWayPointsList.Add (hWayPoint);
			}
			// A 0 shooting type on the first waypoint becomes 1, making it a shooting spot; any
			// other value is kept.
			if (m_oWayPointsList.Count > 0)
			{
				if (m_oWayPointsList[0].m_iShootingType == 0)
				{
					m_oWayPointsList[0].m_iShootingType = 1;
				}
			}

			return true;
		}

		public int GetNumberOfWayPoints() // returns the number of way points
		{
			return (m_oWayPointsList.Count);
		}
		
		public bool IsShootSpot (int iWayPointIndex) // tells an unit can shoot from this point
		{
			return m_oWayPointsList[iWayPointIndex].m_iShootingType > 0;
		}
		
		public int GetShootingType (int iWayPointIndex)
		{
			return m_oWayPointsList[iWayPointIndex].m_iShootingType;
		}
		
		public bool InitTargetPosition (ref Vector2 vTargetPosition, int iAimedWayPointIndex, Vector2 vCurrentPosition ) // initializes the target position from the vector position of director to unit
		{			
			// Indexes past the end clamp to the last waypoint. With no waypoints the index becomes
			// -1 and the list access throws.
			if (iAimedWayPointIndex >= m_oWayPointsList.Count)
				iAimedWayPointIndex = m_oWayPointsList.Count-1;
			
			WayPoint pAimedWayPoint= m_oWayPointsList[iAimedWayPointIndex];
			Vector2 NearDir = vCurrentPosition - pAimedWayPoint.m_vCenter ;

			Random pRandomizer = new Random();
			float fAngle = (float) (pRandomizer.NextDouble() * 2 * (float) Math.PI); 
			float fRad = pAimedWayPoint.m_fRadius * (float) pRandomizer.NextDouble();

			// The angle and the radius fraction are each uniform, so points cluster toward the
			// centre. For centre (100, 50), radius 10 and draws 0.25 and 0.5, the angle is π/2 and
			// the radius 5, giving a target of about (100, 55).
			vTargetPosition = new Vector2 (fRad * (float) (Math.Cos (fAngle)), fRad * (float) (Math.Sin (fAngle))) + pAimedWayPoint.m_vCenter;
			return true;
		}
		
		public int GetWayId ()
		{
			return m_iWayId;
		}
		
		public static void ResetCounter()
		{
			s_iNbWay = 0;
		}
	}
}
