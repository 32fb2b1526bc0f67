/*
 * Adds a lightning bolt to SlideDown_MachineGun's sweep. OnStrike builds the bolt from the
 * bunker's power start point to the current position and registers a callback renderable in the
 * transparent pool. Each running update moves the bolt's end and the sort value to follow the
 * position. OnFinish unregisters the renderable and disposes the bolt. m_pLight is null outside
 * the span from strike to finish, so OnUpdateRunning and DisplayLightning depend on OnStrike
 * having run first.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Slide down: SlideDown_MachineGun's sweep along the slide, drawn as Tap_Tesla's bolt from the bunker to the swept point.
	public class SlideDown_Tesla : SlideDown_MachineGun
	{
		/// <summary>
		/// This is passed as the first argument of the Lightning constructor in OnStrike.
		/// </summary>
		public static readonly int I_SLIDE_DOWN_TESLA_BOLT_STEPS = 30;

		protected Lightning m_pLight;
		protected CallBackRenderable m_oLightningRenderer;

		public SlideDown_Tesla(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base(oScreenCharacter, oScene, pWWIIMap, pPowerManager)
		{
			m_sName = "SlideDown_Tesla";
			m_fVelocity = ConfPowers.F_SLIDE_DOWN_TESLA_VELOCITY;
			m_pLight = null;
			// The renderable starts with sort value 0; OnUpdateRunning replaces it every frame.
			m_oLightningRenderer = new CallBackRenderable(0.0f, DisplayLightning);
		}

		protected override void PlayLaunchAudio()
		{
			// A null result skips playback. The effect is handed back to the engine right after
			// Start, so this power keeps no reference to it.
			AbstractBasicSoundEffect pSoundEffect = m_pSoundEngine.GetEffectByName("Tesla_Shot", SoundType.SOUND_TYPE_EFFECT, this);
			if (pSoundEffect != null)
			{
				pSoundEffect.Start();
				m_pSoundEngine.ReleaseASoundEffect(pSoundEffect, this);
			}
		}

		protected override void OnStrike()
		{
			base.OnStrike();

			// Both ends take -m_vPosition.Y as their third component, the same value that
			// OnUpdateRunning uses as the renderable's sort value. The start stays fixed at the
			// bunker.
			Vector3 vBunkerPos = new Vector3(m_pWWIIMap.GetBunkerController().GetPosStartPower(), -m_vPosition.Y);
			m_pLight = new Lightning(I_SLIDE_DOWN_TESLA_BOLT_STEPS, 5, vBunkerPos, new Vector3(m_vPosition, -m_vPosition.Y), m_pScene);
			m_pLight.SetBoltWidth(20);
			m_pLight.SetTextureName("Red_Lighting_texture");
			m_pLight.SetHaloTextureName("Red_Lighting_texture_halo");
			m_pLight.SetColor(new Vector4(1.0f, 0.8f, 0.8f, 1.0f));
			m_pLight.SetHaloColor(new Vector4(1.0f, 0.0f, 0.0f, 1.0f));
			// Registration comes after the bolt is built, because the renderer's callback
			// DisplayLightning calls m_pLight.Display.
			m_pScene.GetRenderer().RegisterDisplayable(m_oLightningRenderer, eRenderingPoolOperationType.ePoolOperationsTransparent);
		}

		protected override void OnUpdateRunning()
		{
			base.OnUpdateRunning();

			// Only the end is moved, so the bolt stretches from the fixed bunker point to the
			// sweeping position.
			m_pLight.SetEnd(new Vector3(m_vPosition, -m_vPosition.Y));
			m_oLightningRenderer.SetSortValue(-m_vPosition.Y);
			m_pLight.Update();
		}

		protected override void OnFinish()
		{
			base.OnFinish();

			// The renderable is unregistered before m_pLight is disposed and nulled, so the
			// renderer no longer calls DisplayLightning on a null bolt.
			m_pScene.GetRenderer().UnregisterDisplayable(m_oLightningRenderer, eRenderingPoolOperationType.ePoolOperationsTransparent);
			m_pLight.Dispose();
			m_pLight = null;
		}

		protected void DisplayLightning()
		{
			m_pLight.Display();
		}

		public override string GetHitAnimationName()
		{
			return "Electricity";
		}

		public override float GetHitAnimationDuration()
		{
			//between 0.5 and 1.5 sec
			Random rnd = new Random();
			// NextDouble lies in [0, 1), so the result is at least 0.5 and below 1.5; for example,
			// a draw of 0.3 gives 0.8 s.
			return (float)rnd.NextDouble() + 0.5f;
		}

		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED;
		}
	}
}
