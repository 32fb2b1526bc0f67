/*
 * Shows a trophy award dialog built from the "BilanTrophy" layout. Init must run first; SetTrophy
 * then looks up the trophy's title and description by enum value.
 */
using System;

using Sce.PlayStation.HighLevel.UI.BorderDrawers;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
    public class BilanTrophyMenu : IDisposable
		{
			private UIScene m_pUIScene;
			ContainerWithTransition m_pContainer;
			Scene m_pScene;
			ResourceStringManager m_pManager;
			Window m_pWindow;

			public BilanTrophyMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
			{
				m_pUIScene      = pUIScene;
				m_pManager      = pManager;
				// Null if the container is not a ContainerWithTransition, which makes AddWidget in
				// Init throw.
				m_pContainer    = pContainer as ContainerWithTransition;
				m_pScene        = pScene;
			}

			public Widget GetWindow()
			{
				return m_pWindow;
			}

			public void Init()
			{
				m_pUIScene.ParseXMLMenu(new ResourceInfo("BilanTrophy"));
				m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("BilanTrophy");
				m_pUIScene.RemoveWidget(m_pWindow);
				m_pContainer.AddWidget(m_pWindow);
			}

			public Button GetValidateButton()
			{
				// The confirm control in this layout is the button at path "Play".
				return m_pWindow.GetWidgetAtPath<Button>("Play");
			}

            /// <summary>
            /// The enum value is used directly as an index into Trophies.oTrophyTable.
            /// </summary>
            public void SetTrophy(eTrophies eTrophy)
            {
                m_pWindow.GetWidgetAtPath<Label>("TrophyTitle").SetText(Trophies.oTrophyTable[(int)eTrophy].title);
                m_pWindow.GetWidgetAtPath<Label>("TrophyDescription").SetText(Trophies.oTrophyTable[(int)eTrophy].description);
            }

			public void Dispose()
			{
			}
		}
}
