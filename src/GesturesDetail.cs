namespace HillsOfGloryPSM
{
	public static class GesturesDetail
	{
		//! Indices of the per-power use counters that WWIILevel saves (FireballsCount, CrushCount...).
		public enum ePower
		{
			/// <summary>
			/// These values are counter indices; inserting one shifts every saved counter after it.
			/// </summary>
			ePowerFire = 0,
			ePowerExplosion,
			ePowerWater,
			ePowerWind,
			ePowerElectricity,
			ePowerEarthquake,
		};
	}
}
