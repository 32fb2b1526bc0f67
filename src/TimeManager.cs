/*
 * Measures elapsed seconds with a Stopwatch that starts on construction, plus a starting offset in
 * seconds that the second constructor can set.
 */
using System.Diagnostics;

namespace HillsOfGloryPSM
{
	public class TimeManager
	{
		private bool m_bPaused;
		
		public TimeManager()
		{
			Start();
			m_bPaused = false;
		}
		
		public TimeManager(float fTimeElapsed)
		{
			if(fTimeElapsed < 0)
				SLogger.Log(LogCategory.E_CORE, "Warning: Negative time!");
			
			Start();
			m_bPaused = false;
			// The field initializer has already set the offset to 0, so this value is the one
			// kept, even when negative.
			m_fTimeElapsed = fTimeElapsed;
		}
		
		private float m_fTimeElapsed = 0;
		private Stopwatch _timer = null; 
		
		public void Start()
		{
			// A new stopwatch counts from zero again, while the starting offset is kept.
			_timer = new System.Diagnostics.Stopwatch();
			_timer.Start();
			m_bPaused = false;
		}
		
		public void Pause()
		{
			if(_timer != null)
			{
				_timer.Stop();
				m_bPaused = true;
			}
		}
		
		public void Resume()
		{
			if(_timer != null)
			{
				_timer.Start();
				m_bPaused = false;
			}
		}

		public void Stop()
		{
			if(_timer != null)
			{
				_timer.Stop();
				m_bPaused = true;
			}
		}
		
		public void Reset()
		{
			Stop();
		}
		
		public bool IsRunning
		{
			get
			{
				if(_timer == null)
					return false;
				return _timer.IsRunning;
			}
		}
		
		public float ElapsedTimeInSeconds
		{
			get
			{
				if(_timer == null)
					return 0f;
				// For example, 2500 ms on the stopwatch with an offset of 1.5 gives 4.0 seconds.
				return (float)(_timer.ElapsedMilliseconds / 1000.0) + m_fTimeElapsed;
			}
		}
		
		public float GetTimeElapsedInSeconds()
		{
			return ElapsedTimeInSeconds;
		}
		
		public bool IsPaused()
		{
			return m_bPaused;
		}
	}
	
}
