/*
 * Implements a tap power that draws a red lightning bolt from the bunker's firing point to the
 * tapped point, with an animated floor impact tile under the target. OnStrike builds the bolt,
 * centers the area effect and registers a render callback. OnUpdateRunning steps the bolt and tile
 * and drives the tile's Appears, Loop and Disappears animations from flags that animation
 * callbacks set. The power reports finished only after Disappears ends; OnFinish then unregisters
 * the renderer and disposes the bolt.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using PostIt = Sce.PlayStation.HighLevel.GameEngine2D.PostIt;

namespace HillsOfGloryPSM
{
	public class Tap_Tesla : AbstractPower
	{
		protected Vector3 m_vTargetPos;
		protected WWIIMap m_pWWIIMap;
		protected Lightning m_pLight;
		/// <summary>
		/// Created once in the constructor and reused for every strike.
		/// </summary>
		protected BaseTile m_pFloorImpact;
		protected bool m_bHasDisappears;
		protected bool m_bShouldStartLoop;
		/// <summary>
		/// Set by the Disappears callback; IsFinished returns it instead of the base test.
		/// </summary>
		protected bool m_bInternalIsFinished;
		protected bool m_bEnding;

		/// <summary>
		/// While registered, from OnStrike until OnFinish, it draws the bolt and floor tile through
		/// DisplayLigthning, so m_pLight must be non-null in that span.
		/// </summary>
		protected CallBackRenderable m_oLightningRenderer;
		
		public Tap_Tesla(List<List<HittableObject> > oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
		: base("Tap_Tesla", oScreenCharacter, PowerType.E_POWER_GUNMAN_FIRST, oScene, pPowerManager)
		{
			m_pWWIIMap = pWWIIMap;
			m_oLightningRenderer = new CallBackRenderable(0.0f, new CallBackRenderable.RenderOperationDisplayCallback(DisplayLigthning));
			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;
			m_pLight = null;
			m_pFloorImpact = oScene.GetTilesBank().CreateTilesByIdentifier("IMPACT_Tesla_Fixe", true);
		}
		
		public override void Dispose()
		{

		}
				
		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}
		
		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);
				SingleTapGesture pTapGesture = (SingleTapGesture)pGesture;
				m_vGesturePosition = pTapGesture.GetGestureVector();
			}
		}

		protected override bool IsFinished() 
		{
			return m_bInternalIsFinished;
		}
		
		protected override void OnUpdateWaitingStrike()
		{
			Strike();
		}
		
		protected override void OnStrike()
		{
			m_vTargetPos = new Vector3(m_vGesturePosition, 0.0f);
			Vector3 v3BunkerPos = new Vector3(m_pWWIIMap.GetBunkerController().GetPosStartPower(), 0.0f);
			// Both ends get Z = -target Y, the same value later used as the renderer's sort value.
			m_vTargetPos.Z = -(m_vTargetPos.Y);
			v3BunkerPos.Z = m_vTargetPos.Z;
			// The segment count scales with length: a 480-unit bolt gives factor 0.5 and (int)(60
			// * 0.5) = 30, and very short bolts can round down to 0.
			float fDistFactor = (m_vTargetPos - v3BunkerPos).Length() / 960.0f;
			m_pLight = new Lightning((int)(60 * fDistFactor), 5, v3BunkerPos, m_vTargetPos, m_pScene);
			m_pLight.SetBoltWidth(20);
			m_pLight.SetTextureName("Red_Lighting_texture");
			m_pLight.SetHaloTextureName("Red_Lighting_texture_halo");
			m_pLight.SetColor(new Vector4(1.0f, 0.8f, 0.8f, 1.0f));
			m_pLight.SetHaloColor(new Vector4(1.0f, 0.0f, 0.0f, 1.0f));
			
			m_pPowerAreaEffect.SetCenterPosition(new Vector2(m_vTargetPos.X, m_vTargetPos.Y));
			
			//Instance floor impact
			m_pFloorImpact.SetPosition(m_vTargetPos + new Vector3(10.0f, 0.0f, 0.0f));
			((BaseAnimatedTile)m_pFloorImpact).PlayAnimation("Appears", ShouldStartLoop);
			// These flags are reset for each strike. The Appears callback only raises
			// m_bShouldStartLoop, and the Loop animation starts on the next OnUpdateRunning.
			m_bHasDisappears = false;
			m_bShouldStartLoop = false;
			m_bInternalIsFinished = false;
			m_bEnding = false;
			m_pScene.GetRenderer().RegisterDisplayable(m_oLightningRenderer, eRenderingPoolOperationType.ePoolOperationsTransparent);
		}
		
		protected void ShouldStartLoop(string sUnused)
		{
			m_bShouldStartLoop = true;
		}
		
		protected void SetFinish(string sUnused)
		{
			m_bInternalIsFinished = true;
		}
		
		protected override void OnFinish() 
		{
			m_pScene.GetRenderer().UnregisterDisplayable(m_oLightningRenderer, eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_pLight.Dispose();
			m_pLight = null;
		}
		
		protected override void OnUpdateRunning()
		{
			// Re-set each frame so the bolt is drawn in the target's depth order.
			m_oLightningRenderer.SetSortValue(m_vTargetPos.Z);
			if(m_bShouldStartLoop)
			{
				((BaseAnimatedTile)m_pFloorImpact).PlayAnimation("Loop", null);
				m_bShouldStartLoop = false;
			}
			// Once the base test reports finished, Disappears plays a single time, guarded by
			// m_bEnding, and the power keeps running until SetFinish fires.
			if(base.IsFinished() && !m_bEnding)
			{
				m_bEnding = true;
				((BaseAnimatedTile)m_pFloorImpact).PlayAnimation("Disappears", SetFinish);
			}
			m_pLight.Update();
			m_pFloorImpact.Update();
		}
		
		public void DisplayLigthning()
		{
			m_pLight.Display();
			m_pFloorImpact.Display();
		}

		protected override void OnLaunch()
		{
			base.OnLaunch();
		}
		
		public override String GetHitAnimationName()
		{
			return "Electricity";
		}
		
		public override float GetHitAnimationDuration()
		{
			//between 0.5 and 1.5 sec
			System.Random rnd = new Random();
			// NextDouble lies in [0, 1), so durations fall in [0.5, 1.5) seconds.
			return (float)rnd.NextDouble() + 0.5f;
		}
		
		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{	
			return      CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
			              | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
			              | CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED;
		}
		
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pSoundEffect = null;
			pSoundEffect = m_pSoundEngine.GetEffectByName("Tesla_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				m_pSoundEngine.ReleaseASoundEffect(pSoundEffect, this);
			}
		}
	}
}
