/*
 * Drives a paged hero gallery of six frames per page over three pages, thirteen heroes in all. The
 * constructor keeps the scene, and Init then wires the six frame buttons, the page arrows and the
 * presentation menu's back button, preloads the thirteen hero textures and draws page 0. Arrow
 * clicks keep m_iCurrentPage between 0 and 2, and UpdateButtons redraws the frames with each
 * hero's texture or a locked one. Clicking a frame turns the page and frame into a hero id. If the
 * "Save" settings mark that hero unlocked, the container switches to the presentation menu.
 */
using System.Collections;

namespace HillsOfGloryPSM
{     
	using System;
	using System.Collections.Generic;
	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Input;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

	public class ProfilHerosMenu
	{
		private Scene													m_pScene;

		/// <summary>
		/// Page index, kept between 0 and 2 by the arrow handlers.
		/// </summary>
		private int														m_iCurrentPage;
		private Window													m_pHeroesRootWindows;
		private HeroPresentationMenu									m_pHeroMenu;
		private ContainerWithTransition													m_pContainer;

		public void Init(Window pHeroesRootWindows, HeroPresentationMenu pHeroMenu, ContainerWithTransition pContainer)
		{
			m_pHeroMenu = pHeroMenu;
			m_pHeroesRootWindows = pHeroesRootWindows;
			m_pContainer = pContainer;
			m_iCurrentPage = 0;

			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame1Button").SetCallback(OnHerosClick);
			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame2Button").SetCallback(OnHerosClick);
			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame3Button").SetCallback(OnHerosClick);
			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame4Button").SetCallback(OnHerosClick);
			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame5Button").SetCallback(OnHerosClick);
			m_pHeroesRootWindows.GetWidgetAtPath<Button>("Frame6Button").SetCallback(OnHerosClick);

			// Indices 0 to 12 cover the whole hero table. The returned textures are discarded, so
			// the calls are made only for their effect inside the texture bank.
			for (int i = 0; i < 13; ++i)
			{
				m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].texture_id));
			}

			// The presentation menu's Back button returns the container to this gallery.
			pHeroMenu.GetBackButton().SetCallback(GoBackHere);

			m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("LeftArrow").SetCallback(OnPagePrevClick);
			m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("RightArrow").SetCallback(OnPageNextClick);

			UpdateButtons();
		}

		public ProfilHerosMenu(Scene oScene)
		{
			m_pScene = oScene;
		}

		private void OnHerosClick(Widget pSender)
		{
			// A sender that matches none of the six names falls through with index 0.
			int iIndex = 0;
			
			if (pSender.GetName() == "Frame1Button")
				iIndex = 0;
			else if (pSender.GetName() == "Frame2Button")
				iIndex = 1;
			else if (pSender.GetName() == "Frame3Button")
				iIndex = 2;
			else if (pSender.GetName() == "Frame4Button")
				iIndex = 3;
			else if (pSender.GetName() == "Frame5Button")
				iIndex = 4;
			else if (pSender.GetName() == "Frame6Button")
				iIndex = 5;

			// Six heroes per page: Frame3Button on page 1 gives 1 * 6 + 2 = 8.
			HeroId selectedHero = (HeroId)(m_iCurrentPage * 6 + iIndex);

			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			// Unlock flags and levels are stored per hero as "HeroUnlocked" and "HeroLvl" followed
			// by the id's integer value.
			bool bUnlocked = pDict.GetBoolByName("HeroUnlocked" + Convert.ToInt32(selectedHero).ToString());

			if (bUnlocked)
			{
				m_pHeroMenu.SetSelectedHero(selectedHero, pDict.GetIntByName("HeroLvl" + Convert.ToInt32(selectedHero).ToString()));
				m_pHeroMenu.EnableBuyButtons(false, false);
				m_pContainer.SwitchWidget(m_pHeroMenu.GetWindow());
			}
			else
			{
				// A locked hero only plays a sound, and only while sound effects are enabled.
				if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
				{
					AppMain.application.GetSoundEngine().PlaySound("InterfaceLocked");
				}
			}
		}

		private void GoBackHere(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pHeroesRootWindows);
		}

		private void OnPageNextClick(Widget pSender)
		{
			++m_iCurrentPage;
			if (m_iCurrentPage > 2)
			{
				m_iCurrentPage = 2;
			}
			UpdateButtons();
		}

		private void OnPagePrevClick(Widget pSender)
		{
			--m_iCurrentPage;
			if (m_iCurrentPage < 0)
			{
				m_iCurrentPage = 0;
			}
			UpdateButtons();
		}

		private void SetTextureOnWidget(string sWidgetPath, HeroId id)
		{
			UserSettings pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			bool bUnlocked = pDict.GetBoolByName("HeroUnlocked" + Convert.ToInt32(id).ToString());
			// Unlocked heroes show their table texture, and locked ones show the "Locked" texture
			// instead.
			if (bUnlocked)
			{
				m_pHeroesRootWindows.GetWidgetAtPath<Widget>(sWidgetPath).SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(
					new ResourceInfo(WWIIEnum.oHeroTable[Convert.ToInt32(id)].texture_id)));
			}
			else
			{
				m_pHeroesRootWindows.GetWidgetAtPath<Widget>(sWidgetPath).SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(
					new ResourceInfo("Locked")));
			}

		}

		private void UpdateButtons()
		{
			// SetStateOff(true) turns off the left arrow on the first page and the right arrow on
			// the last.
			if (m_iCurrentPage == 0)
			{
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("LeftArrow").SetStateOff(true);
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("RightArrow").SetStateOff(false);

				SetHeroWidgetsColor(Vector4.One);

				SetTextureOnWidget("Frame1", HeroId.E_HERO_1);
				SetTextureOnWidget("Frame2", HeroId.E_HERO_2);
				SetTextureOnWidget("Frame3", HeroId.E_HERO_3);
				SetTextureOnWidget("Frame4", HeroId.E_HERO_4);
				SetTextureOnWidget("Frame5", HeroId.E_HERO_5);
				SetTextureOnWidget("Frame6", HeroId.E_HERO_6);

			}
			else if (m_iCurrentPage == 1)
			{
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("LeftArrow").SetStateOff(false);
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("RightArrow").SetStateOff(false);

				SetHeroWidgetsColor(Vector4.One);

				SetTextureOnWidget("Frame1", HeroId.E_HERO_7);
				SetTextureOnWidget("Frame2", HeroId.E_HERO_8);
				SetTextureOnWidget("Frame3", HeroId.E_HERO_9);
				SetTextureOnWidget("Frame4", HeroId.E_HERO_10);
				SetTextureOnWidget("Frame5", HeroId.E_HERO_11);
				SetTextureOnWidget("Frame6", HeroId.E_HERO_12);

			}
			else if (m_iCurrentPage == 2)
			{
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("LeftArrow").SetStateOff(false);
				m_pHeroesRootWindows.GetWidgetAtPath<OnOffButton>("RightArrow").SetStateOff(true);
				// The last page holds only hero 13. All six frames get a zero back colour and no
				// new texture, then Frame1 gets hero 13's texture and a full back colour again.
				SetHeroWidgetsColor(Vector4.Zero);
				SetTextureOnWidget("Frame1", HeroId.E_HERO_13);
				m_pHeroesRootWindows.GetWidgetAtPath<Widget>("Frame1").SetBackColor(Vector4.One);

			}
		}

		private void SetHeroWidgetsColor(Vector4 color)
		{
			foreach (Widget widget in HeroWidgets())
			{
				widget.SetBackColor(color);
			}
		}

		/// <summary>
		/// Yields Frame1 to Frame6, looking each frame up again every time it is enumerated.
		/// </summary>
		public IEnumerable HeroWidgets()
		{
			for (int heroNumber = 0; heroNumber < 6; ++heroNumber)
			{
				yield return m_pHeroesRootWindows.GetWidgetAtPath<Widget>("Frame" + (heroNumber + 1));
			}
		}

	};
}
