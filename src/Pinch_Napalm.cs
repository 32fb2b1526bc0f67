/*
 * On strike it starts one napalm impact at the pinch point and adds the area model, centred there,
 * to a MultipleAreaEffect. It also spawns fire tiles at random spots nearby, each looping a
 * level-dependent number of times. OnUpdateRunning updates the fires and releases each finished
 * tile back to the tile bank. The power ends only when the base says so and no fire remains, and
 * OnFinish takes the model back out of the combined area.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Pinch: a big napalm blast at the centre of the pinch, leaving SlideHorizontal_Napalm's fires burning around it.
	public class Pinch_Napalm : AbstractPower
	{
		public static readonly int I_PINCH_NAPALM_FIRE_COUNT = 3;
		public static readonly int I_PINCH_NAPALM_FIRE_SPREAD = 80;

		protected WWIIMap m_pWWIIMap;
		protected List<SlideHorizontal_Napalm.InnerExplosion> m_pCurrentExplosions;
		/// <summary>
		/// Set by SetCurrentLevel from SlideHorizontal_Napalm's per-level loop table.
		/// </summary>
		protected int m_iExplosionMaxLoop;

		public Pinch_Napalm(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("Pinch_Napalm", oScreenCharacter, PowerType.E_POWER_LOGISTICIAN_FIRST, oScene, pPowerManager)
		{
			m_pWWIIMap = pWWIIMap;
			m_pCurrentExplosions = new List<SlideHorizontal_Napalm.InnerExplosion>();
			// No delay: OnUpdateWaitingStrike strikes on its first call.
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
		}

		public override void Dispose()
		{
			m_pCurrentExplosions.Clear();
			m_pCurrentExplosions = null;

			base.Dispose();
		}

		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}

		protected override bool IsFinished()
		{
			return base.IsFinished() && m_pCurrentExplosions.Count == 0;
		}

		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				m_vGesturePosition = (pGesture as PinchGesture).GetEndingPoint();
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}

		public override void SetCurrentLevel(int iLevel)
		{
			base.SetCurrentLevel(iLevel);
			// Levels count from 1, so level 1 reads iLoopCount[0]. Any level above iLevelCount
			// reads the last entry.
			if (iLevel > SlideHorizontal_Napalm.iLevelCount)
				iLevel = SlideHorizontal_Napalm.iLevelCount;
			m_iExplosionMaxLoop = SlideHorizontal_Napalm.iLoopCount[iLevel - 1];
		}

		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}

		protected override void OnStrike()
		{
			m_pWWIIMap.GetExplosionsManager().StartImpact(ConfPowers.S_PINCH_NAPALM_EXPLOSION_NAME, m_vGesturePosition);
			m_pPowerAreaEffectModel.SetCenterPosition(m_vGesturePosition);
			(m_pPowerAreaEffect as MultipleAreaEffect).AddAreaEffect(m_pPowerAreaEffectModel);

			Random oRandom = new Random();
			for (int i = 0; i < I_PINCH_NAPALM_FIRE_COUNT; i++)
			{
				// The x offset ranges from -80 to 80 and the y offset from -15 to 15, both
				// inclusive, since Random.Next excludes its upper bound.
				Vector3 vPos = new Vector3(m_vGesturePosition + new Vector2(oRandom.Next(-I_PINCH_NAPALM_FIRE_SPREAD, I_PINCH_NAPALM_FIRE_SPREAD + 1), oRandom.Next(-15, 16)), 0.0f);
				// Z copies Y, as for the gas target in Pinch_Gaz.
				vPos.Z = vPos.Y;
				SlideHorizontal_Napalm.InnerExplosion pFireBall = new SlideHorizontal_Napalm.InnerExplosion(this, new Vector2(vPos.X, vPos.Y));

				BaseAnimatedTile pExpl = m_pScene.GetTilesBank().AcquireReservedTile("EXPLOSION_Fire") as BaseAnimatedTile;
				pExpl.SetPosition(vPos);
				// The fire's StartLoop is handed to the tile as the callback of its "Appears"
				// animation.
				pExpl.PlayAnimation("Appears", pFireBall.StartLoop);
				m_pScene.GetRenderer().RegisterDisplayable(pExpl, eRenderingPoolOperationType.ePoolOperationsOpaque);

				pFireBall.pTile = pExpl;
				// Each later fire loops once more: with a table value of 4, the fires get 4, 5 and
				// 6, so they go out one after another.
				pFireBall.m_iMaxLoop = m_iExplosionMaxLoop + i;
				m_pCurrentExplosions.Add(pFireBall);
			}

			AbstractBasicSoundEffect pExplosionSound = m_pSoundEngine.GetEffectByName("Explosion_NapalmLigne", SoundType.SOUND_TYPE_EFFECT, this);
			if (pExplosionSound != null)
			{
				pExplosionSound.Start();
				m_vPlayedEffects.Add(pExplosionSound);
				m_pSoundEngine.ReleaseASoundEffect(pExplosionSound, this);
			}
		}

		protected override void OnUpdateRunning()
		{
			// A copy, so finished fires can be removed inside the loop.
			foreach (SlideHorizontal_Napalm.InnerExplosion pExp in new List<SlideHorizontal_Napalm.InnerExplosion>(m_pCurrentExplosions))
			{
				pExp.pTile.Update();
				if (pExp.m_bIsFinished)
				{
					// The tile leaves the opaque pool it was registered in, and goes back to the
					// bank it was acquired from.
					m_pScene.GetRenderer().UnregisterDisplayable(pExp.pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					m_pScene.GetTilesBank().ReleaseReservedTile(pExp.pTile);
					m_pCurrentExplosions.Remove(pExp);
				}
			}
		}

		protected override void OnFinish()
		{
			(m_pPowerAreaEffect as MultipleAreaEffect).RemoveAreaEffect(m_pPowerAreaEffectModel);
		}

		public override string GetHitAnimationName()
		{
			return "Fire";
		}

		public override float GetHitAnimationDuration()
		{
			Random oRandom = new Random();
			// Next(0, 1000) yields 0 to 999, which gives 0 to 0.999 after the division. Times 2
			// plus 1 gives a duration from 1.0 to 2.998.
			return oRandom.Next(0, 1000) / 1000.0f * 2.0f + 1.0f;
		}

		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			// TIMED sits among the flags next to the random duration from GetHitAnimationDuration.
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED;
		}
	}
}
