/*
 * Shows the hold-to-charge feedback used by long-press powers and decides whether a press lasted
 * long enough. StartFeedBack places the glow, back and front tiles, restarts the timer and starts
 * a looping sound. Update grows the front bar until the feedback duration passes, then plays a
 * one-off ready sound. CheckGestureDetected, called by subclasses such as LongPressFrag, hides the
 * feedback and stops the loop, and returns true only if the timer got past the duration.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
namespace HillsOfGloryPSM
{
	public class LongPressPower : AbstractPower
	{
		private TimeManager			m_oTimeManager;
		private BaseTile			m_pBack;
		private BaseTile			m_pFront;
		private BaseTile			m_pGlow;
		
		/// <summary>
		/// Set by StartFeedBack and cleared when the gesture ends or is cancelled; while it is set,
		/// further show and update calls do not restart the feedback.
		/// </summary>
		bool						m_bShowingFeedBack;
		Vector2						m_vFeedBackPosition;
		
		/// <summary>
		/// Ensures the ready sound plays once per feedback run; StartFeedBack resets it.
		/// </summary>
		private bool					m_bFeedbackReadySoundPlayed;
		private AbstractBasicSoundEffect	m_pFeedbackSound;
		
		public LongPressPower (string sName, List<List<HittableObject>> oScreenCharacter, PowerType ePower, Scene oScene, PowerManager pPowerManager) : base (sName, oScreenCharacter, ePower, oScene, pPowerManager)
		{
			m_bShowingFeedBack = false;
			
			m_bFeedbackReadySoundPlayed = false;
			m_pFeedbackSound = null;
			
			m_pGlow	= oScene.GetTilesBank().CreateTilesByIdentifier("FEEDBACK_LongPress_Glow",true);
			m_pBack	= oScene.GetTilesBank().CreateTilesByIdentifier("FEEDBACK_LongPress_Back",false);
			m_pFront	= oScene.GetTilesBank().CreateTilesByIdentifier("FEEDBACK_LongPress_Front",false);

			m_oTimeManager = new TimeManager ();
		}
		
		public override void Dispose ()
		{
			m_pGlow.Dispose();
			m_pGlow = null;
			
			m_pFront.Dispose();
			m_pFront = null;
			
			m_pBack.Dispose();
			m_pBack = null;
		}
		
		public bool CheckGestureDetected (PowerState eState, AbstractGesture pGesture)
		{
			if (m_bShowingFeedBack)
				m_bShowingFeedBack = false;
			
			if (m_pFeedbackSound != null)
				m_pFeedbackSound.Stop (true);
			
			m_pFeedbackSound = null;
			
			// The timer is stopped only on success; a press that is too short leaves it as it is.
			if (m_oTimeManager.GetTimeElapsedInSeconds() > ConfPowers.F_LONG_PRESS_FEEDBACKDURATION)
			{
				m_oTimeManager.Stop ();
				return true;
			}
			else
				return false;
		}
		
		public override bool Update ()
		{
			if (m_bShowingFeedBack)
			{
				if (m_oTimeManager.GetTimeElapsedInSeconds () < ConfPowers.F_LONG_PRESS_FEEDBACKDURATION)
				{
					float fRemainingTime = ConfPowers.F_LONG_PRESS_FEEDBACKDURATION - m_oTimeManager.GetTimeElapsedInSeconds ();
					// Progress is the elapsed fraction of the duration. With a 1 s duration and
					// 0.25 s elapsed, remaining is 0.75, progress is 0.25 and the front bar is 22
					// of 88 wide.
					float fProgress = 1.0f - (fRemainingTime / ConfPowers.F_LONG_PRESS_FEEDBACKDURATION);
					
					m_pFront.Size = new Vector2(88 * fProgress,40);

					Vector2 vDirection = new Vector2 (0, 1);

					// Atan2(1,0) is pi/2, so the bar always gets the same quarter-turn rotation.
					m_pFront.SetZAxisRotation(
						(float)Math.Atan2(vDirection.Y, vDirection.X));
				}
				else if (!m_bFeedbackReadySoundPlayed)
				{
					// The looping charge sound is stopped before the ready sound starts.
					if (m_pFeedbackSound != null)
						m_pFeedbackSound.Stop (true);
					
					m_pFeedbackSound = null;
					
					AbstractBasicSoundEffect pSoundEffect = AppMain.application.GetSoundEngine().GetEffectByName("FeedbackLongtapfull",SoundType.SOUND_TYPE_EFFECT, this);
					if(pSoundEffect != null)
					{
						pSoundEffect.Start();
						AppMain.application.GetSoundEngine().ReleaseASoundEffect(pSoundEffect, this);
					}
					
					m_bFeedbackReadySoundPlayed = true;
				}
				
				m_pBack.Update ();
				m_pFront.Update ();
				m_pGlow.Update ();
			}
			
			return base.Update ();
		}
		
		public override void ShowFeedBack (AbstractGesture pGesture)
		{
			if (Loaded () && !m_bShowingFeedBack)
				StartFeedBack (pGesture);
		}
		
		public override void CancelFeedBack (AbstractGesture pGesture)
		{
			if (m_pFeedbackSound != null)
				m_pFeedbackSound.Stop (true);
			
			m_pFeedbackSound = null;
			
			m_bShowingFeedBack = false;
		}
		
		public override void UpdateFeedBack (AbstractGesture pGesture)
		{
			if (Loaded () && !m_bShowingFeedBack)
				StartFeedBack (pGesture);
		}
		
		protected void StartFeedBack (AbstractGesture pGesture)
		{
			m_vFeedBackPosition = pGesture.GetFeedBackPosition ();
			m_pGlow.SetPosition (new Vector3 (m_vFeedBackPosition + new Vector2 (0, 50), 0.0f));
			m_pBack.SetPosition (new Vector3 (m_vFeedBackPosition + new Vector2 (0, 50), 0.0f));
			// The front tile sits 32 further along Y than the glow and back tiles, which share the
			// +50 offset.
			m_pFront.SetPosition (new Vector3 (m_vFeedBackPosition + new Vector2 (0, 32) + new Vector2 (0, 50), 0.0f));
			
			
			m_bShowingFeedBack = true;

			// A fresh timer for each feedback run makes elapsed time count from this call.
			m_oTimeManager = new TimeManager();
			m_oTimeManager.Start();
			
			m_bFeedbackReadySoundPlayed = false;
			
			m_pFeedbackSound = AppMain.application.GetSoundEngine().GetEffectByName("FeedbackLongtap",SoundType.SOUND_TYPE_EFFECT, this);
			if(m_pFeedbackSound != null)
			{
				m_pFeedbackSound.SetLooping(true);
				m_pFeedbackSound.Start();
				AppMain.application.GetSoundEngine().ReleaseASoundEffect(m_pFeedbackSound, this);
			}
		}
		
		public override Vector2 GetImpactPosition ()
		{
			return m_vGesturePosition;
		}
		
		public override void Display ()
		{
			// Draws only while feedback is showing and the power is idle. The back and front bar
			// are drawn while charging, and only the glow once the duration has passed.
			if (!m_bShowingFeedBack || GetState () != PowerState.E_POWER_STATE_IDLE)
				return;
			
			if(m_oTimeManager.GetTimeElapsedInSeconds () > ConfPowers.F_LONG_PRESS_FEEDBACKDURATION)
			{
				m_pGlow.Display();
			}
			else
			{
				m_pBack.Display();
				m_pFront.Display();
			}
		}
	}
}
