/*
 * Wraps the endless-mode presentation window. Init parses the "EndlessMenu" XML, takes its
 * "EndlessPresentation" window and moves it into the shared container. The getters look up the
 * Play, Back and ScoreButton buttons by path on each call, so Init must run first.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class EndlessPresentationMenu
	{
		private Container m_pContainer;
		private Scene m_pScene;
		private ResourceStringManager m_pManager;
		private Window m_pWindow;
		
		private UIScene m_pUIScene;
		
		public EndlessPresentationMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
		{
			m_pUIScene = pUIScene;
			m_pManager = pManager;
			m_pContainer = pContainer;
			m_pScene = pScene;
		}
		
		/// <summary>
		/// Returns null until Init has run.
		/// </summary>
		public Widget GetWindow() {
			return m_pWindow;
		}
		
		public void Init() {
			m_pUIScene.ParseXMLMenu(new ResourceInfo("EndlessMenu"));	
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("EndlessPresentation");	
			
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);
		}
		
		public Button GetValidateButton(){
			return m_pWindow.GetWidgetAtPath<Button>("Play");	
		}
		
		public Button GetMainMenuButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Back");
		}
		
		public Button GetScoreButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("ScoreButton");
		}
	}
}
