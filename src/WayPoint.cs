/*
 * Plain data for a waypoint: a centre, a radius, a shoot-spot flag and a shooting type, with no
 * behaviour.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class WayPoint
	{
		public Vector2	m_vCenter;
		public float	m_fRadius;
		public bool		m_bShootSpot;
		public int		m_iShootingType;
	};

};
