using Sce.PlayStation.Core;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
	/// <summary>
	/// Stats for one power level. PowerLevelParameters keeps one of these per level in a list.
	/// </summary>
	public struct LevelDescription
	{
		public float m_fDamage;
		public float m_fDuration;
		public float m_fReloadTime;
	}

	public struct ProjectileDesc
	{
		public ProjectileType eType; // bomb, bullet, instant
		public float fVelocity; // pixels per second
		public float fLifetime; // second
		public float fMinScale;
		public float fMaxScale;
		public float fMaxScaleCoeff;
		public string sTileNameProjectile;	// name of tile that represent the bullet
		public string sTileNameExplosion; // name of tile that represent the explosion
		public string sTileNameBunkerShoot; // name of tile that represent the shoot on bunker
		public string sTileNameShadow;
		public string sExplosionSound;
        public bool bShowShadow;
	};

	/// <summary>
	/// pTilesBank is a reference, so copies of a PropDesc share the same bank.
	/// </summary>
	public struct PropDesc
	{
        public int iUniqueId;
        public string sTileId;
        public TilesBank pTilesBank;
        public EHittable eType;
        public Vector2 vPosition;
        public float fZAngleRad;
        public int iMaxHitPoint;
        public int iNumStates;
        public float fFramerateMultiplier;
        public float fOpacity;
        public float fScale;
        public float fRotation;
	};


    public struct PowerLevelParameters
    {
        /// <summary>
        /// This is a struct holding a List, so copies share one list. Editing the levels through
        /// one copy changes them in all.
        /// </summary>
        public List<LevelDescription> m_oDescForeachLvL;
        public float m_fDPSIncrease;
    };
}
