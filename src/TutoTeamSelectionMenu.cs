/*
 * Runs a tutorial version of the team selection screen, chosen by the saved CurrentMission
 * setting. Init loads the layout, hero textures, detail menu and buy popup, wires the usual
 * callbacks, then calls InitMission2 or InitMission3. Those methods lock most widgets and register
 * the mission's popups. Launch shows the first popup. After that, m_iState moves forward through
 * CallbackOkPopUp (each Ok press) and ClosePopUp, and the state decides which buttons come back.
 * Disabled buttons point to DoNothing, which shows the last popup again. A slot's hero is found as
 * index*3+slot in the hero and price tables.
 */
using System;
using System.Collections;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class TutoTeamSelectionMenu:TeamSelectMenu
	{
		/// <summary>
		/// Keys into m_TextureTable for the two placeholder portraits on mission 2's locked slots;
		/// only InitMission2 loads them.
		/// </summary>
		private const string UNAVAILABLE1 = "HERO_UNAVAILABLE_1";
		private const string UNAVAILABLE2 = "HERO_UNAVAILABLE_2";
		/// <summary>
		/// Info icon keys loaded in Init: the grey one marks a slot whose hero button is disabled,
		/// and the normal one is put back by ReactivateButtons and ClosePopUp.
		/// </summary>
		private const string GREY_QUESTION_MARK = "GREY_QUESTION_MARK";
		private const string NORMAL_QUESTION_MARK = "NORMAL_QUESTION_MARK";
		
		/// <summary>
		/// Compared with the saved CurrentMission value; any other value skips all tutorial setup,
		/// so no popups are registered and Launch shows nothing.
		/// </summary>
		private const int MISSION2 = 1;
		private const int MISSION3 = 2;
		
		private int m_iCurrentMission;
		
		// 0 - intro, 1 - first popup, 2- second popup, 3 - buy alert (mission 3)
		private int m_iState;
		
		/// <summary>
		/// Set by LaunchPopup; DoNothing shows it again and CloseRepeatPopUp hides it. While it is
		/// null, both of those do nothing.
		/// </summary>
		private Window m_pLastPopUp;
		
		// Popups
		private Hashtable m_oPopUps = new Hashtable();
		
		/// <summary>
		/// Created only by InitMission3; its validate button leads to AddonUnlocked.
		/// </summary>
		private BilanHeroMenu m_pBilanHeroMenu;
		
		public TutoTeamSelectionMenu( ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene) : base(pManager, pContainer, pScene, pUIScene)
		{
		}
		
		public override void Init(Sce.PlayStation.Core.Graphics.Texture2D[] aGradesTexture)	
		{		
			// The parsed window is moved out of the UI scene into the container, the same as every
			// popup loaded below.
			m_pUIScene.ParseXMLMenu(new ResourceInfo("TeamSelection"));
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("Heroes");
			
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);
			
			m_aGradesTexture = aGradesTexture;
			
			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");
			
			m_pLastPopUp = null;
			
			m_pPopUp = new PopUpMenu(m_pManager, m_pContainer, m_pScene, m_pUIScene);
			m_pPopUp.Init();

			// Loads three textures for each of the 13 hero table entries, keyed by the same
			// strings that HeroUpdate and the detail menu later use to look them up.
			for(int i = 0; i < 13; i++)
			{
				m_TextureTable[WWIIEnum.oHeroTable[i].texture_id] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].texture_id));			
				m_TextureTable[WWIIEnum.oHeroTable[i].power1] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power1));		
				m_TextureTable[WWIIEnum.oHeroTable[i].power2] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power2));		
			}	
			m_TextureTable[GREY_QUESTION_MARK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoOff"));
			m_TextureTable[NORMAL_QUESTION_MARK] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoNormal"));
		
		
			m_pHeroPresentationMenu = new HeroPresentationMenu(m_pManager, m_pContainer, m_pScene, m_pUIScene, m_TextureTable, aGradesTexture);
			m_pHeroPresentationMenu.Init();	
			m_pHeroPresentationMenu.GetBackButton().SetCallback(ReturnHere);
			
			// General buy popup
			m_pUIScene.ParseXMLMenu(new ResourceInfo("PopUpBuyHero"));
			m_pPopUpGeneralBuy = m_pUIScene.GetWidgetAtPath<Window>("PopUpBuyHero");
			m_pUIScene.RemoveWidget(m_pPopUpGeneralBuy);
			m_pContainer.AddWidget(m_pPopUpGeneralBuy);

			// Slot order matters: slot i shows table entry m_aHeroIndex[i]*3+i. Left arrows are
			// stored at 0-2 and right arrows at 3-5.
			m_pSlotWindow[0] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot1");
			m_pSlotWindow[1] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot2");
			m_pSlotWindow[2] = m_pWindow.GetWidgetAtPath<Window>("HeroSlot3");

			for(int i = 0; i < 3; i++)
			{
				m_pArrowWidgets[i] = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow");
				m_pArrowWidgets[i+3] = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow");
				
				m_vArrowLocations[i] = m_pArrowWidgets[i].GetLocation();
				m_vArrowLocations[i+3] = m_pArrowWidgets[i+3].GetLocation();
				
				m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow").SetCallback(HeroLeftClick); 
				m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow").SetCallback(HeroRightClick);
				m_pSlotWindow[i].GetWidgetAtPath<Button>("Hero").SetCallback(HeroDetailsClick);
				
				m_aHeroIndex[i] = 0;
			}
			
			m_pHeroPresentationMenu.GetBuyXpButton().SetCallback(HeroBuywXpClick);
			m_pHeroPresentationMenu.GetBuyGoldButton().SetCallback(HeroBuyClick);
		
			m_pHeroPresentationMenu.GetGeneralBuyButton().SetCallback(GeneralBuyClick);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("BuySection.BuyWeak").SetCallback(HeroBuywXpClick);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("BuySection.BuyStrong").SetCallback(HeroBuyClick);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>("Cancel").SetCallback(ClosePopUp);
			
			
			
			// Init pour chaque mission
			m_iCurrentMission = m_pDict.GetIntByName("CurrentMission");
			// Runs last, because the mission setup overrides the callbacks and textures wired
			// above.
			switch( m_iCurrentMission )
			{
				case MISSION2 :
					InitMission2();
					break;
				case MISSION3 :
					InitMission3();
					break;
			}
		}
		
		/// <summary>
		/// Must follow Init, since the popups it shows are registered by InitMission2/3. In mission
		/// 3 without enough money, it jumps to state 3 and shows popup 07. The first Ok then raises
		/// the state to 4, which unlocks Play and opens the summary menu.
		/// </summary>
		public void Launch()
		{
			if( m_iState == 0 && m_iCurrentMission == MISSION2 ) // Init
			{
				LaunchPopup("PopUpTeamMenu01"); 
			}
			if(m_iState == 0 && m_iCurrentMission == MISSION3)
			{
				if( !HasEnoughMoneyForHeroBuy())
				{
					m_iState = 3;
					ReactivateButtons();
					LaunchPopup("PopUpTeamMenu07");
				}
				else
				{
					LaunchPopup("PopUpTeamMenu05");
				}
			}
		}
		
		// Mission 2 
		public void InitMission2()
		{
			// Placeholder portraits for slots 2 and 3; they are set after HeroUpdate below so they
			// override the real hero textures.
			m_TextureTable[UNAVAILABLE1] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("HeroTuto02"));
			m_TextureTable[UNAVAILABLE2] = m_pScene.GetTextureBank().GetTexture(new ResourceInfo("HeroTuto03"));
			
			// On force les héros
			m_aSelectedHero[0] = (int)HeroId.E_HERO_1;
			m_aSelectedHero[1] = (int)HeroId.E_HERO_2;
			m_aSelectedHero[2] = (int)HeroId.E_HERO_3;
			
			// Et on update les slots
			m_iSelectedSlot = 0;
			HeroUpdate();
			m_iSelectedSlot = 1;
			HeroUpdate();
			m_iSelectedSlot = 2;
			HeroUpdate();
			
			m_iSelectedSlot = 0; // Slot par défaut, sera overloadé si on ouvre le menu détail
			m_iState = 0;
			
			// Slot 1
			Button oSlot1Hero = m_pSlotWindow[0].GetWidgetAtPath<Button>("Hero");
			// Slot 1 is blocked until ClosePopUp in state 1 gives it HeroDetailsClick back. Until
			// then, a tap shows the last popup again through DoNothing.
			oSlot1Hero.SetCallback(DoNothing);
			
			// Les flèches gauche droite du lvl 1 sont désactivées
			OnOffButton oLeftArrow = m_pSlotWindow[0].GetWidgetAtPath<OnOffButton>("LeftArrow");
			oLeftArrow.SetStateOff(true);
			oLeftArrow.SetOffCallback(DoNothing);
			OnOffButton oRightArrow = m_pSlotWindow[0].GetWidgetAtPath<OnOffButton>("RightArrow");
			oRightArrow.SetStateOff(true);
			oRightArrow.SetOffCallback(DoNothing);
			
			//Par conséquent, le pictogramme d'infos grisé
			m_pSlotWindow[0].GetWidgetAtPath<Widget>("QMark").SetBackgroundTexture(m_TextureTable[GREY_QUESTION_MARK] as Texture2D);
			
		
			// On désactive les boutons de validation
			OnOffButton oBackButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Back");
			oBackButton.SetStateOff(true);
			oBackButton.SetOffCallback(DoNothing);
			OnOffButton oPlayButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Play");
			oPlayButton.SetStateOff(true);
			oPlayButton.SetOffCallback(DoNothing);
			
			// Slot 2 et Slot 3
			m_pSlotWindow[1].GetWidgetAtPath<Button>("Hero").SetNormalTexture(m_TextureTable[UNAVAILABLE1] as Texture2D);
			m_pSlotWindow[2].GetWidgetAtPath<Button>("Hero").SetNormalTexture(m_TextureTable[UNAVAILABLE2] as Texture2D);
			for(int i = 1; i < 3; i++)
			{
				// Parcours de tous les widgets pour les désactiver
				OnOffButton oLeftArrowOther = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow");
				oLeftArrowOther.SetStateOff(true);
				oLeftArrowOther.SetOffCallback(DoNothing);
				OnOffButton oRightArrowOther = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow");
				oRightArrowOther.SetStateOff(true);
				oRightArrowOther.SetOffCallback(DoNothing);
				
				Button oHeroOther = m_pSlotWindow[i].GetWidgetAtPath<Button>("Hero");
				oHeroOther.SetCallback(DoNothing);
				
				OnOffButton oTrainOther = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("Train");
				oTrainOther.SetCallback(DoNothing);
				oTrainOther.SetEnabled(false);
				oTrainOther.SetVisible(false);
				
				m_pSlotWindow[i].GetWidgetAtPath<Label>("HeroTitle").SetText("heroNameUnavailable");
				
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("PowerPic01").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("PowerPic02").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("Lvl").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("QMark").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Label>("Power01").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Label>("Power02").SetVisible(false);
				m_pSlotWindow[i].GetWidgetAtPath<Label>("LvlLabel").SetVisible(false);
			}	
			
			// Init popups
			string[] aPopups = new string[4] 
			{
				"TeamMenu01",
				"TeamMenu02",
				"TeamMenu03",
				"TeamMenu04"
			};
			// Fills the heroName variable with hero 1's name id before the mission 2 popups are
			// parsed.
			m_pManager.SetVariableValue("heroName", WWIIEnum.oHeroTable[(int)HeroId.E_HERO_1].name_id);
			
			// Hashtable.Add throws if a name is already registered, so each InitMission method can
			// run only once per instance.
			for(int i = 0; i < aPopups.Length; i++)
			{
				string sName = "PopUp" + aPopups[i];
				m_pUIScene.ParseXMLMenu(new ResourceInfo(sName));
				Window oPopUp = m_pUIScene.GetWidgetAtPath<Window>(sName);
				m_pUIScene.RemoveWidget(oPopUp);
				m_pContainer.AddWidget(oPopUp);				
				m_oPopUps.Add(sName, oPopUp);
			}
		}
		
		// Mission 3 
		public void InitMission3()
		{
			m_iState = 0;
			// The HeroUnlocked2 save flag is the opposite of affordability. A player who can pay
			// sees the hero as not owned and is offered the purchase. One who cannot gets it
			// unlocked and is sent on to training.
			if( HasEnoughMoneyForHeroBuy())
			{
				m_pDict.SetBoolSetting("HeroUnlocked2", false);
			}
			else
			{
				m_pDict.SetBoolSetting("HeroUnlocked2", true);
			}
			
			// Et on update les slots
			m_iSelectedSlot = 0;
			HeroUpdate();
			m_iSelectedSlot = 1;
			HeroUpdate();
			m_iSelectedSlot = 2;
			HeroUpdate();
			
			m_iSelectedSlot = 0; // Slot par défaut, sera overloadé si on ouvre le menu détail
			
			// On désactive les boutons de validation
			OnOffButton oBackButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Back");
			oBackButton.SetStateOff(true);
			oBackButton.SetOffCallback(DoNothing);
			OnOffButton oPlayButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Play");
			oPlayButton.SetStateOff(true);
			oPlayButton.SetOffCallback(DoNothing);
			// Locks all three slots, including their arrows and training buttons; slot 3's button
			// is turned back on just below.
			for(int i = 0; i < 3; i++)
			{
				// On désactive les boutons
				Button oHero = m_pSlotWindow[i].GetWidgetAtPath<Button>("Hero");
				oHero.SetCallback(DoNothing);
				OnOffButton oLeftArrow = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("LeftArrow");
				oLeftArrow.SetOffCallback(DoNothing);
				oLeftArrow.SetStateOff(true);
				oLeftArrow.SetOffCallback(DoNothing);
				OnOffButton oRightArrow = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("RightArrow");
				oRightArrow.SetOffCallback(DoNothing);
				oRightArrow.SetStateOff(true);
				
				//Par conséquent, le pictogramme d'infos grisé
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("QMark").SetBackgroundTexture(m_TextureTable[GREY_QUESTION_MARK] as Texture2D);
				
				
				// On désactive le bouton entraîner
				OnOffButton oTrain = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("Train");
				oTrain.SetCallback(DoNothing);
				oTrain.SetEnabled(false);
				oTrain.SetVisible(false);
			}
			
			// ...Sauf pour le slot 3 : nous voulons proposer l'achat du héros bonus
			OnOffButton oSlot3Train = m_pSlotWindow[2].GetWidgetAtPath<OnOffButton>("Train");
			if( HasEnoughMoneyForHeroBuy())
			{
				oSlot3Train.SetText("Buy");
				oSlot3Train.SetCallback(HeroDetailsClick);
			}
			else
			{
				oSlot3Train.SetText("Train");
				oSlot3Train.SetCallback(HeroTrainClick);
			}
			oSlot3Train.SetEnabled(true);
			oSlot3Train.SetVisible(true);
			
			// Popups 
			string[] aPopups = new string[3] 
			{
				"TeamMenu05",
				"TeamMenu06",
				"TeamMenu07"
			};
			for(int i = 0; i < aPopups.Length; i++)
			{
				string sName = "PopUp" + aPopups[i];
				m_pUIScene.ParseXMLMenu(new ResourceInfo(sName));
				Window oPopUp = m_pUIScene.GetWidgetAtPath<Window>(sName);
				m_pUIScene.RemoveWidget(oPopUp);
				m_pContainer.AddWidget(oPopUp);				
				m_oPopUps.Add(sName, oPopUp);
			}

			// Menu bilan
			m_pBilanHeroMenu = new BilanHeroMenu(m_pManager, m_pContainer, m_pScene, m_pUIScene);
			m_pBilanHeroMenu.Init();
			m_pBilanHeroMenu.GetValidateButton().SetCallback(AddonUnlocked);
			
			// overload du texte
			m_pBilanHeroMenu.SetHero(HeroId.E_HERO_4);
		}
		
		public bool HasEnoughMoneyForHeroBuy()
		{
			// Compares saved weak money with price table entry 2; exactly the price counts as
			// enough.
			return m_pDict.GetIntByName("WeakMoney") >= WWIIMoney.oHeroPriceTable[2].weakMoney ;
		}
		
		public int GetHeroLevel(int iHeroId)
		{
			return m_pDict.GetIntByName("HeroLvl"+iHeroId);
		}
		
		public void ReactivateButtons()
		{
			// Restores hero buttons, info icons and training buttons on all three slots, plus the
			// detail menu's back button. Arrows stay as they were.
			for(int i = 0; i < 3; i++)
			{
				// On réactive les boutons
				Button oHero = m_pSlotWindow[i].GetWidgetAtPath<Button>("Hero");
				oHero.SetCallback(HeroDetailsClick);
				oHero.SetEnabled(true);
				m_pSlotWindow[i].GetWidgetAtPath<Widget>("QMark").SetBackgroundTexture(m_TextureTable[NORMAL_QUESTION_MARK] as Texture2D);
				OnOffButton oTrain = m_pSlotWindow[i].GetWidgetAtPath<OnOffButton>("Train");
				oTrain.SetCallback(HeroTrainClick);
				oTrain.SetEnabled(true);
				oTrain.SetVisible(true);
			}
			m_pHeroPresentationMenu.GetBackButton().SetEnabled(true);
			m_pHeroPresentationMenu.GetBackButton().SetCallback(ReturnHere);
		}
		
		public override void SelectedRow(Widget pSender)
		{
			// The slot comes from the sender's parent window name; any other name leaves
			// m_iSelectedSlot unchanged.
			string sName = pSender.GetParent().GetName();
			
			if( sName == "HeroSlot1" )			m_iSelectedSlot = 0;
			else if( sName == "HeroSlot2" )		m_iSelectedSlot = 1;
			else if( sName == "HeroSlot3" )		m_iSelectedSlot = 2;						
		}
		
		public override void ClosePopUp(Widget pSender)
		{ 
			if( m_pPopUp != null )
			{
				m_pPopUp.EnableCancelButton(true);
				m_pPopUp.Hide();
			}
			
			// Mission 2: Launch shows popup 01 at state 0, and its Ok raises the state to 1.
			// Closing here then shows popup 02 and unlocks Play and slot 1's details.
			if( m_iState == 1 && m_iCurrentMission == MISSION2 )
			{
				LaunchPopup("PopUpTeamMenu02"); 
				// Two increments take the state to 3, past this branch, so it cannot run twice.
				m_iState++; m_iState++;
				
				OnOffButton oPlayButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Play");
				oPlayButton.SetStateOff(false);
				oPlayButton.SetEnabled(true);
				
				m_pSlotWindow[0].GetWidgetAtPath<Widget>("QMark").SetBackgroundTexture(m_TextureTable[NORMAL_QUESTION_MARK] as Texture2D);
				Button m_pHero = m_pSlotWindow[0].GetWidgetAtPath<Button>("Hero");
				m_pHero.SetCallback(HeroDetailsClick);
				m_pHero.SetEnabled(true);
			}
			// Mission 3: runs only when the hero was given rather than bought, then moves on to
			// popup 07.
			if( m_iState == 2 && m_iCurrentMission == MISSION3 && m_pDict.GetBoolByName("HeroUnlocked2"))
			{
				ReactivateButtons();
				LaunchPopup("PopUpTeamMenu07");
			}
		}
		
		public void CloseRepeatPopUp(Widget pSender)
		{
			// Paired with DoNothing: this hides the repeated popup and points Ok back to
			// CallbackOkPopUp. Because it skips CallbackOkPopUp, m_iState does not move.
			if( m_pLastPopUp != null )
			{
				m_pContainer.HidePopup();
				m_pLastPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(CallbackOkPopUp);
			}
		}
		
		public override void ReturnHere(Widget pSender)
		{
			m_pContainer.SwitchWidget(m_pWindow);
		}
		
		public void AddonUnlocked(Widget pSender)
		{
			Button m_pHero = m_pSlotWindow[0].GetWidgetAtPath<Button>("Hero");
			OnOffButton oLeftArrow = m_pSlotWindow[0].GetWidgetAtPath<OnOffButton>("LeftArrow");
			// Gives back the slot 1 arrows that InitMission2/3 switched off, then returns to the
			// team window.
			oLeftArrow.SetStateOff(false);
			oLeftArrow.SetOffCallback(HeroLeftClick);
			OnOffButton oRightArrow = m_pSlotWindow[0].GetWidgetAtPath<OnOffButton>("RightArrow");
			oRightArrow.SetStateOff(false);
			oRightArrow.SetOffCallback(HeroRightClick);
			
			ReturnHere(pSender);
		}
		
		///////////////////////////////////////// HERO SELECTION ///////////////////////////////////////////////
		
		public override void HeroLeftClick(Widget pSender)
		{	
			m_iSelectedSlot = 0;
			
			// The arrows always act on slot 1, and its index wraps within 0..1, so it switches
			// between table entries 0 and 3. Example: index 0, left, gives -1, which becomes 1.
			m_aHeroIndex[m_iSelectedSlot]--;
			if(m_aHeroIndex[m_iSelectedSlot] < 0) m_aHeroIndex[m_iSelectedSlot] = 1;
			
			HeroUpdate();
		}
		
		public override void HeroRightClick(Widget pSender)
		{

			m_iSelectedSlot = 0;

			
			m_aHeroIndex[m_iSelectedSlot]++;
			if(m_aHeroIndex[m_iSelectedSlot] > 1) m_aHeroIndex[m_iSelectedSlot] = 0;
			
			HeroUpdate();
		}
		
		public override void HeroDetailsClick(Widget pSender)
		{
			SelectedRow(pSender);

			// Example: slot 3 (index 2) with index 0 gives hero 2; slot 1 with index 1 gives hero
			// 3.
			HeroId eHeroId = (HeroId)(m_aHeroIndex[m_iSelectedSlot]*3+m_iSelectedSlot);
			m_pHeroPresentationMenu.SetSelectedHero( eHeroId, GetHeroLevel((int)eHeroId));

			bool bHasHero = m_pDict.GetBoolByName("HeroUnlocked"+Convert.ToInt32(eHeroId));
			m_pHeroPresentationMenu.EnableBuyButtons(!bHasHero,true);
			
			Price oPrice = WWIIMoney.oHeroPriceTable[(int)eHeroId];
			// Grades above 10 share the tenth texture; a grade of 12 uses texture index 9 and
			// still shows "12".
			m_pPopUpGeneralBuy.GetWidgetAtPath("BuySection.Grade").SetBackgroundTexture(m_aGradesTexture[(oPrice.grade <= 10? oPrice.grade : 10) -1]);
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.GradeNumber").SetText(oPrice.grade.ToString());
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.WeakMoney").SetText(oPrice.weakMoney.ToString());
			m_pPopUpGeneralBuy.GetWidgetAtPath<Label>("BuySection.StrongMoney").SetText(oPrice.strongMoney.ToString());
			
			m_pContainer.SwitchWidget(m_pHeroPresentationMenu.GetWindow());
			
			// In mission 3 state 1 (after popup 05's Ok), this shows popup 06 and blocks the way
			// back. ReactivateButtons later restores ReturnHere.
			if( m_iState == 1 && m_iCurrentMission == MISSION3)
			{
				LaunchPopup("PopUpTeamMenu06"); 
				m_pHeroPresentationMenu.GetBackButton().SetCallback(DoNothing);
			}
		}
		
		public override void HeroUpdate()
		{
			m_pWindow.GetWidgetAtPath<Label>("WeakMoneyLabel").SetText(m_pDict.GetIntByName("WeakMoney").ToString());
			m_pWindow.GetWidgetAtPath<Label>("StrongMoneyLabel").SetText(m_pDict.GetIntByName("StrongMoney").ToString());
			m_pWindow.GetWidgetAtPath<Label>("GradeNumber").SetText(m_pDict.GetIntByName("PlayerLvl").ToString());
			// The player grade is clamped to 10 the same way as in HeroDetailsClick.
			m_pWindow.GetWidgetAtPath("Grade").SetBackgroundTexture(m_aGradesTexture[(m_pDict.GetIntByName("PlayerLvl") <= 10? m_pDict.GetIntByName("PlayerLvl"): 10) -1]);
			
			Window oHeroSlot = m_pSlotWindow[m_iSelectedSlot];
			// The hero comes from the currently selected slot and its index, so the caller must
			// set m_iSelectedSlot first.
			Hero oHero = WWIIEnum.oHeroTable[m_aHeroIndex[m_iSelectedSlot]*3+m_iSelectedSlot];
			
			Label oTitle = oHeroSlot.GetWidgetAtPath<Label>("HeroTitle");
			oTitle.SetText(oHero.name_id);
			
			bool bHasHero = m_pDict.GetBoolByName("HeroUnlocked"+(int)oHero.id);
			
			OnOffButton oBuyOrTrain = oHeroSlot.GetWidgetAtPath<OnOffButton>("Train");
			
			if(bHasHero)
			{
				oBuyOrTrain.SetText("Train");
				oBuyOrTrain.SetCallback(HeroTrainClick);			
			}
			else
			{
				oBuyOrTrain.SetText("Buy");
				oBuyOrTrain.SetCallback(HeroDetailsClick);			
			}
			
			Button oHeroButton = oHeroSlot.GetWidgetAtPath<Button>("Hero");			
			oHeroButton.SetNormalTexture(m_TextureTable[oHero.texture_id] as Texture2D);
			
			oHeroButton.SetEnabled(bHasHero);
			
			oHeroSlot.GetWidgetAtPath<Label>("Power01").SetText(oHero.power1);
			oHeroSlot.GetWidgetAtPath("PowerPic01").SetBackgroundTexture(m_TextureTable[oHero.power1] as Texture2D);
			oHeroSlot.GetWidgetAtPath<Label>("Power02").SetText(oHero.power2);			
			oHeroSlot.GetWidgetAtPath("PowerPic02").SetBackgroundTexture(m_TextureTable[oHero.power2] as Texture2D);
			
			// Outside mission 2, both the Locked overlay and the slot's selected hero (its id, or
			// -1 when not owned) follow the unlock flag. In mission 2 the overlay and the heroes
			// forced by InitMission2 are left as they are.
			if( m_iCurrentMission!=MISSION2 ) oHeroSlot.GetWidgetAtPath("Locked").SetVisible(!bHasHero);
					
			int iHeroLevel = GetHeroLevel((int)oHero.id);
			oHeroSlot.GetWidgetAtPath<Label>("LvlLabel").SetText(iHeroLevel.ToString());
			
			// Dans le cas de la mission 2, on ne touche à rien
			if( m_iCurrentMission != MISSION2 ) m_aSelectedHero[m_iSelectedSlot] = bHasHero ? (int)oHero.id:-1;
			
			// Empty in this class, so nothing here updates validation.
			ValidateUpdate();	
		}
		
		public void LaunchPopup(string sPopupName)
		{
			// Names must include the "PopUp" prefix used when registering, for example
			// "PopUpTeamMenu05".
			Window oPopUp = m_oPopUps[sPopupName] as Window;
			m_pContainer.ShowPopup(oPopUp);
			// Ok is rebound each time, which undoes any CloseRepeatPopUp binding left by
			// DoNothing.
			oPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(CallbackOkPopUp);
			
			m_pLastPopUp = oPopUp;
		}
		
		private void CallbackOkPopUp(Widget pSender)
		{
			// Premier appel : on efface le premier popup, et en affiche un de second plan-
			// Second appel : on exécute l'action décrite par le second plan, et on retire le popup
			m_iState++;
			m_pContainer.HidePopup();
			
			// In mission 3, state passes 2 either after the 05 and 06 Ok presses, or on the first
			// Ok after Launch jumps to state 3.
			if( m_iState > 2 && m_iCurrentMission == MISSION3 )
			{
				// Activation du bouton play
				OnOffButton oPlayButton = m_pWindow.GetWidgetAtPath<OnOffButton>("Play");
				oPlayButton.SetStateOff(false);
				oPlayButton.SetEnabled(true);
				m_pContainer.SwitchWidget(m_pBilanHeroMenu.GetWindow());
			}
		}
		
		
		/// <summary>
		/// Overridden as empty, so HeroUpdate's call at its end does nothing.
		/// </summary>
		public override void ValidateUpdate()
		{	
		}
		
		public void DoNothing(Widget pSender)
		{
			// Used as the callback of every locked button. A tap shows the last tutorial popup
			// again, with Ok switched to CloseRepeatPopUp.
			if( m_pLastPopUp != null )
			{
				// Bouton utilisateur 2 fois trop vite : on recommence en faisant quelque chose de différent
				m_pLastPopUp.GetWidgetAtPath<Button>("Ok").SetCallback(CloseRepeatPopUp);
				m_pContainer.ShowPopup(m_pLastPopUp);
			}
		}

		/// <summary>
		/// These return whatever is stored for the slot; outside mission 2 that is -1 cast to
		/// HeroId when the slot's hero is not owned.
		/// </summary>
		public override HeroId GetSelectedHero1()
		{
			return (HeroId)m_aSelectedHero[0];
		}			
		
		public override HeroId GetSelectedHero2()
		{
			return (HeroId)m_aSelectedHero[1];		
		}
		public override HeroId GetSelectedHero3()
		{
			return (HeroId)m_aSelectedHero[2];		
		}
	}
}
