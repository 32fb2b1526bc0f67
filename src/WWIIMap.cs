/*
 * Owns one battle map's managers, feeds them mission data and drives their per-frame update and
 * drawing in a fixed order. The constructor builds the managers and two sky tiles, registers
 * characters and bunker with the scene renderer, and publishes itself as current; Dispose undoes
 * each step. Win and loss are read from waves, characters and bunker. Serialize and Restore visit
 * the same four managers in the same order.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
    public class WWIIMap : IDisposable
    {
		/// <summary>
		/// Set only at the end of the constructor, so a manager constructor calling
		/// GetCurrentWWIIMap gets the previous map or null. Building a second map overwrites this
		/// value.
		/// </summary>
		private static WWIIMap		s_pCurrentWWIIMap = null;

        private WavesManager m_pWavesManager;
        private CharactersManager m_pCharactersManager;
        private BunkerController m_pBunkerController;
        private PropsManager m_pPropsManager;
        private ExplosionsManager m_pExplosionsManager;
		private WWIIBackGround m_pBackGround;

		private BaseAnimatedTile m_pSkyRightTile;
		private BaseAnimatedTile m_pSkyLeftTile;
		
        /// <summary>
        /// The constructor creates five empty lists; this class only hands out the outer list and
        /// never fills it.
        /// </summary>
        private List<List<HittableObject>> m_vHittables = new List<List<HittableObject>>();

		private Scene m_pScene;
		
        public List<List<HittableObject>> GetHittables()
        {
            return m_vHittables;
        }
		
        public PropsManager GetPropsManager()
        {
            return m_pPropsManager;
        }

        public ExplosionsManager GetExplosionsManager()
        {
            return m_pExplosionsManager;
        }
		
        public static WWIIMap GetCurrentWWIIMap()
        {
            return s_pCurrentWWIIMap;
        }
		
		public Scene GetScene()
		{
			return m_pScene;
		}

        public WWIIMap(Scene pScene)
        {
			m_pScene = pScene;
			for (int i = 0; i < 5; i++)
				m_vHittables.Add(new List<HittableObject>());

            m_pBackGround = new WWIIBackGround(m_pScene, 0);
            m_pExplosionsManager = new ExplosionsManager(m_pScene.GetTilesBank(), pScene);
			
            m_pWavesManager = new WavesManager(this);
            m_pCharactersManager = new CharactersManager(m_pScene.GetTilesBank(), this);
            m_pBunkerController = new BunkerController(this, m_pScene);
            m_pPropsManager = new PropsManager(this, m_pScene.GetTilesBank());

			m_pSkyRightTile = m_pScene.GetTilesBank().CreateTilesByIdentifier("LEVELBG_Sky_Left", false) as BaseAnimatedTile;
			m_pSkyLeftTile = m_pScene.GetTilesBank().CreateTilesByIdentifier("LEVELBG_Sky_Right", false) as BaseAnimatedTile;
			Vector3 vPosition = new Vector3(320, 1024, 0);
			m_pSkyRightTile.SetPosition(vPosition);
			m_pSkyLeftTile.SetPosition(vPosition);
			m_pCharactersManager.Init();
						
			s_pCurrentWWIIMap = this;
			// Characters go into the opaque pool and the bunker into the background-projector
			// pool. Dispose must unregister each from the same pool type.
			m_pScene.GetRenderer().RegisterDisplayable(m_pCharactersManager, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pScene.GetRenderer().RegisterDisplayable(m_pBunkerController, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
        }

        public void Dispose()
        {
			m_pScene.GetRenderer().UnregisterDisplayable(m_pCharactersManager, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pScene.GetRenderer().UnregisterDisplayable(m_pBunkerController, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
			m_pBackGround.Dispose();
            m_pWavesManager.Dispose();
            m_pCharactersManager.Dispose();
            m_pBunkerController.Dispose();
            m_pPropsManager.Dispose();
            m_pExplosionsManager.Dispose();
			m_pSkyLeftTile.Dispose();
			m_pSkyRightTile.Dispose();
			// Cleared unconditionally, even if another map has become current since.
			s_pCurrentWWIIMap = null;

        }

        public void LoadMission(ResourceInfo oLevelFileInfo, ResourceInfo oWaveSequenceFileInfo)
        {
            // One level file feeds the ways, bunker, props and background, and the ways load
            // before the wave sequence.
            m_pWavesManager.LoadMissionWays(oLevelFileInfo);
            m_pWavesManager.LoadMissionWaveSequence(oWaveSequenceFileInfo);
            m_pBunkerController.LoadMissionBunker(oLevelFileInfo);
            m_pPropsManager.LoadMissionProps(oLevelFileInfo);
			m_pBackGround.LoadFromFile(oLevelFileInfo);
        }
		
        public void LoadWaves(ResourceInfo oWaveFileInfo)
        {
            m_pWavesManager.LoadWaveFile(oWaveFileInfo);
            m_pCharactersManager.LoadUnitFile(oWaveFileInfo);
        }

	    public void Update()
        {
			m_pBackGround.Update();
            m_pCharactersManager.Update(false, false);
            m_pWavesManager.Update();
            m_pBunkerController.Update( );
            m_pPropsManager.Update();
            m_pExplosionsManager.Update();
        }

	    /// <summary>
	    /// Only characters, waves and props are started and stopped here.
	    /// </summary>
	    public void Start()
        {
            m_pCharactersManager.Start();
            m_pWavesManager.Start();
            m_pPropsManager.Start();
        }

	    public void Stop()
        {
            m_pCharactersManager.Stop();
            m_pWavesManager.Stop();
            m_pPropsManager.Stop();
        }
		
		public bool IsVictorious()
		{
			// Needs the waves manager to report finished and zero characters left. Any character
			// still alive keeps this false.
			return m_pWavesManager.IsFinished() && !(m_pCharactersManager.GetCharacterCount() > 0);
		}
		
		public bool IsDefeated()
		{
		   // Independent of IsVictorious, so both can be true in the same frame.
		   return m_pBunkerController.IsDestroyed();
		}

		public void DisplayBackground()
		{
			m_pSkyLeftTile.Display();
			m_pSkyRightTile.Display();
		
			m_pBackGround.Display();
			m_pBunkerController.Display();
		}
		
        public void Display()
        {
			// Sky, background and bunker draw with whatever state the caller left. Props
			// background then draws with depth off, and opaque props and characters draw with
			// depth and alpha test on. Both switches are off on return.
			DisplayBackground();
		
            AppMain.application.Graphic.DisableZBuffer();
        
            m_pPropsManager.DisplayBackground();
			
			AppMain.application.Graphic.EnableZBuffer();
			
            AppMain.application.Graphic.EnableAlphatest();
			
            m_pPropsManager.DisplayOpaque();

			m_pCharactersManager.Display();	
			
			AppMain.application.Graphic.DisableZBuffer();
			
			
			AppMain.application.Graphic.DisableAlphatest();
        }

		public CharactersManager GetCharactersManager()
		{	
			return m_pCharactersManager;
		}
		
		public WavesManager GetWavesManager()
		{
			return m_pWavesManager;
		}
		
		public BunkerController GetBunkerController()
		{
			return m_pBunkerController;
		}

		// serialization/deserialization
		public void Serialize(UserSettings pGameModeDictionary)
		{
		   // Restore reads the managers in this same order, so the two lists must change together.
		   m_pWavesManager.Serialize(pGameModeDictionary);
		   m_pCharactersManager.Serialize(pGameModeDictionary);
		   m_pPropsManager.Serialize(pGameModeDictionary);
		   m_pBunkerController.Serialize(pGameModeDictionary);
		}
		
		public void Restore(UserSettings pGameModeDictionary)
		{
		   m_pWavesManager.Restore(pGameModeDictionary);
		   m_pCharactersManager.Restore(pGameModeDictionary);
		   m_pPropsManager.Restore(pGameModeDictionary);
		   m_pBunkerController.Restore(pGameModeDictionary);
		}
    }
}
