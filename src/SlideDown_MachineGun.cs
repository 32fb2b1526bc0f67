/*
 * Fires a machine-gun burst whose impact point sweeps along a slide gesture from the bunker's
 * height, with the damage area following that point. GestureDetected stores the start and a
 * fixed-speed velocity while idle. OnLaunch starts the looping bunker-shoot tile, and
 * OnUpdateWaitingStrike strikes at once. OnStrike places the first impact and moves the start onto
 * the bunker line within the screen widened by half an impact. OnUpdateRunning then moves the area
 * and drops jittered impacts at each interval, and OnFinish stops the bunker tile.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;
using System;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
	public class SlideDown_MachineGun : AbstractPower
	{
		protected Vector2               m_vScreenSize;
		protected Vector2               m_vStartPosition;
		protected Vector2               m_vShowScorePosition;


		protected AbstractImpactTile    m_pBunkerShootTile;

		protected Vector2               m_vImpactHalfSize;
		protected float					m_fTimeSinceLastImpact;

		protected float					m_fVelocity;
		protected Vector2               m_vVelocity;
		protected Vector2               m_vPosition;

		protected bool					m_bIsFreezed;

		protected WWIIMap				m_pWWIIMap;


		public SlideDown_MachineGun(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("SlideDown_MachineGun", oScreenCharacter, PowerType.E_POWER_GUNMAN_SECOND, oScene, pPowerManager)
		{
			m_pBunkerShootTile = null;

			m_pWWIIMap = pWWIIMap;

			m_fVelocity = ConfPowers.F_SLIDE_DOWN_MACHINE_GUN_VELOCITY;

			m_bIsFreezed = false;
			m_fTimeBeforeStrike = 0.0f;

			m_bWaitEndRunning = true;

			m_vScreenSize = new Vector2(AppMain.application.Graphic.Width, AppMain.application.Graphic.Height);
		}

		protected override bool IsFinished()
		{
			// The bounds are widened by m_vImpactHalfSize, which only OnStrike sets, so the point
			// keeps moving until an impact tile there would sit fully off screen.
			return -m_vImpactHalfSize.X > m_vPosition.X || m_vPosition.X >= m_vScreenSize.X + m_vImpactHalfSize.X ||
				   -m_vImpactHalfSize.Y > m_vPosition.Y || m_vPosition.X >= m_vScreenSize.Y + m_vImpactHalfSize.Y;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState () == PowerState.E_POWER_STATE_IDLE)
			{
				base.SetState(eState);

				SingleSlideDownGesture pSlideDownGesture = pGesture as SingleSlideDownGesture;
				m_vStartPosition = pSlideDownGesture.GetStartingPoint();
				m_vVelocity = pSlideDownGesture.GetGestureVector();
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity *= m_fVelocity;

				m_vShowScorePosition = new Vector2(m_vStartPosition.X + m_vVelocity.X * (480.0f - m_vStartPosition.Y) / m_vVelocity.Y, 480.0f);
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vShowScorePosition;
		}

		protected override void PlayLaunchAudio()
		{
			// The shot sound loops for the whole burst and stays in m_vPlayedEffects after being
			// handed back to the sound engine.
			AbstractBasicSoundEffect pMgShot = m_pSoundEngine.GetEffectByName("Machinegun_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			if (pMgShot != null)
			{
				pMgShot.SetLooping(true);
				pMgShot.Start();
				m_vPlayedEffects.Add(pMgShot);

				m_pSoundEngine.ReleaseASoundEffect(pMgShot, this);
			}	
		}

		protected override void OnLaunch()
		{
			Vector2 vCannonStartPos = m_pWWIIMap.GetBunkerController().GetPosStartPower();

			m_pBunkerShootTile = m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_SLIDE_DOWN_MACHINE_GUN_TILENAME_BUNKER_SHOOT, vCannonStartPos, true);

			// Holds the area at (800, 800) from launch until OnUpdateRunning starts moving it
			// along the path.
			m_pPowerAreaEffect.SetCenterPosition(new Vector2(800,800));
		}

		protected override void OnUpdateWaitingStrike()
		{
			Strike ();
		}

		protected override void OnStrike()
		{
			// This first impact starts at the raw gesture point so its size can be read; it is
			// moved to the clamped start below.
			AbstractImpactTile pImpact = m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_SLIDE_DOWN_MACHINE_GUN_TILENAME_IMPACT, m_vStartPosition, false);

			m_vImpactHalfSize = pImpact.GetSize () * 0.5f;

			Vector3 vBunkerPos3 = m_pWWIIMap.GetBunkerController().GetPosition();
			// The crossing is found half an impact height below the bunker's Y, but the unclamped
			// branch still uses the bunker's own Y for the start.
			Vector2 vBunkerPos = new Vector2(vBunkerPos3.X, vBunkerPos3.Y - m_vImpactHalfSize.Y);

			Line vLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
			m_vStartPosition.X = vLine.GetXValue(vBunkerPos.Y);
			if (m_vStartPosition.X < -m_vImpactHalfSize.X)
			{
				// X is clamped to [-half width, width + half width - 1], and Y is read back from
				// the line. For example, with half width 16 and width 960, a crossing at X = 1000
				// becomes 975.
				m_vStartPosition.X = -m_vImpactHalfSize.X;
				m_vStartPosition.Y = vLine.GetYValueFromX(m_vStartPosition.X);
			}
			else if (m_vStartPosition.X >= m_vScreenSize.X + m_vImpactHalfSize.X)
			{
				m_vStartPosition.X = m_vScreenSize.X + m_vImpactHalfSize.X - 1;
				m_vStartPosition.Y = vLine.GetYValueFromX(m_vStartPosition.X);
			}
			else
				m_vStartPosition.Y = vBunkerPos3.Y;

			m_vPosition = m_vStartPosition;

			pImpact.SetPosition(m_vPosition);

			m_fTimeSinceLastImpact = 0.0f;
		}

		protected override void OnUpdateRunning()
		{
			m_fTimeSinceLastImpact += m_oDeltaTime.GetTimeElapsedInSeconds();

			m_vPosition = m_vStartPosition + m_fPowerCurrentTime * m_vVelocity;
			m_pPowerAreaEffect.SetCenterPosition(m_vPosition);
			if (m_fTimeSinceLastImpact > ConfPowers.F_SLIDE_DOWN_MACHINE_GUN_TIME_BETWEEN_SHOTS)
			{
				// Subtracting the interval keeps the remainder. The jitter is horizontal only, in
				// [-MAX, MAX), because Next(0, 1000) yields 0..999.
				m_fTimeSinceLastImpact -= ConfPowers.F_SLIDE_DOWN_MACHINE_GUN_TIME_BETWEEN_SHOTS;

				Random pRd = new Random();
				float fRand = pRd.Next(0, 1000) / 1000.0f;
				int iRand = (int)(fRand * ConfPowers.I_SLIDE_DOWN_MACHINE_GUN_SHAKE_X_MAX * 2.0f) - ConfPowers.I_SLIDE_DOWN_MACHINE_GUN_SHAKE_X_MAX;

				m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_SLIDE_DOWN_MACHINE_GUN_TILENAME_IMPACT, m_vPosition + new Vector2(iRand, 0.0f), false);
			}
		}

		protected override void OnFinish()
		{
			// The null check lets OnFinish run even when no bunker tile was started.
			if (m_pBunkerShootTile != null)
			{
				m_pBunkerShootTile.StopImpact();
				m_pBunkerShootTile = null;
			}
		}
	}
}
