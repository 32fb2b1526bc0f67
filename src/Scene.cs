/*
 * Groups the objects one stage draws with. Each scene builds its own tile bank, renderer,
 * transition manager and background manager. Every scene returns the same static texture bank.
 * Update advances only the transition manager. Dispose leaves the texture bank untouched, so
 * textures it holds outlive the scene.
 */
using System;
using HillsOfGloryPSM.Resources;

namespace HillsOfGloryPSM
{
	// A stage's resource and render context (AbstractStage.InitScene).
	public class Scene : IDisposable
	{
		// Shared by every scene: splash and loading screens preload textures for the stages after them
		private static readonly TextureBank	s_pTextureBank		= new TextureBank();

		private TilesBank					m_pTilesBank;
		private Renderer					m_pRenderer;
		private TransitionManager			m_pTransitionManager;
		private BackgroundManager			m_pBackgroundManager;

		public Scene()
		{
			// The tile bank is given this scene, so it is built with a reference back to its
			// owner.
			m_pTilesBank = new TilesBank(this);
			m_pRenderer = new Renderer();
			m_pTransitionManager = new TransitionManager();
			m_pBackgroundManager = new BackgroundManager();
		}

		/// <summary>
		/// This property and GetTextureBank return the same static instance, whichever scene they
		/// are called on.
		/// </summary>
		public TextureBank TextureBank
		{
			get { return s_pTextureBank; }
		}

		public TilesBank TilesBank
		{
			get { return m_pTilesBank; }
		}

		public TextureBank GetTextureBank()					{ return s_pTextureBank; }
		public TilesBank GetTilesBank()						{ return m_pTilesBank; }
		public Renderer GetRenderer()						{ return m_pRenderer; }
		public TransitionManager GetTransitionManager()		{ return m_pTransitionManager; }
		public BackgroundManager GetBackgroundManager()		{ return m_pBackgroundManager; }

		public void Update()
		{
			m_pTransitionManager.Update();
		}

		public void Dispose()
		{
			m_pTransitionManager.Dispose();
			m_pTilesBank.Dispose();
		}
	}
}
