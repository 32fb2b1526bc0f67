namespace HillsOfGloryPSM
{
	//! The six power slots of a team, in the order of WWIIEnum.oPowerTypeKey (gunman, artilleryman, logistician; two powers each).
	public enum eHeroPowerSlot
	{
		/// <summary>
		/// Value is (character-1)*2 + (power-1): Char2Power2Id is 3.
		/// </summary>
		Char1Power1Id = 0,
		Char1Power2Id,
		Char2Power1Id,
		Char2Power2Id,
		Char3Power1Id,
		Char3Power2Id,
	};
}
