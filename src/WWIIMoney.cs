/*
 * Static price tables and formulas converting score, time, weak and strong currency, training cost
 * and level XP.
 */
using System;

namespace HillsOfGloryPSM
{
	public struct Price
	{
		public Price(int grade, int weakMoney, int strongMoney, int train_cost)
	    {
	        this.grade = grade;
	        this.weakMoney = weakMoney;
	        this.strongMoney = strongMoney;
	        this.train_cost = train_cost;
	    }
		
		public int grade;
		public int weakMoney;
		public int strongMoney;
		public int train_cost;
	}
	
	public class WWIIMoney
	{
		public static float STRONG_TO_WEAK_RATIO = 250;
		
		static public Price[] oCampaignPriceTable = { 
			new Price( 2,    40,     2,    0),
			new Price( 3,    40,     5,    0) 
		};
			
		static public Price[] oHeroPriceTable = { 
			new Price( 1,     0,     0,  150),
			new Price( 1,     0,     0,  150),
			new Price( 2,   200,     2,  150),
			new Price( 3,  1000,     5,  350),
			new Price( 4,  1500,     8,  900),
			new Price( 5,  2000,    10, 1000),
			
			new Price( 3,  1000,     5,  350),
			new Price( 7,  4500,    22, 3000),
			new Price( 9,  7000,    33, 4000),
			new Price( 6,  3000,    15, 2000),
			new Price(15, 14000,    56, 6000),
			new Price(17, 18500,    74, 7000),
			new Price(12,  9900,    47, 5000) 

		};
		
		static public int[] oXPTable = { 350, 1100, 2200, 3000, 3800, 5300 };
		
		public static int TrainingPrice(int iBase, int lvl)
		{
			if (lvl <= 6)
				return (int)(iBase + Math.Ceiling(Math.Exp(lvl+1)));
			return (int)(iBase + Math.Ceiling(200f*(lvl+1)));
		}
		
		public static int MoneyFromScore(int score)
		{
			return (int)(score*2.5f);
		}
		
		public static int MoneyFromTime(int seconds)
		{
			// Pays 8400 per second; the int product overflows past about 255,652 seconds.
			return seconds*140*60;
		}
		
		public static int WeakToStrong(int weak)
		{
			// Rounds up: 251 weak gives 2 strong, which StrongToWeak turns back into 500.
			return (int)Math.Ceiling( weak / STRONG_TO_WEAK_RATIO );
		}
		
		public static int StrongToWeak(int strong)
		{
			return (int)( strong * STRONG_TO_WEAK_RATIO );
		}
		
		public static int XPRequiredFromLvl(int playerLvl)
		{
			// Levels 1 to 5 read index level - 1, and level 0 or below throws. Level 6 gives
			// 1260*6 - 3520 = 4040.
			if (playerLvl <= 5)
				return oXPTable[playerLvl - 1];
			return 1260 * playerLvl - 3520;
		}
	}
}
