/*
 * Initialize builds the shared services in order: logger, graphics context and rotated device,
 * input, strings, user settings, then the debug console read from DebugConsole.xml. It then hands
 * over to the subclass's DoInit. Run calls Frame until DoUpdate returns false. It calls DoTerm and
 * closes the debug console even when DoInit returned false.
 */
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using HillsOfGloryPSM.DataAccess;
using HillsOfGloryPSM.Debug;
using HillsOfGloryPSM.Input;

namespace HillsOfGloryPSM
{
	// Base of the game: owns the device, input, strings and settings, and runs the PSM loop.
	public abstract class Application
	{
		protected GraphicsContext			m_pGraphicsContext				= null;
		protected BaseGraphicsDevice		m_pGraphic						= null;
		protected ResourceStringManager		m_ResourceStringManager			= null;
		protected InputManager				_inputManager					= null;
		protected UserSettingsManager		m_pUserSettingsMan				= null;

		public BaseGraphicsDevice Graphic
		{
			get { return m_pGraphic; }
		}

		public ResourceStringManager ResourceStringManager
		{
			get { return m_ResourceStringManager; }
		}

		public UserSettingsManager UserSettingsMan
		{
			get { return m_pUserSettingsMan; }
		}

		public bool Initialize()
		{
			SLogger.Init();
			SLogger.Log(LogCategory.E_CORE, "Application initialisation");

			m_pGraphicsContext = new GraphicsContext();
			m_pGraphic = new GraphicsDeviceRotated();
			m_pGraphic.Initialize(m_pGraphicsContext);

			_inputManager = new InputManager();
			m_ResourceStringManager = new ResourceStringManager();
			m_pUserSettingsMan = new UserSettingsManager();

			DebugConsoleCaller pCaller = new DebugConsoleCaller();
			pCaller.Init();
			DebugInfo.DebugConsoleMan = new DebugConsoleManager(new SettingsXmlReader("DebugConsole.xml"), pCaller);
			DebugInfo.DebugConsoleMan.LoadConsoleSettings();

			return DoInit();
		}

		// One pass of the PSM loop
		public bool Frame()
		{
			SystemEvents.CheckEvents();
			_inputManager.Update();
			// A frame that asks to stop is still rendered and swapped; only Run's next loop test
			// sees the false.
			bool bRunning = DoUpdate();
			DoRender();
			m_pGraphicsContext.SwapBuffers();
			return bRunning;
		}

		public void Run()
		{
			if(Initialize())
			{
				while(Frame())
				{
				}
			}
			DoTerm();
			DebugInfo.DebugConsoleMan.Term();
			SLogger.Log(LogCategory.E_CORE, "Application terminated");
		}

		public virtual bool DoInit()
		{
			return true;
		}

		public virtual bool DoUpdate()
		{
			return true;
		}

		public virtual bool DoRender()
		{
			return true;
		}

		public virtual bool DoTerm()
		{
			return true;
		}
	}
}
