/*
 * Carries the results of a finished level: score, time, victory and endless flags, and the
 * trophies unlocked in the last session. They are kept as plain fields behind getter and setter
 * pairs, with no checks or derived values.
 */
namespace HillsOfGloryPSM
{
	public class LevelExitStage : AbstractExitStage
	{
		private int m_iScore;		
		private int m_iTime;
		private bool m_bVictory;
		
		private bool m_bEndless;
		
		/// <summary>
		/// Returned by GetUnlockedTrophys exactly as last passed to SetUnlockedTrophy; nothing else
		/// here assigns it.
		/// </summary>
		private UnlockedTrophysInLastSession m_oUnlockedTrophysInLastSession;
		
		public int GetTime() { return m_iTime; }
		
		public void SetUnlockedTrophy( UnlockedTrophysInLastSession oTrophys )
		{
			m_oUnlockedTrophysInLastSession = oTrophys;	
		}
		
		public UnlockedTrophysInLastSession GetUnlockedTrophys()
		{
			return m_oUnlockedTrophysInLastSession;
		}
		public int GetScore() { return m_iScore; }
		public void SetScore(int iScore) {m_iScore = iScore;}
		public void SetTime(int iTime) {m_iTime = iTime;}
		public void SetVictory(bool bVictory) {m_bVictory = bVictory;}
		public bool IsVictory() {return m_bVictory;}		
		public void SetEndless(bool bEndless) {m_bEndless = bEndless;}
		public bool IsEndLess() {return m_bEndless;}
		public LevelExitStage ()
		{
		}		
		public void SetName(string sName) {}
	}
}
