/*
 * Shows the mission summary dialog. Init loads the "BilanMission" layout and moves its window
 * under the transition container. The caller then supplies the picture, title and summary text
 * through the setters. Init must run first, because every other method reaches widgets through
 * m_pWindow.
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
public class BilanMissionMenu: IDisposable
        {
            private UIScene m_pUIScene;
            ContainerWithTransition m_pContainer;
            Scene m_pScene;
            ResourceStringManager m_pManager;
            Window m_pWindow;

            public BilanMissionMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
            {
                m_pUIScene      = pUIScene;
                m_pManager      = pManager;
                // If the container is not a ContainerWithTransition, this is null and AddWidget in
                // Init throws.
                m_pContainer    = pContainer as ContainerWithTransition;
                m_pScene        = pScene;
            }

            public Widget GetWindow()
            {
                return m_pWindow;
            }

            public void Init()
            {
                m_pUIScene.ParseXMLMenu(new ResourceInfo("BilanMission"));
                m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("BilanMission");
                // Detached from the UIScene and added to the container, so the window lives in the
                // container's hierarchy.
                m_pUIScene.RemoveWidget(m_pWindow);
                m_pContainer.AddWidget(m_pWindow);
            }

            public Button GetValidateButton()
            {
                // The caller attaches its confirm handling to this "Ok" button.
                return m_pWindow.GetWidgetAtPath<Button>("Ok");
            }

            public void SetPicture(Sce.PlayStation.Core.Graphics.Texture2D pTexture)
            {
                m_pWindow.GetWidgetAtPath("CampaignPic").SetBackgroundTexture(pTexture);
            }

            public void SetTitle(string sTitle)
            {
                m_pWindow.GetWidgetAtPath<Label>("CampaignTitle").SetText(sTitle);
            }

            /// <summary>
            /// The text goes into the label at path "CampaignBilan".
            /// </summary>
            public void SetDescription(string sDescription)
            {
                m_pWindow.GetWidgetAtPath<Label>("CampaignBilan").SetText(sDescription);
            }

            public void Dispose()
            {
            }
        }
}
