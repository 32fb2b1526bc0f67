/*
 * Shows the dialog for a newly unlocked hero. Init loads the "UnlockedHero" layout, moves its
 * window into the transition container and preloads one texture per hero. SetHero then fills the
 * picture, title and description, and sets template variables before assigning the info text. Init
 * must run before GetWindow returns anything and before the other methods are called.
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
    public class BilanHeroMenu: IDisposable
    {
        private UIScene m_pUIScene;
        ContainerWithTransition m_pContainer;
        Scene m_pScene;
        ResourceStringManager m_pManager;
        Window m_pWindow;
        /// <summary>
        /// One slot per HeroId, indexed by (int)id and filled in Init.
        /// </summary>
        Sce.PlayStation.Core.Graphics.Texture2D[] m_aHeroTexture = new Sce.PlayStation.Core.Graphics.Texture2D[(int)HeroId.E_HERO_COUNT];

        public BilanHeroMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
        {
            m_pUIScene      = pUIScene;
            m_pManager      = pManager;
            // If the container is not a ContainerWithTransition, the field is null and AddWidget
            // in Init throws.
            m_pContainer    = pContainer as ContainerWithTransition;
            m_pScene        = pScene;
        }

        public Widget GetWindow()
        {
            return m_pWindow;
        }

        public void Init()
        {
            m_pUIScene.ParseXMLMenu(new ResourceInfo("UnlockedHero"));
            m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("UnlockedHero");
            // The window is detached from the UIScene and re-attached under the container, so the
            // container's transitions apply to it.
            m_pUIScene.RemoveWidget(m_pWindow);
            m_pContainer.AddWidget(m_pWindow);

            for (int i = 0; i < (int)HeroId.E_HERO_COUNT; i++)
            {
                m_aHeroTexture[i] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].texture_id));
            }
        }

        public Button GetValidateButton()
        {
            return m_pWindow.GetWidgetAtPath<Button>("Ok");
        }

        public void SetHero(HeroId id)
        {
            m_pWindow.GetWidgetAtPath("HeroPic").SetBackgroundTexture(m_aHeroTexture[(int)id]);
            m_pWindow.GetWidgetAtPath<Label>("HeroTitle").SetText(WWIIEnum.oHeroTable[(int)id].name_id);
            m_pWindow.GetWidgetAtPath<Label>("HeroDesc").SetText(WWIIEnum.oHeroTable[(int)id].description_id);
            // Clears the previous values first so variables from an earlier call cannot carry over
            // into this text.
            m_pManager.ClearVariables();
            int iPlayerLvl = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerLvl");
            // The level is capped at 10 and zero-padded to two digits: 7 becomes "playerRank07",
            // and 12 becomes "playerRank10".
            iPlayerLvl = (iPlayerLvl > 10) ? 10 : iPlayerLvl;
            string sPlayerLvl = ((iPlayerLvl < 10) ? "0" : "") + iPlayerLvl.ToString();
            m_pManager.SetVariableValue("playerRank", "playerRank" + sPlayerLvl);
            m_pManager.SetVariableValue("heroName", WWIIEnum.oHeroTable[(int)id].name_id);
            // Set after the variables so the "heroBilanInfo" text can use playerRank and heroName.
            m_pWindow.GetWidgetAtPath<Label>("Info").SetText("heroBilanInfo");
        }
        public void Dispose()
        {            
        }
    }
}
