/*
 * Sets up the player name input screen. Init parses the "InputPlayerName" layout into the shared
 * UIScene, then moves its window out of the scene into the transition container, so that Show can
 * switch to it. Init must run before Show or GetValidateButton, because both use the window it
 * stores.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics; 
using Sce.PlayStation.HighLevel.GameEngine2D; 
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;


namespace HillsOfGloryPSM
{
    public class InputNameScreenMenu
    {
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Because of the as cast, a container that is not a ContainerWithTransition leaves
        /// m_pContainer null.
        /// </summary>
        public InputNameScreenMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
        {
            m_pUIScene = pUIScene;
            m_pManager = pManager;
            
            // Cast le container en containerwithtransition pour le changement de screenmenu
            m_pContainer = pContainer as ContainerWithTransition;
            m_pScene = pScene;
        }

        public Button GetValidateButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Play");
        }

        public void Init()
        {
            m_bIsFinihed = false;
            
            m_pUIScene.ParseXMLMenu(new ResourceInfo("InputPlayerName"));
            m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("InputPlayerName");
            
            // The window is taken out of the UIScene before it is added, so it sits only in the
            // container.
            m_pUIScene.RemoveWidget(m_pWindow);
            m_pContainer.AddWidget(m_pWindow);
        }
        
        private void OnKeyReceived(char oChar)
        {
            // A newline character switches the Play button through SetStateOff(false).
            if (oChar == '\n')
            {
                m_pWindow.GetWidgetAtPath<OnOffButton>("Play").SetStateOff(false);
            }
        }

        public void Hide()
        {
        }

        public void Show()
        {
            m_pContainer.SwitchWidget(m_pWindow);
        }

        private bool m_bIsFinihed;

        private UIScene m_pUIScene;
        private ContainerWithTransition m_pContainer;
        private Scene m_pScene;
        private ResourceStringManager m_pManager;
        private Window m_pWindow;
    }    
}
