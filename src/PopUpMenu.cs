/*
 * Wraps a reusable pop-up dialog. Init parses the "PopUp2" menu and moves its "PopUp" window into
 * the container. After that the setters fill in the title, content and buttons, and Show and Hide
 * ask the container to display or remove the window as a pop-up. Init must run before any other
 * call.
 */
namespace HillsOfGloryPSM
{     
    using System;
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Input;
    using Sce.PlayStation.Core.Graphics;
    using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

	public class PopUpMenu : IDisposable
	{
        
		private ContainerWithTransition													m_pContainer;
        private Scene													m_pScene;
        private ResourceStringManager                                   m_pManager;
        private Window													m_pWindow = null;
        private UIScene m_pUIScene;

        public PopUpMenu(ResourceStringManager pManager,Container pContainer, Scene pScene, UIScene pUIScene)
		{
            m_pUIScene = pUIScene;
            m_pManager = pManager;
			// ShowPopup and HidePopup belong to ContainerWithTransition, so the container is cast
			// to that type. A container of any other type gives null here.
			m_pContainer = pContainer as ContainerWithTransition;
            m_pScene = pScene;
		}

		public void Init()
		{
            m_pUIScene.ParseXMLMenu(new ResourceInfo("PopUp2"));
            m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("PopUp");
            m_pUIScene.RemoveWidget(m_pWindow);
            m_pContainer.AddWidget(m_pWindow);
		}

        public Button GetOkButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Ok");
        }

        public Button GetCancelButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Cancel");
        }

        public void SetTitle(string sTitle)
        {
            m_pWindow.GetWidgetAtPath<Label>("Title").SetText(sTitle);
        }

        public void SetContent(string sContent)
        {
            m_pWindow.GetWidgetAtPath<Label>("Content").SetText(sContent);
        }

        public void EnableCancelButton(bool bCancel)
        {
            m_pWindow.GetWidgetAtPath<Button>("Cancel").SetEnabled(bCancel);
            m_pWindow.GetWidgetAtPath<Button>("Cancel").SetVisible(bCancel);
            // With a cancel option the dialog is a yes/cancel choice. Without it only one button
            // remains, labelled "Continue".
            m_pWindow.GetWidgetAtPath<Button>("Ok").SetText( bCancel ? "yes" : "Continue");
        }

        public void Show()
        {
            m_pContainer.ShowPopup(m_pWindow);
        }

        public void Hide()
        {
            m_pContainer.HidePopup();
        }

        public void Dispose()
        {

        }
     

    };
}
