/*
 * Fills a hero-detail window loaded from the "HeroPresentation" XML menu and hands its buttons to
 * callers. Init must run first: it parses the menu, moves the window from the UIScene into the
 * transition container, and loads six gesture textures. Every other method reads m_pWindow.
 * SetSelectedHero copies one hero's portrait, level, texts, power icons, gesture pictures and
 * price into the window, using the hero's integer id as the index into the hero and price tables.
 * EnableBuyButtons switches which buy or unlocked section is shown.
 */
#region Using

using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.UI;
using System.Collections;

#endregion

namespace HillsOfGloryPSM
{
	public class HeroPresentationMenu : System.IDisposable
	{
		#region Members

		private ResourceStringManager m_oResourceStringManager;
		private ContainerWithTransition m_pContainer;
		private UIScene m_pUIScene;
		private Scene m_pScene;
		/// <summary>
		/// Keyed by the hero's texture_id and by power names; a missing key or a non-texture value
		/// becomes null through the as-cast in SetSelectedHero.
		/// </summary>
		private Hashtable m_TextureTable;
		/// <summary>
		/// Grade badges indexed by grade minus one; SetSelectedHero reads at most index 9, so ten
		/// entries are expected.
		/// </summary>
		private Texture2D[] m_aGradesTexture;
		private Window m_pWindow;
		/// <summary>
		/// Init fills these six slots at the integer values of the six PowerType members, and
		/// SetSelectedHero reads them in pairs.
		/// </summary>
		private Texture2D[] m_TextureGestures = new Texture2D[6];
		private HeroId m_iSelectedHero;
		#endregion

		#region Public Methods

		public HeroPresentationMenu(ResourceStringManager oResourceStringManager, ContainerWithTransition pContainer,
			Scene oScene, UIScene pUIScene, Hashtable oTextureTable, Texture2D[] aGradesTexture)
		{
			m_oResourceStringManager = oResourceStringManager;
			m_pScene = oScene;
			m_pUIScene = pUIScene;
			m_TextureTable = oTextureTable;
			m_aGradesTexture = aGradesTexture;
			m_pContainer = pContainer;
		}

		public void Dispose()
		{
		}

		public void Init()
		{
			m_pUIScene.ParseXMLMenu(new ResourceInfo("HeroPresentation"));
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("HeroPresentation");
			// The window is detached from the UIScene before being added, so the container becomes
			// its host.
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_GUNMAN_FIRST)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("TapGesture"));
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_GUNMAN_SECOND)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("SlideDownGesture"));
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_FIRST)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("LongPressGesture"));
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_ARTILLERYMAN_SECOND)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("SlideHorizontalGesture"));
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_FIRST)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("PinchGesture"));
			m_TextureGestures[System.Convert.ToInt32(PowerType.E_POWER_LOGISTICIAN_SECOND)] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("DoubleSlideDownGesture"));
		}

		public Window GetWindow()
		{
			return (m_pWindow);
		}

		public Button GetBackButton()
		{
			return (m_pWindow.GetWidgetAtPath<Button>("Back"));
		}

		public Button GetBuyXpButton()
		{
			return (m_pWindow.GetWidgetAtPath<Button>("BuySection.BuyWeak"));
		}

		public Button GetBuyGoldButton()
		{
			return (m_pWindow.GetWidgetAtPath<Button>("BuySection.BuyStrong"));
		}

		public Button GetGeneralBuyButton()
		{
			return (m_pWindow.GetWidgetAtPath<Button>("GeneralBuyButton"));
		}

		public void ShowBulkyShop()
		{
			
		}

		/// <summary>
		/// bInnerMonney chooses which purchase panel can appear: BuySection when true, BuyWithShop
		/// when false, and the other one is hidden and disabled. UnlockedSection shows exactly when
		/// bBuy is false, and GeneralBuyButton follows bBuy in both branches. For example,
		/// bBuy=false with bInnerMonney=true hides both panels and the general button and shows
		/// UnlockedSection.
		/// </summary>
		public void EnableBuyButtons(bool bBuy, bool bInnerMonney)
		{
			if (bInnerMonney)
			{
				m_pWindow.GetWidgetAtPath<Window>("BuySection").SetVisible(bBuy);
				m_pWindow.GetWidgetAtPath<Window>("BuySection").SetEnabled(bBuy);
				m_pWindow.GetWidgetAtPath<Window>("BuyWithShop").SetVisible(false);
				m_pWindow.GetWidgetAtPath<Window>("BuyWithShop").SetEnabled(false);
				m_pWindow.GetWidgetAtPath<Window>("UnlockedSection").SetVisible(!bBuy);
			}
			else
			{
				m_pWindow.GetWidgetAtPath<Window>("BuyWithShop").SetVisible(bBuy);
				m_pWindow.GetWidgetAtPath<Window>("BuyWithShop").SetEnabled(bBuy);
				m_pWindow.GetWidgetAtPath<Window>("BuySection").SetVisible(false);
				m_pWindow.GetWidgetAtPath<Window>("BuySection").SetEnabled(false);
				m_pWindow.GetWidgetAtPath<Window>("UnlockedSection").SetVisible(!bBuy);
			}
			m_pWindow.GetWidgetAtPath<Button>("GeneralBuyButton").SetVisible(bBuy);
			m_pWindow.GetWidgetAtPath<Button>("GeneralBuyButton").SetEnabled(bBuy);

		}

		/// <summary>
		/// Values below 10 get one leading zero: 7 gives "07" and 12 stays "12".
		/// </summary>
		public string IntToDoubleDigitStr(int number)
		{
			string str = number.ToString();
			if (number < 10)
				str = "0" + str;
			return (str);
		}

		public void SetSelectedHero(HeroId id, int iLevel)
		{
			// The hero id is the table index here, and the same id indexes the price table below.
			Hero pHero = WWIIEnum.oHeroTable[System.Convert.ToInt32(id)];

			m_iSelectedHero = id;
			m_pWindow.GetWidgetAtPath("HeroPic").SetBackgroundTexture(m_TextureTable[pHero.texture_id] as Texture2D);
			m_pWindow.GetWidgetAtPath<Label>("LvlLabel").SetText(iLevel.ToString());
			m_pWindow.GetWidgetAtPath<Label>("Description").SetText(pHero.description_id);
			m_pWindow.GetWidgetAtPath<Label>("Power01").SetText(pHero.power1);
			m_pWindow.GetWidgetAtPath<Label>("Power01Description").SetText(pHero.power1 + "_Description");
			m_pWindow.GetWidgetAtPath("PowerPic01").SetBackgroundTexture(m_TextureTable[pHero.power1] as Texture2D);
			m_pWindow.GetWidgetAtPath<Label>("Power02").SetText(pHero.power2);
			m_pWindow.GetWidgetAtPath<Label>("Power02Description").SetText(pHero.power2 + "_Description");
			m_pWindow.GetWidgetAtPath("PowerPic02").SetBackgroundTexture(m_TextureTable[pHero.power2] as Texture2D);
			m_pWindow.GetWidgetAtPath<Label>("UnlockedSection.HeroName").SetText(pHero.name_id);
			int power = 0;
			// Each pair of gesture slots belongs to one value of id modulo 3. Id 4 gives 4 % 3 * 2
			// = 2, so Gesture01 uses slot 2 and Gesture02 uses slot 3.
			power = (int)id % 3 * 2;
			m_pWindow.GetWidgetAtPath("Gesture01").SetBackgroundTexture(m_TextureGestures[power]);
			m_pWindow.GetWidgetAtPath("Gesture02").SetBackgroundTexture(m_TextureGestures[power + 1]);
			Price price = WWIIMoney.oHeroPriceTable[System.Convert.ToInt32(id)];
			// Grades up to 10 map to index grade - 1, so grade 3 reads index 2; any grade above 10
			// uses the last badge at index 9.
			m_pWindow.GetWidgetAtPath("BuySection.Grade").SetBackgroundTexture(m_aGradesTexture[(price.grade <= 10) ? ((int)price.grade - 1) : 9]);
			m_pWindow.GetWidgetAtPath<Label>("BuySection.GradeNumber").SetText(price.grade.ToString());
			m_pWindow.GetWidgetAtPath<Label>("BuySection.WeakMoney").SetText(price.weakMoney.ToString());
			m_pWindow.GetWidgetAtPath<Label>("BuySection.StrongMoney").SetText(price.strongMoney.ToString());
			// Ids start at zero but the text suffix starts at one and has two digits: id 0 gives
			// "heroAge01" and "heroNationality01".
			string strNumber = IntToDoubleDigitStr((int)id + 1);
			m_pWindow.GetWidgetAtPath<Label>("UnlockedSection.HeroAge").SetText("heroAge" + strNumber);
			m_pWindow.GetWidgetAtPath<Label>("UnlockedSection.HeroNationality").SetText("heroNationality" + strNumber);
		}

		#endregion
	}
}
