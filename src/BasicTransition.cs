/*
 * Times a transition from Start: progress is the seconds elapsed divided by the duration. Each
 * Update runs the subclass step, then calls the completion callback whenever progress is at or
 * past 1.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public abstract class BasicTransition
	{
		private TimeManager	m_oStartTime;
		private float		m_fDuration;

		public delegate void TransitionEnded();
		private TransitionEnded m_oTransition;

		private bool m_bIsRunning;

		protected abstract void InternalUpdate();
		
		public BasicTransition(float fDuration)
		{
			m_oStartTime = new TimeManager();
			m_fDuration = fDuration;
			m_bIsRunning = false;
		}

		public void Start()
		{
			m_bIsRunning = true;
			// Replaces the timer so that progress is measured from this call, and a second Start
			// begins again from 0.
			m_oStartTime = new TimeManager();
		}

		public void Stop()
		{
			m_bIsRunning = false;
		}

		public bool IsRunning()
		{
			return m_bIsRunning;
		}

		public bool IsOver()
		{
			return GetLastProgressionPercent() >= 1.0f;
		}

		public void	Update()
		{
			InternalUpdate();

			if (IsOver() && m_oTransition != null)
				m_oTransition();
		}

		/// <summary>
		/// The result is not clamped: 3 s into a 2 s transition gives 1.5. Before Start or after
		/// Stop it is 0, so IsOver is false.
		/// </summary>
		public float	GetLastProgressionPercent()
		{
			if (m_bIsRunning == false)
				return 0.0f;

			return m_oStartTime.GetTimeElapsedInSeconds() / m_fDuration;
		}

		public void SetOnTransitionCompleteCallBack(TransitionEnded oTransition)
		{
			m_oTransition = oTransition;
		}
	};
};
