/*
 * Shows a loading screen while one stage is swapped for another. Init builds a UI scene from the
 * "Loading" menu resource, and Render draws it each frame. On the third Update the previous stage
 * is disposed, and the next stage's InitScene and Init run, timed and logged. After that
 * IsFinished returns true and NextStage hands the loaded stage to the caller. The other lifecycle
 * overrides do nothing.
 */
namespace HillsOfGloryPSM
{
	using System.Diagnostics;

	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Environment;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.Core.Imaging;
	using Sce.PlayStation.Core.Input;
	using Sce.PlayStation.Core.Audio;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;
	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

	public class LoadingScreen : AbstractStage 
	{
		protected UIScene	m_UIScene; // ui scene
		protected AbstractStage m_prevStage;
		protected AbstractStage m_nextStage;

		protected ResourceStringManager m_oResourceStringManager;
		protected bool m_bIsFinished = false;
		protected int m_INbUpdate = 0;

		public LoadingScreen(string name, AbstractStage currentStage, AbstractStage nextStage)
			: base( name )
		{
			m_oResourceStringManager = AppMain.application.ResourceStringManager;
			m_prevStage = currentStage;
			m_nextStage = nextStage;
		}

		public override bool IsFinished 
		{
			get { return m_bIsFinished; }
		}

		public AbstractStage NextStage
		{
			get { return m_nextStage; }
		}
		
		public override bool Init()
		{

			// Init UI manager
			m_UIScene = new UIScene(m_oResourceStringManager, _Scene);
			m_UIScene.SetEnabled(true);
			m_UIScene.ParseXMLMenu(new ResourceInfo("Loading"));

			return true;
		}

		/// <summary>
		/// The counter only advances while loading hasn't happened, because &amp;&amp; stops at
		/// !m_bIsFinished. So the load runs exactly once, on the third call, and the earlier calls
		/// leave time for the image to be drawn.
		/// </summary>
		public override bool Update()
		{
			// Some time for the image to display
			if(!m_bIsFinished && ++m_INbUpdate == 3)
			{
				// The previous stage is disposed and dropped before the next one initialises, so
				// the two aren't held at once.
				m_prevStage.Dispose();
				m_prevStage = null;

				// The flag is set before InitScene and Init so that both calls already see it.
				if((m_nextStage is MainMenuStage) && AppMain.application.MenuLoaded)
				{
					MainMenuStage MMS = m_nextStage as MainMenuStage;
					MMS.m_bIsLoaded = true;
				}

				Stopwatch timer = new Stopwatch();
				timer.Start();

				m_nextStage.InitScene();	// loading template, texture, etc
				m_nextStage.Init();

				timer.Stop();

				SLogger.Log(LogCategory.E_LOADING, "Loading next stage took " + timer.ElapsedMilliseconds + "ms >> loading screen");

				m_bIsFinished = true;	// say to the app: we're ready for next stage now!
			}

			m_UIScene.Update();
			return true;
		}

		public override string GetExitName()
		{
			return "";
		}

		public override void PostInit()
		{      
		}

		public override void Start()
		{
		}

		public override void Term()
		{
		}

		public override void Dispose()
		{
			m_UIScene.Dispose();
			m_oResourceStringManager.ClearVariables();

			base.Dispose();
		}

		public override bool Restart()
		{
			return true;
		}

		public override bool Pause()
		{
			return true;
		}

		public override void Resume()
		{
		}

		public override bool Render()
		{
			m_UIScene.DisplayScene();
			return true;
		}
	}
}
