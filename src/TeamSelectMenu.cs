/*
 * Drives a three-slot team selection screen that lets the player cycle heroes per slot, view hero
 * details, buy locked heroes with either currency, train unlocked ones and start play only when
 * all three slots hold unlocked heroes. Init loads the menu layouts, caches textures, wires every
 * button callback and restores the last picks from the "Save" user settings. Each slot stores a
 * cycle index; the hero id is that index times three plus the slot number. Purchase and training
 * flows run as chains of popup callbacks that share m_iSelectedSlot and the conversion fields, so
 * a confirm handler acts on whatever slot the preceding click selected. HeroUpdate redraws one
 * slot and then re-evaluates the Play button.
 */
using System;
using System.Collections;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;   //General types
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class TeamSelectMenu : IDisposable
	{
		protected	UIScene				m_pUIScene;				//UI scene in which this menu will be displayed
		protected	HeroPresentationMenu m_pHeroPresentationMenu;		//Sub UI scene for selecting a Hero from the team
		/// <summary>
		/// Indexed by slot 0, 1, 2 and matched to the XML windows "HeroSlot1" to "HeroSlot3" by
		/// SelectedRow.
		/// </summary>
		protected	Window[]			m_pSlotWindow = new Window[3];			//Definition of the three selectable slot windows
		/// <summary>
		/// Shared by every click handler and by HeroUpdate, which redraws only this slot, so it
		/// must be set before those are called.
		/// </summary>
		protected int					m_iSelectedSlot;		//Index of the currently selected slot
		/// <summary>
		/// Hero id per slot, or -1 when the slot is empty or its hero is still locked;
		/// ValidateUpdate enables Play only when none is -1.
		/// </summary>
		protected int[]					m_aSelectedHero = new int[3];		//The 3 selected heroes
		/// <summary>
		/// Cycle position per slot, from -1 (empty) up to 4 for slot 0 and up to 3 for slots 1 and
		/// 2; the hero id is index*3 + slot, so slot 2 at index 3 is hero 11.
		/// </summary>
		protected int[]					m_aHeroIndex = new int[3];
		protected UserSettings			m_pDict;				//UserSettings for saving data
		protected Texture2D[]			m_aGradesTexture;
		/// <summary>
		/// Set by HeroTrainClick or HeroBuywXpClick and read later by the ConversionTo*Click
		/// handlers, so it only holds a valid amount while that popup chain is open.
		/// </summary>
		protected int					m_iStrongConversion;	//Price if converting weak money to strong money to buy a hero or train him
		protected	int					m_iWeakConversion;	//Price if converting strong money to weak money to buy a hero or train him
		protected PopUpMenu				m_pPopUp;
		private string GREY_QUESTION_MARK = "GREY_QUESTION_MARK";
		private string NORMAL_QUESTION_MARK = "NORMAL_QUESTION_MARK";
		
		private string RED_BUTTON_NORMAL = "MenuBouttonSmallNormal";
		private string RED_BUTTON_CLICK = "MenuBouttonSmallClick";
		private string RED_BUTTON_OFF = "MenuBouttonSmallOff";
		
		private string BLUE_BUTTON_NORMAL = "MenuBouttonSmallBlueNormal";
		private string BLUE_BUTTON_CLICK = "MenuBouttonSmallBlueClick";
		private string BLUE_BUTTON_OFF = "MenuBouttonSmallBlueOff";
		
		/// <summary>
		/// Textures keyed by resource name (hero textures, power names, button and icon names);
		/// shared with HeroPresentationMenu and read back by HeroUpdate.
		/// </summary>
		protected Hashtable				m_TextureTable = new Hashtable();
		protected Window				m_pPopUpGeneralBuy;

		protected TimeManager		m_oTime;
		/// <summary>
		/// Entries 0-2 are the left arrows of slots 0-2 and entries 3-5 the right arrows, the same
		/// layout as m_vArrowLocations.
		/// </summary>
		protected	OnOffButton[]		m_pArrowWidgets = new OnOffButton[6];
		/// <summary>
		/// Resting positions captured in Init; Update offsets arrows from these rather than from
		/// their current location so the motion cannot drift.
		/// </summary>
		protected	Vector2[]			m_vArrowLocations = new Vector2[6];
		protected	ContainerWithTransition m_pContainer;
		protected	Scene				m_pScene;
		protected ResourceStringManager	m_pManager;
		protected Window				m_pWindow;

		/// <summary>
		/// Only stores references and starts the timer; no widget exists until Init is called. A
		/// container that is not a ContainerWithTransition leaves m_pContainer null.
		/// </summary>
		public TeamSelectMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
		{
			m_pUIScene = pUIScene;
			m_pManager = pManager;
			m_pContainer = pContainer as ContainerWithTransition;
			m_pScene = pScene;
			m_oTime = new TimeManager();
		}

		public Window GetWindow(){ return m_pWindow; }
			
		/// <summary>
		/// Releases only the two sub menus created in Init; both are null-checked so Dispose is
		/// allowed before Init.
		/// </summary>
		public void Dispose()
		{
			if(m_pHeroPresentationMenu!=null)
				m_pHeroPresentationMenu.Dispose();
			if(m_pPopUp!=null)
				m_pPopUp.Dispose();
		}

		/// <summary>
		/// Must run once before any other member except the constructor, since every handler reads
		/// widgets, settings and textures set up here.
		/// </summary>
		public virtual void Init(Texture2D[] aGradesTexture)
		{
			m_pUIScene.ParseXMLMenu(new ResourceInfo("TeamSelection"));
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("Heroes");

			// Get widget from UI scene and add it to container.
			m_pUIScene.RemoveWidget(m_pWindow);
			// The window is moved out of the UI scene and into the transition container so the
			// container can switch between it and the other menus.
			m_pContainer.AddWidget(m_pWindow);
			
			m_aGradesTexture = aGradesTexture;
			
			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			
			// Get PopUp
			m_pPopUp = new PopUpMenu(m_pManager, m_pContainer, m_pScene, m_pUIScene);
			m_pPopUp.Init();
			
			// Loads the thirteen hero entries, ids 0 to 12, which covers every id the slot cycling
			// can produce (slot 0 index 4 gives 12).
			for(int i = 0; i<13; i++)
			{
				m_TextureTable[WWIIEnum.oHeroTable[i].texture_id] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].texture_id));
				m_TextureTable[WWIIEnum.oHeroTable[i].power1] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power1));
				m_TextureTable[WWIIEnum.oHeroTable[i].power2] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power2));
			}
			
			m_TextureTable[GREY_QUESTION_MARK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoOff"));
			m_TextureTable[NORMAL_QUESTION_MARK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoNormal"));
			
			m_TextureTable[RED_BUTTON_NORMAL] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_NORMAL));
			m_TextureTable[RED_BUTTON_CLICK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_CLICK));
			m_TextureTable[RED_BUTTON_OFF] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_OFF));
			
			m_TextureTable[BLUE_BUTTON_NORMAL] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_NORMAL));
			m_TextureTable[BLUE_BUTTON_CLICK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_CLICK));
			m_TextureTable[BLUE_BUTTON_OFF] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_OFF));
			
			// The presentation menu receives the texture table, so the table has to be filled
			// before this point.
			m_pHeroPresentationMenu = new HeroPresentationMenu(m_pManager, m_pContainer, m_pScene, m_pUIScene, m_TextureTable, aGradesTexture);
			m_pHeroPresentationMenu.Init();
			m_pHeroPresentationMenu.GetBackButton().SetCallback(ReturnHere);

			m_pUIScene.ParseXMLMenu(new ResourceInfo("PopUpBuyHero"));
			m_pPopUpGeneralBuy = m_pUIScene.GetWidgetAtPath<Window>("PopUpBuyHero");

			// Get widget from UI scene and add it to container.
			m_pUIScene.RemoveWidget(m_pPopUpGeneralBuy);
			m_pContainer.AddWidget(m_pPopUpGeneralBuy);

			// Setup slot specific buttons.
			m_pSlotWindow[0] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot1");
			m_pSlotWindow[1] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot2");
			m_pSlotWindow[2] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot3");
			// For slot i the left arrow goes to index i and the right arrow to index i+3.
			for(int i = 0; i<3; i++)
			{
				m_pArrowWidgets[i] = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow");
				m_pArrowWidgets[i+3] = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow");
				m_vArrowLocations[i] = m_pArrowWidgets[i].GetLocation();
				m_vArrowLocations[i+3] = m_pArrowWidgets[i+3].GetLocation();
				
				m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow").SetCallback(HeroLeftClick);
				m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow").SetCallback(HeroRightClick);
				m_pSlotWindow[i].GetWidgetAtPath<Button>("Hero").SetCallback(HeroDetailsClick);
			}

			m_pHeroPresentationMenu.GetBuyXpButton().SetCallback(HeroBuywXpClick);
			m_pHeroPresentationMenu.GetBuyGoldButton().SetCallback(HeroBuyClick);
			
			// The Play button's off-state callback explains why play is blocked when the formation
			// is incomplete.
			m_pWindow.GetWidgetAtPath<OnOffButton>("Play").SetOffCallback(LockedHero);
			
			m_pHeroPresentationMenu.GetGeneralBuyButton().SetCallback(GeneralBuyClick);
			// The general buy popup reuses the same purchase handlers as the presentation menu's
			// buy buttons.
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("BuySection.BuyWeak").SetCallback(HeroBuywXpClick);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("BuySection.BuyStrong").SetCallback(HeroBuyClick);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("Cancel").SetCallback(ClosePopUp);

			// Restores the cycle indexes persisted by the GetSelectedHero methods.
			m_aHeroIndex[0] = m_pDict.GetIntByName("LastSelectedHero1");
			m_aHeroIndex[1] = m_pDict.GetIntByName("LastSelectedHero2");
			m_aHeroIndex[2] = m_pDict.GetIntByName("LastSelectedHero3");
			
			// HeroUpdate refreshes only m_iSelectedSlot, so each slot is selected in turn and
			// drawn, then selection returns to slot 0.
			m_iSelectedSlot = 0;
			HeroUpdate();
			m_iSelectedSlot = 1;
			HeroUpdate();
			m_iSelectedSlot = 2;
			HeroUpdate();
			m_iSelectedSlot = 0;
		}

		public Button GetValidateButton(){ return m_pWindow.GetWidgetAtPath<Button>("Play"); }
		public Button GetMainMenuButton(){ return m_pWindow.GetWidgetAtPath<Button>("Back"); }

		/// <summary>
		/// Also persists the slot's cycle index so Init can restore it; the returned value is -1
		/// cast to HeroId when the slot is empty or locked.
		/// </summary>
		public virtual HeroId GetSelectedHero1()
		{
			m_pDict.SetIntSetting("LastSelectedHero1", m_aHeroIndex[0]);
			return (HeroId)m_aSelectedHero[0];
		}

		public virtual HeroId GetSelectedHero2()
		{
			m_pDict.SetIntSetting("LastSelectedHero2", m_aHeroIndex[1]);
			return (HeroId)m_aSelectedHero[1];
		}

		public virtual HeroId GetSelectedHero3()
		{
			m_pDict.SetIntSetting("LastSelectedHero3", m_aHeroIndex[2]);
			return (HeroId)m_aSelectedHero[2];
		}

		/// <summary>
		/// Reads the stored level of the hero in slot 0 from the "HeroLvl" + id setting.
		/// </summary>
		public int GetSelectedHeroLvl1()
		{
			return m_pDict.GetIntByName("HeroLvl" + m_aSelectedHero[0].ToString());
		}

		public int GetSelectedHeroLvl2()
		{
			return m_pDict.GetIntByName("HeroLvl" + m_aSelectedHero[1].ToString());
		}

		public int GetSelectedHeroLvl3()
		{
			return m_pDict.GetIntByName("HeroLvl" + m_aSelectedHero[2].ToString());
		}

		/// <summary>
		/// Expected to be called each frame; arrows in the off state sit still at their resting
		/// place, others oscillate.
		/// </summary>
		public void Update()
		{	
			for(int i = 0; i<6; i++)
			{
				if(m_pArrowWidgets[i].IsButtonOff())
					m_pArrowWidgets[i].SetLocation(m_vArrowLocations[i]);
				else
					OscillateWidget(m_pArrowWidgets[i], i<3 ? -6 : 6, m_vArrowLocations[i]);
			}
		}
		
		/// <summary>
		/// Horizontal offset is iAmplitude * sin(elapsed * 7); with amplitude 6 the offset peaks at
		/// 6 when elapsed * 7 reaches pi/2, about 0.22 s, and the full cycle lasts about 0.9 s.
		/// </summary>
		public void OscillateWidget(Widget pWidget, int iAmplitude, Vector2 vOriginalPos)
		{
			pWidget.SetLocation(vOriginalPos + new Vector2(iAmplitude*(float)Math.Sin(m_oTime.GetTimeElapsedInSeconds() * 7f), 0));
		}

		/// <summary>
		/// Maps the clicked widget's parent window name to a slot; a sender outside the three slot
		/// windows leaves m_iSelectedSlot unchanged.
		/// </summary>
		public virtual void SelectedRow(Widget pSender)
		{
			string sSlotName = pSender.GetParent().GetName();
			if(sSlotName=="HeroSlot1")
				m_iSelectedSlot = 0;
			else if(sSlotName=="HeroSlot2")
				m_iSelectedSlot = 1;
			else if(sSlotName=="HeroSlot3")
				m_iSelectedSlot = 2;
		}
		
		/// <summary>
		/// Registered as the presentation menu's back button callback to switch back to this
		/// window.
		/// </summary>
		public virtual void ReturnHere(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pWindow);
		}
		
		/// <summary>
		/// Restores the cancel button and the default OK tap sound, which LockedHero, the confirm
		/// handlers and the error popups change.
		/// </summary>
		public virtual void ClosePopUp(Widget pSender)
		{
			if(m_pPopUp!=null)
			{
				m_pPopUp.EnableCancelButton(true);
				m_pPopUp.Hide();
				m_pPopUp.GetOkButton().SetSoundTap("InterfaceTap");
			}
		}

		/// <summary>
		/// Chooses the message by cycle index: an empty slot reports a missing hero, otherwise at
		/// least one chosen hero is still locked.
		/// </summary>
		public void LockedHero(Widget pSender)
		{
			if(m_aHeroIndex[0]<0 || m_aHeroIndex[1]<0 || m_aHeroIndex[2]<0)
			{
				m_pPopUp.SetTitle("heroMissingTitle");
				m_pPopUp.SetContent("heroMissingTexte");
			}
			else
			{
				m_pPopUp.SetTitle("LockedHeroTitle");
				m_pPopUp.SetContent("LockedHeroText");
			}
			m_pPopUp.EnableCancelButton(false);
			m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			m_pPopUp.Show();
		}

		/// <summary>
		/// Steps the slot back; going below -1 wraps to the last index, so slot 0 at -1 goes to 4
		/// and slot 1 at -1 goes to 3.
		/// </summary>
		public virtual void HeroLeftClick(Widget pSender)
		{
			SelectedRow(pSender);
			m_aHeroIndex[m_iSelectedSlot]--;
			if(m_aHeroIndex[m_iSelectedSlot] < -1)
				m_aHeroIndex[m_iSelectedSlot] = m_iSelectedSlot==0 ? 4 : 3;
			HeroUpdate();
		}
		
		/// <summary>
		/// Steps forward; passing the last index (4 for slot 0, 3 otherwise) wraps to -1, the empty
		/// position.
		/// </summary>
		public virtual void HeroRightClick(Widget pSender)
		{
			SelectedRow(pSender);
			m_aHeroIndex[m_iSelectedSlot]++;
			if(m_aHeroIndex[m_iSelectedSlot] > ((m_iSelectedSlot==0) ? 4 : 3))
				m_aHeroIndex[m_iSelectedSlot] = -1;
			HeroUpdate();
		}

		//Train a hero without getting in the presentation
		public void HeroTrainClick(Widget pSender)
		{
			SelectedRow(pSender);
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			// Price depends on the levels trained beyond the hero's starting level; the same
			// formula is recomputed in HeroTrainConfirmClick.
			int trainingPrice = WWIIMoney.TrainingPrice(WWIIMoney.oHeroPriceTable[(int)heroId].train_cost, m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString()) - WWIIEnum.oHeroTable[(int)heroId].starting_lvl);
			m_pManager.ClearVariables();
			
			int iLvlPlayerRank = m_pDict.GetIntByName("PlayerLvl");
			
            // Rank is capped at 10 and zero-padded, so level 7 gives "playerRank07" and 12 gives
            // "playerRank10".
            iLvlPlayerRank = (iLvlPlayerRank > 10 ? 10 : iLvlPlayerRank);
            string sLvlPlayer = (iLvlPlayerRank<10 ? "0" : "") + iLvlPlayerRank.ToString();
			m_pManager.SetVariableValue("playerRank", "playerRank"+sLvlPlayer);
			
			m_pManager.SetVariableValue("heroName", WWIIEnum.oHeroTable[(int)heroId].name_id);
			m_pManager.SetVariableValue("weakMoney", m_pDict.GetIntByName("WeakMoney").ToString());
			m_pManager.SetVariableValue("strongMoney", m_pDict.GetIntByName("StrongMoney").ToString());
			
			m_pManager.SetVariableValue("lowPriceTraining", trainingPrice.ToString());
			
			if(m_pDict.GetIntByName("WeakMoney")>=trainingPrice)
			{
				m_pPopUp.SetTitle("TrainingAskTitle");
				m_pPopUp.SetContent("TrainingAsk");
				m_pPopUp.GetCancelButton().SetCallback(ClosePopUp);
				m_pPopUp.GetOkButton().SetCallback(HeroTrainConfirmClick);
				m_pPopUp.GetOkButton().SetSoundTap("Train");
			}
			else
			{ // conversion weak money to train 
				// Shortfall in weak money is converted to a strong price, and that strong amount
				// back to weak; the weak amount added later is the converted one, not the raw
				// shortfall.
				m_iStrongConversion = WWIIMoney.WeakToStrong(trainingPrice - m_pDict.GetIntByName("WeakMoney"));
				m_iWeakConversion = WWIIMoney.StrongToWeak(m_iStrongConversion);
				m_pManager.SetVariableValue("lowPriceTrainingDiff", (trainingPrice-m_pDict.GetIntByName("WeakMoney")).ToString());
				m_pManager.SetVariableValue("conversionStrong", m_iStrongConversion.ToString());
				m_pManager.SetVariableValue("conversionWeak", m_iWeakConversion.ToString());
				m_pPopUp.SetTitle("NotEnoughtGoldCoinsTitle");
				m_pPopUp.SetContent("ConversionTrainingText");
				m_pPopUp.GetCancelButton().SetCallback(ClosePopUp);
				m_pPopUp.GetOkButton().SetCallback(ConversionToTrainClick);
			}
			m_pPopUp.Show();
		}

		/// <summary>
		/// Runs as the OK callback of the training popup, or through ConversionToTrainClick after
		/// the exchange, and relies on m_iSelectedSlot still naming the slot chosen in
		/// HeroTrainClick.
		/// </summary>
		public void HeroTrainConfirmClick(Widget pSender)
		{
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			int trainingPrice = WWIIMoney.TrainingPrice(WWIIMoney.oHeroPriceTable[(int)heroId].train_cost, m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString()) - WWIIEnum.oHeroTable[(int)heroId].starting_lvl);
			// Deducts the price without checking the balance; the caller is expected to have
			// checked or converted enough weak money first.
			m_pDict.SetIntSetting("WeakMoney", m_pDict.GetIntByName("WeakMoney") - trainingPrice);
			
			int heroLvl = m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString())+1;
			
			m_pDict.SetIntSetting("HeroLvl" + Convert.ToInt32(heroId).ToString(), heroLvl);
			
			m_pManager.SetVariableValue("heroLevel", heroLvl.ToString());

			// Redraws the slot and the money labels with the new level and balance before the
			// popup is switched to the confirmation text.
			HeroUpdate();

			m_pPopUp.GetOkButton().SetSoundTap("InterfaceTap");
			m_pPopUp.SetTitle("TrainHeroConfirmationTitle");
			m_pPopUp.SetContent("TrainHeroConfirmation");
			m_pPopUp.EnableCancelButton(false);
			m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			
			AppMain.application.GetSoundEngine().PlaySound("Train");
			
			// Persists the new balance and level immediately.
			UserSettingsHelper.Save();
		}

		/// <summary>
		/// Also registered as the Buy button callback of locked slots, so it opens the same
		/// presentation screen for both locked and unlocked heroes.
		/// </summary>
		public virtual void HeroDetailsClick(Widget pSender)
		{
			SelectedRow(pSender);
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);

			m_pHeroPresentationMenu.SetSelectedHero(heroId, m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString()));
			
			bool bIsHeroUnlocked = m_pDict.GetBoolByName("HeroUnlocked" + Convert.ToInt32(heroId).ToString());
			
			// Buy buttons are enabled only while the hero is still locked.
			m_pHeroPresentationMenu.EnableBuyButtons(!bIsHeroUnlocked, true);
			
			Price oHeroPrice = WWIIMoney.oHeroPriceTable[(int)heroId];
			
			// The grade texture index is the grade capped at 10 minus one, so grade 3 uses texture
			// 2 and grade 14 uses texture 9.
			m_pPopUpGeneralBuy.GetWidgetAtPath("BuySection.Grade").SetBackgroundTexture(m_aGradesTexture[(oHeroPrice.grade<=10 ? oHeroPrice.grade : 10) - 1]);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.GradeNumber").SetText(oHeroPrice.grade.ToString());
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.WeakMoney").SetText(oHeroPrice.weakMoney.ToString());
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.StrongMoney").SetText(oHeroPrice.strongMoney.ToString());

			m_pContainer.SwitchWidget(m_pHeroPresentationMenu.GetWindow());
		}

		/// <summary>
		/// Purchase with weak money; the container popup is closed first, since this is reachable
		/// from the general buy popup.
		/// </summary>
		public void HeroBuywXpClick(Widget pSender)
		{
			m_pContainer.HidePopup();
			
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			
			m_pManager.ClearVariables();
			m_pManager.SetVariableValue("heroName", WWIIEnum.oHeroTable[(int)heroId].name_id);
			m_pManager.SetVariableValue("weakMoney", m_pDict.GetIntByName("WeakMoney").ToString());
			m_pManager.SetVariableValue("strongMoney", m_pDict.GetIntByName("StrongMoney").ToString());
			
			// Rank requirement is tested before money, so a player short on both only sees the
			// rank message.
			if(m_pDict.GetIntByName("PlayerLvl")<WWIIMoney.oHeroPriceTable[(int)heroId].grade)
			{ // player rank not high enought to buy hero
				m_pPopUp.SetTitle("RankRequiredTItle");
				m_pPopUp.SetContent("RankRequiredHeroText");
				m_pPopUp.EnableCancelButton(false);
				m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			}
			else if (m_pDict.GetIntByName("WeakMoney") >= WWIIMoney.oHeroPriceTable[(int)heroId].weakMoney)
			{ // enough weak money to buy hero
				m_pManager.SetVariableValue("lowPriceHero", WWIIMoney.oHeroPriceTable[(int)heroId].weakMoney.ToString());
				m_pPopUp.SetTitle("BuyHeroTitle");
				m_pPopUp.SetContent("BuyHeroWeakAsk");
				m_pPopUp.GetCancelButton().SetCallback(ClosePopUp);
				m_pPopUp.GetOkButton().SetCallback(HeroBuywXpConfirmClick);
				m_pPopUp.GetOkButton().SetSoundTap("Train");
			}
			else
			{ // conversion weak money to buy hero 
				// Same conversion as in training: the shortfall is priced in strong money and the
				// weak amount credited is derived back from that price.
				m_iStrongConversion = WWIIMoney.WeakToStrong(WWIIMoney.oHeroPriceTable[(int)heroId].weakMoney - m_pDict.GetIntByName("WeakMoney"));
				m_iWeakConversion = WWIIMoney.StrongToWeak(m_iStrongConversion);
				m_pManager.SetVariableValue("lowPriceHeroDiff", (WWIIMoney.oHeroPriceTable[(int)heroId].weakMoney-m_pDict.GetIntByName("WeakMoney")).ToString());
				m_pManager.SetVariableValue("conversionStrong", m_iStrongConversion.ToString());
				m_pManager.SetVariableValue("conversionWeak", m_iWeakConversion.ToString());
				m_pPopUp.SetTitle("NotEnoughtGoldCoinsTitle");
				m_pPopUp.SetContent("ConversionHeroText");
				m_pPopUp.GetCancelButton().SetCallback(ClosePopUp);
				m_pPopUp.GetOkButton().SetCallback(ConversionToBuyClick);
			}
			m_pPopUp.Show();
		}

		/// <summary>
		/// Purchase with strong money; with too little, no conversion is offered, only an error
		/// popup.
		/// </summary>
		public void HeroBuyClick(Widget pSender)
		{
			m_pContainer.HidePopup();
			
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			
			if(m_pDict.GetIntByName("StrongMoney") >= WWIIMoney.oHeroPriceTable[(int)heroId].strongMoney)
			{
				m_pManager.ClearVariables();
				m_pManager.SetVariableValue("heroName", WWIIEnum.oHeroTable[(int)heroId].name_id);
				
				m_pManager.SetVariableValue("highPriceHero", WWIIMoney.oHeroPriceTable[(int)heroId].strongMoney.ToString());
				
				m_pPopUp.SetTitle("BuyHeroTitle");
				m_pPopUp.SetContent("BuyHeroStrongAsk");
				m_pPopUp.GetCancelButton().SetCallback(ClosePopUp);
				m_pPopUp.GetOkButton().SetCallback(HeroBuyConfirmClick);
				m_pPopUp.GetOkButton().SetSoundTap("Train");
			}
			else
			{ // not enough strong money to buy hero
				m_pPopUp.EnableCancelButton(false);
				m_pPopUp.SetTitle("NotEnoughtBulkyCashTitle");
				m_pPopUp.SetContent("NotEnoughtBulkyCashText");
				m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			}
			m_pPopUp.Show();
		}

		// Unlock a hero bying him with weak money
		public void HeroBuywXpConfirmClick(Widget pSender)
		{
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			m_pDict.SetBoolSetting("HeroUnlocked" + Convert.ToInt32(heroId).ToString(), true);
			m_pDict.SetIntSetting("WeakMoney", m_pDict.GetIntByName("WeakMoney") - WWIIMoney.oHeroPriceTable[(int)heroId].weakMoney);
			
			HeroUpdate();

			m_pPopUp.SetTitle("BuyHeroConfirmationTitle");
			m_pPopUp.SetContent("BuyHeroConfirmation");
			m_pPopUp.EnableCancelButton(false);
			m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			m_pPopUp.GetOkButton().SetSoundTap("InterfaceTap");

			m_pHeroPresentationMenu.SetSelectedHero(heroId, m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString()));
			m_pHeroPresentationMenu.EnableBuyButtons(false, true);
			
			AppMain.application.GetSoundEngine().PlaySound("Train");
			
			UserSettingsHelper.Save();
		}
		
		// Unlock a hero buying him with bulky money
		public void HeroBuyConfirmClick(Widget pSender)
		{
			HeroId heroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot);
			m_pDict.SetBoolSetting("HeroUnlocked"+ Convert.ToInt32(heroId).ToString(), true);
			m_pDict.SetIntSetting("StrongMoney", m_pDict.GetIntByName("StrongMoney") - WWIIMoney.oHeroPriceTable[(int)heroId].strongMoney);
			
			HeroUpdate();

			m_pPopUp.SetTitle("BuyHeroConfirmationTitle");
			m_pPopUp.SetContent("BuyHeroConfirmation");
			m_pPopUp.EnableCancelButton(false);
			m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			m_pPopUp.GetOkButton().SetSoundTap("InterfaceTap");

			m_pHeroPresentationMenu.SetSelectedHero(heroId, m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(heroId).ToString()));
			m_pHeroPresentationMenu.EnableBuyButtons(false, true);
			
			AppMain.application.GetSoundEngine().PlaySound("Train");
			
			UserSettingsHelper.Save();
		}

		/// <summary>
		/// Redraws the money and rank header and only the slot at m_iSelectedSlot, then
		/// re-evaluates Play; callers change the slot first when another slot must be drawn.
		/// </summary>
		public virtual void HeroUpdate()
		{
			m_pWindow.GetWidgetAtPath<Label>("WeakMoneyLabel").SetText(m_pDict.GetIntByName("WeakMoney").ToString());
			m_pWindow.GetWidgetAtPath<Label>("StrongMoneyLabel").SetText(m_pDict.GetIntByName("StrongMoney").ToString());
			m_pWindow.GetWidgetAtPath<Label>("GradeNumber").SetText(m_pDict.GetIntByName("PlayerLvl").ToString());
			// Uses the player level capped at 10 minus one as the grade texture index, as in
			// HeroDetailsClick.
			m_pWindow.GetWidgetAtPath("Grade").SetBackgroundTexture(m_aGradesTexture[(m_pDict.GetIntByName("PlayerLvl")<=10 ? m_pDict.GetIntByName("PlayerLvl") : 10) - 1]);
			
			Window pWindow = m_pSlotWindow[m_iSelectedSlot];
			
			bool isEmpty = m_aHeroIndex[m_iSelectedSlot] < 0;
			
			ShowSlot(pWindow, !isEmpty);

			// An empty slot shows its role title instead of a hero and clears its selected hero.
			if(isEmpty)
			{
				string slotTitle = null;
				switch(m_iSelectedSlot)
				{
					case 0:
						slotTitle = "SlotShooterTitle";
						break;
					case 1:
						slotTitle = "SlotGunnerTitle";
						break;
					case 2:
						slotTitle = "SlotSupportTitle";
						break;
				}
				
				pWindow.GetWidgetAtPath<Label>("HeroTitle").SetText(slotTitle);
				m_aSelectedHero[m_iSelectedSlot] = -1;
			}
			else
			{
				Hero pHero;
				// Hero id from cycle index and slot, e.g. index 2 in slot 1 gives table entry 7.
				pHero = WWIIEnum.oHeroTable[m_aHeroIndex[m_iSelectedSlot]*3 + m_iSelectedSlot];
				int lvl = m_pDict.GetIntByName("HeroLvl" + Convert.ToInt32(pHero.id).ToString());
				
				Label title = pWindow.GetWidgetAtPath<Label>("HeroTitle");
				title.SetText(pHero.name_id);
				
				bool bHeroUnlocked = m_pDict.GetBoolByName("HeroUnlocked" + Convert.ToInt32(pHero.id).ToString());

				OnOffButton pOnOffButton = pWindow.GetWidgetAtPath<OnOffButton>("Train");

				// Unlocked heroes get a blue Train button; locked ones get a red Buy button that
				// opens the details screen.
				if(bHeroUnlocked)
				{
					pOnOffButton.SetText("Train");
					pOnOffButton.SetCallback(HeroTrainClick);
					pOnOffButton.SetNormalTexture(m_TextureTable[BLUE_BUTTON_NORMAL] as Texture2D);
					pOnOffButton.SetPressedTexture(m_TextureTable[BLUE_BUTTON_CLICK] as Texture2D);
					pOnOffButton.SetOffStateTexture(m_TextureTable[BLUE_BUTTON_OFF] as Texture2D);
					
					pWindow.GetWidgetAtPath("QMark").SetBackgroundTexture(m_TextureTable[NORMAL_QUESTION_MARK] as Texture2D);
				}
				else
				{
					pOnOffButton.SetText("Buy");
					pOnOffButton.SetCallback(HeroDetailsClick);
					pOnOffButton.SetNormalTexture(m_TextureTable[RED_BUTTON_NORMAL] as Texture2D);
					pOnOffButton.SetPressedTexture(m_TextureTable[RED_BUTTON_CLICK] as Texture2D);
					pOnOffButton.SetOffStateTexture(m_TextureTable[RED_BUTTON_OFF] as Texture2D);
					
					pWindow.GetWidgetAtPath("QMark").SetBackgroundTexture(m_TextureTable[GREY_QUESTION_MARK] as Texture2D);
				}

				Button pButton = pWindow.GetWidgetAtPath<Button>("Hero");
				pButton.SetNormalTexture(m_TextureTable[pHero.texture_id] as Texture2D);
				pButton.SetEnabled(true);
				pWindow.GetWidgetAtPath<Label>("Power01").SetText(pHero.power1);
				pWindow.GetWidgetAtPath("PowerPic01").SetBackgroundTexture(m_TextureTable[pHero.power1] as Texture2D);
				pWindow.GetWidgetAtPath<Label>("Power02").SetText(pHero.power2);
				pWindow.GetWidgetAtPath("PowerPic02").SetBackgroundTexture(m_TextureTable[pHero.power2] as Texture2D);
				
				pWindow.GetWidgetAtPath("Locked").SetVisible(!bHeroUnlocked);
				
				pWindow.GetWidgetAtPath<Label>("LvlLabel").SetText(lvl.ToString());
				
				// A locked hero is shown but counts as unselected, which keeps Play off.
				m_aSelectedHero[m_iSelectedSlot] = bHeroUnlocked ? (int)pHero.id : -1;
			}
			ValidateUpdate();
		}
		
		/// <summary>
		/// Shows or hides every hero widget of a slot together; the "SelectLabel" prompt takes the
		/// opposite visibility.
		/// </summary>
		public void ShowSlot(Window pWindow, bool bVisible)
		{
			pWindow.GetWidgetAtPath("Hero").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Hero").SetEnabled(bVisible);
			pWindow.GetWidgetAtPath("Locked").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Frame").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("PowerPic01").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Power01").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("PowerPic02").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Power02").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Train").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Train").SetEnabled(bVisible);
			pWindow.GetWidgetAtPath("QMark").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("Lvl").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("LvlLabel").SetVisible(bVisible);
			pWindow.GetWidgetAtPath("SelectLabel").SetVisible(!bVisible);
		}
		
		/// <summary>
		/// OK callback of the training conversion popup; uses the amounts stored by HeroTrainClick,
		/// exchanges strong for weak money, then completes training.
		/// </summary>
		public void ConversionToTrainClick(Widget pSender)
		{
			if(m_pDict.GetIntByName("StrongMoney")>=m_iStrongConversion)
			{
				m_pDict.SetIntSetting("StrongMoney", m_pDict.GetIntByName("StrongMoney")-m_iStrongConversion);
				m_pDict.SetIntSetting("WeakMoney", m_pDict.GetIntByName("WeakMoney")+m_iWeakConversion);
				HeroTrainConfirmClick(pSender);
			}
			else
			{
				// On failure the popup is reconfigured in place; it is not shown again here since
				// it is already open.
				m_pPopUp.EnableCancelButton(false);
				m_pPopUp.SetTitle("NotEnoughtBulkyCashTitle");
				m_pPopUp.SetContent("NotEnoughtBulkyCashText");
				m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			}
		}
		
		/// <summary>
		/// Same exchange as ConversionToTrainClick, with amounts stored by HeroBuywXpClick,
		/// followed by the weak money purchase.
		/// </summary>
		public void ConversionToBuyClick(Widget pSender)
		{
			if(m_pDict.GetIntByName("StrongMoney")>=m_iStrongConversion)
			{
				m_pDict.SetIntSetting("StrongMoney", m_pDict.GetIntByName("StrongMoney")-m_iStrongConversion);
				m_pDict.SetIntSetting("WeakMoney", m_pDict.GetIntByName("WeakMoney")+m_iWeakConversion);
				HeroBuywXpConfirmClick(pSender);
			}
			else
			{
				m_pPopUp.EnableCancelButton(false);
				m_pPopUp.SetTitle("NotEnoughtBulkyCashTitle");
				m_pPopUp.SetContent("NotEnoughtBulkyCashText");
				m_pPopUp.GetOkButton().SetCallback(ClosePopUp);
			}
		}

		public void BuyCash(Widget pSender)
		{
			ClosePopUp(pSender);
		}

		/// <summary>
		/// Refreshes the money labels and the current slot when a bulky purchase finishes.
		/// </summary>
		public void BulkyPurchaseCallback(string sName)
		{
			HeroUpdate();
		}
		
		/// <summary>
		/// Opens the buy popup whose grade and prices HeroDetailsClick filled in.
		/// </summary>
		public void GeneralBuyClick(Widget pSender)
		{
			m_pContainer.ShowPopup(m_pPopUpGeneralBuy);
		}

		/// <summary>
		/// Play is switched off while any slot has no unlocked hero; pressing it off then calls
		/// LockedHero.
		/// </summary>
		public virtual void ValidateUpdate()
		{
			bool bIsFormationValid = m_aSelectedHero[0] != -1 && m_aSelectedHero[1] != -1 && m_aSelectedHero[2] != -1;
			OnOffButton pPlayButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Play");
			pPlayButton.SetStateOff(!bIsFormationValid);
		}
	}
}
