/*
 * Runs a campaign-select screen with three campaign rows, a description page and a buy popup, all
 * parsed from XML menus and moved out of the UI scene into a shared container. Init must run
 * before anything else: it builds the widgets, places three transparent tap zones over the rows,
 * wires every callback, then fills labels and clears highlights. A finished tap records the
 * campaign number and fakes a click on Play, or, for a locked campaign 2 or 3, loads its price and
 * switches to the description page. The buy handlers reuse one PopUpMenu, changing its title, text
 * and button callbacks at each step. Confirm handlers change money and unlock flags in the "Save"
 * settings, refresh the labels and save.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class CampaignSelectMenu : IDisposable
	{
		/// <summary>
		/// Row label colours: ResetCampaign applies the two normal ones and HLightCampaign1-3 apply
		/// the two highlight ones.
		/// </summary>
		static private Vector4 oNormalTitle = 	new Vector4(0.0f, 0.0f, 0.0f, 1.0f);
		static private Vector4 oNormalDesc = 	new Vector4(0.23f, 0.1f, 0.0f, 1.0f);
		static private Vector4 oHighlightTitle = Vector4.One;
		/// <summary>
		/// Channels are written as 0-255 values over 255, so 217/255 gives about 0.85 and 191/255
		/// about 0.75.
		/// </summary>
		static private Vector4 oHighlightDesc = new Vector4(217.0f/255.0f, 1.0f, 191.0f/255.0f, 1.0f);

		UIScene							m_pUIScene;
		/// <summary>
		/// Campaign number 1, 2 or 3, set by StartCampaign1-3 and read through GetSelectedCampaign;
		/// it is 0 until a row is chosen.
		/// </summary>
		int								m_oSelectedCampaign;
		PopUpMenu						m_pPopUp;
		/// <summary>
		/// The "Save" settings, read for money, level and unlock flags and written by the confirm
		/// and conversion handlers; Init sets it, and every method that uses it needs Init to have
		/// run.
		/// </summary>
		UserSettings					m_pDict;
		Window							m_pCampaignDescription;
		/// <summary>
		/// Window from the "PopUpBuyHero" menu; GeneralBuyClick shows it, and StartCampaign2/3
		/// rewrite its price labels and buy callbacks.
		/// </summary>
		Window							m_pPopUpGeneralBuy;
		/// <summary>
		/// Grade images indexed by level minus one, with the level capped at 10, so the array needs
		/// at least 10 entries.
		/// </summary>
		Texture2D[]						m_aGradesTexture;
		Container						m_pContainer;
		Scene							m_pScene;
		ResourceStringManager			m_pManager;
		Window							m_pWindow;
	
		/// <summary>
		/// Conversion amounts set by the shortfall branch of Campaign2/3BuywXpClick and spent by
		/// ConversionToBuyCampaign2/3Click, so the question popup and its OK handler share them.
		/// </summary>
		int								m_iStrongConversion;
		int								m_iWeakConversion;
		
		/// <summary>
		/// Only stores references; no widget exists until Init is called.
		/// </summary>
		public CampaignSelectMenu( ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene )
		{
			m_pUIScene = pUIScene;	
			m_pManager = pManager;
			m_pContainer = pContainer;
			m_pScene = pScene;
		}
		
		public Window GetWindow()
		{
			return m_pWindow;
		}
		
		/// <summary>
		/// Disposes only the shared popup; the windows stay in the container.
		/// </summary>
		public void Dispose()
		{
			if ( m_pPopUp != null )
				m_pPopUp.Dispose();
		}
		
		public void Init( Texture2D[] aGradesTexture )
		{
			// The level is capped at 10 and padded to two digits: 7 gives "playerRank07" and 12
			// gives "playerRank10". The result is stored as the "playerRank" string variable.
			int iPlayerLvl = AppMain.application.UserSettingsMan.GetUserSettings( "Save" ).GetIntByName( "PlayerLvl" );
			iPlayerLvl = iPlayerLvl <= 10 ? iPlayerLvl : 10;			
			string playerLvl = ( iPlayerLvl < 10 ? "0" : "" ) + iPlayerLvl;
			m_pManager.SetVariableValue( "playerRank", "playerRank" + playerLvl );
			
			// creating one menu at a time avoid a memory problem
			m_pUIScene.ParseXMLMenu( new ResourceInfo( "CampaignMenu" ) );
			// Each parsed window is taken out of the UI scene and added to the container, which is
			// the object that SwitchWidget and ShowPopup later act on.
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>( "Campaign" );
			m_pUIScene.RemoveWidget( m_pWindow );
			m_pContainer.AddWidget( m_pWindow );
			
			m_pUIScene.ParseXMLMenu( new ResourceInfo( "CampaignPresentation" ) );
			m_pCampaignDescription = m_pUIScene.GetWidgetAtPath<Window>( "CampaignPresentation" );
			m_pUIScene.RemoveWidget( m_pCampaignDescription );
			m_pContainer.AddWidget( m_pCampaignDescription );
		
			m_pUIScene.ParseXMLMenu( new ResourceInfo( "PopUpBuyHero" ) );
			m_pPopUpGeneralBuy = m_pUIScene.GetWidgetAtPath<Window>( "PopUpBuyHero" );
			m_pUIScene.RemoveWidget( m_pPopUpGeneralBuy );
			m_pContainer.AddWidget( m_pPopUpGeneralBuy );
			
			m_aGradesTexture = aGradesTexture;
		
			// m_pDict must be set here, before UpdateCampaigns runs and before any callback can
			// fire.
			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings( "Save" );
		
			// This one PopUpMenu serves every purchase step; each step sets its title, content and
			// button callbacks again.
			m_pPopUp = new PopUpMenu( m_pManager, m_pContainer, m_pScene, m_pUIScene );
			m_pPopUp.Init();
			
			// The three tap zones are 525 by 175 with zero back and over colours, placed at
			// heights 625, 420 and 210. Pressing a zone highlights its row, releasing resets every
			// row, and a completed tap starts that row's campaign.
			OneClickButton pTmpButton = new OneClickButton();
			pTmpButton.SetName( "StartCampaign1" );
			pTmpButton.SetLocation( new Vector2( 60.0f, 625.0f ) );
			pTmpButton.SetSize( new Vector2( 525.0f, 175.0f ) );
			pTmpButton.SetBackColor( Vector4.Zero );
			pTmpButton.SetOverColor( Vector4.Zero );
			pTmpButton.SetCallback( StartCampaign1 );		
			pTmpButton.SetClickDownCallback( HLightCampaign1 );
			pTmpButton.SetClickReleaseCallback( ResetCampaign );		
			m_pWindow.GetWidgetAtPath<Window>( "Campaigns" ).AddWidget( pTmpButton );
			
			pTmpButton = new OneClickButton();
			pTmpButton.SetName( "StartCampaign2" );
			pTmpButton.SetLocation( new Vector2( 60.0f, 420.0f ) );
			pTmpButton.SetSize( new Vector2( 525.0f, 175.0f ) );
			pTmpButton.SetBackColor( Vector4.Zero );
			pTmpButton.SetOverColor( Vector4.Zero );
			pTmpButton.SetCallback( StartCampaign2 );		
			pTmpButton.SetClickDownCallback( HLightCampaign2 );
			pTmpButton.SetClickReleaseCallback( ResetCampaign );
			m_pWindow.GetWidgetAtPath<Window>( "Campaigns" ).AddWidget( pTmpButton );
	
			pTmpButton = new OneClickButton();
			pTmpButton.SetName( "StartCampaign3" );
			pTmpButton.SetLocation( new Vector2( 60.0f, 210.0f ) );
			pTmpButton.SetSize( new Vector2( 525.0f, 175.0f ) );
			pTmpButton.SetBackColor( Vector4.Zero );
			pTmpButton.SetOverColor( Vector4.Zero );
			pTmpButton.SetCallback( StartCampaign3 );		
			pTmpButton.SetClickDownCallback( HLightCampaign3 );
			pTmpButton.SetClickReleaseCallback( ResetCampaign );
			m_pWindow.GetWidgetAtPath<Window>( "Campaigns" ).AddWidget( pTmpButton );
			
			// The Buy2 and Buy3 buttons follow the same path as tapping rows 2 and 3.
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy2" ).SetCallback( StartCampaign2 );
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy3" ).SetCallback( StartCampaign3 );
		
			m_pCampaignDescription.GetWidgetAtPath<Button>( "Back" ).SetCallback( ReturnHere );
			m_pCampaignDescription.GetWidgetAtPath<Button>( "GeneralBuyButton" ).SetCallback( GeneralBuyClick );
		
			m_pPopUpGeneralBuy.GetWidgetAtPath<Button>( "Cancel" ).SetCallback( ClosePopUp );
		
			// Fills money, grade and lock widgets, then clears all highlights; the null sender is
			// not read by ResetCampaign.
			UpdateCampaigns();
			ResetCampaign( null );
		}
		
		/// <summary>
		/// StartCampaign1-3 fake-click this Play button, so its handler is expected to read
		/// GetSelectedCampaign.
		/// </summary>
		public Button GetValidateButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>( "Play" );
		}

		public Button GetMainMenuButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>( "Back" );
		}
		
		public int GetSelectedCampaign()
		{
			return m_oSelectedCampaign;
		}
	
		/// <summary>
		/// Undoes what other popup states change: it enables Cancel again and puts the OK tap sound
		/// back to "InterfaceTap" after the "Train" sound or a disabled Cancel.
		/// </summary>
		public void ClosePopUp( Widget pSender )
		{
			if ( m_pPopUp != null )	
			{
				m_pPopUp.EnableCancelButton( true );
				m_pPopUp.Hide();
				m_pPopUp.GetOkButton().SetSoundTap( "InterfaceTap" );
			}
		}
		
		/// <summary>
		/// Used by the description page's Back button and by OK after a purchase; it closes the
		/// popup, then transitions the container back to the campaign list.
		/// </summary>
		public void ReturnHere( Widget pSender )
		{
			ClosePopUp( pSender );
			(m_pContainer as ContainerWithTransition).SwitchWidget( m_pWindow );
		}
		
		/// <summary>
		/// Writes the same money and level values to both windows. The grade index is min(level,
		/// 10) - 1, so level 3 gives index 2 and level 14 gives index 9; a level below 1 would
		/// index out of range.
		/// </summary>
		public void UpdateCampaigns()
		{
			m_pWindow.GetWidgetAtPath<Label>( "WeakMoneyLabel" ).SetText( m_pDict.GetIntByName( "WeakMoney" ).ToString() );
			m_pWindow.GetWidgetAtPath<Label>( "StrongMoneyLabel" ).SetText( m_pDict.GetIntByName( "StrongMoney" ).ToString() );
			m_pWindow.GetWidgetAtPath<Label>( "GradeNumber" ).SetText( m_pDict.GetIntByName( "PlayerLvl" ).ToString() );
			m_pWindow.GetWidgetAtPath( "Grade" ).SetBackgroundTexture( m_aGradesTexture[( m_pDict.GetIntByName( "PlayerLvl" ) <= 10 ? m_pDict.GetIntByName( "PlayerLvl" ) : 10 ) - 1] );
			
			m_pCampaignDescription.GetWidgetAtPath<Label>( "WeakMoneyLabel" ).SetText( m_pDict.GetIntByName( "WeakMoney" ).ToString() );
			m_pCampaignDescription.GetWidgetAtPath<Label>( "StrongMoneyLabel" ).SetText( m_pDict.GetIntByName( "StrongMoney" ).ToString() );
			m_pCampaignDescription.GetWidgetAtPath<Label>( "GradeNumber" ).SetText( m_pDict.GetIntByName( "PlayerLvl" ).ToString() );
			m_pCampaignDescription.GetWidgetAtPath( "Grade" ).SetBackgroundTexture( m_aGradesTexture[( m_pDict.GetIntByName( "PlayerLvl" ) <= 10 ? m_pDict.GetIntByName( "PlayerLvl" ) : 10 ) - 1] );
			
			// Only campaigns 2 and 3 have unlock flags, so campaign 1 is always open. A lock
			// overlay and its Buy button are shown, and the button enabled, only while the flag is
			// false.
			bool bUnlocked = m_pDict.GetBoolByName( "Campaign2Unlocked" );
			m_pWindow.GetWidgetAtPath<Widget>( "Campaigns.Locked2" ).SetVisible( !bUnlocked );
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy2" ).SetEnabled( !bUnlocked );
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy2" ).SetVisible( !bUnlocked );
			
			bUnlocked = m_pDict.GetBoolByName( "Campaign3Unlocked" );
			m_pWindow.GetWidgetAtPath<Widget>( "Campaigns.Locked3" ).SetVisible( !bUnlocked );
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy3" ).SetEnabled( !bUnlocked );
			m_pWindow.GetWidgetAtPath<Button>( "Campaigns.Buy3" ).SetVisible( !bUnlocked );
		}

		public PopUpMenu GetPopUpMenu()
		{
			return m_pPopUp;
		}
				
		/// <summary>
		/// Clears all three rows together, so releasing any zone removes whichever highlight was
		/// on. It also turns the Play button off, hides the stamps, restores the plain separators
		/// and puts the normal text colours back.
		/// </summary>
		public void ResetCampaign( Widget pSender )
		{
			m_pWindow.GetWidgetAtPath<OnOffButton>( "Play" ).SetStateOff( false );

			m_pWindow.GetWidgetAtPath( "Campaigns.Stamp1" ).SetVisible( false );
			m_pWindow.GetWidgetAtPath( "Campaigns.Stamp2" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.Stamp3" ).SetVisible( false );			

			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh1" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown1" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight1" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight1" ).SetVisible( false );			
			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh2" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown2" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight2" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight2" ).SetVisible( false );			
		
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh3" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown3" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight3" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight3" ).SetVisible( false );			
			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle1" ).SetTextColor( oNormalTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc1" ).SetTextColor( oNormalDesc );	
				
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle2" ).SetTextColor( oNormalTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc2" ).SetTextColor( oNormalDesc );	

			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle3" ).SetTextColor( oNormalTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc3" ).SetTextColor( oNormalDesc );	
		}

		/// <summary>
		/// Highlights only row 1 by showing its stamp, swapping its separators for the highlight
		/// ones and using the highlight colours; ResetCampaign reverses each change.
		/// </summary>
		public void HLightCampaign1( Widget pSender )
		{
			m_pWindow.GetWidgetAtPath<Widget>( "Campaigns.Stamp1" ).SetVisible( true );
			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh1" ).SetVisible( false );
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown1" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight1" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight1" ).SetVisible( true );			
			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle1" ).SetTextColor( oHighlightTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc1" ).SetTextColor( oHighlightDesc );	
		}

		/// <summary>
		/// Same as HLightCampaign1 for row 2.
		/// </summary>
		public void HLightCampaign2( Widget pSender )
		{
			m_pWindow.GetWidgetAtPath<Widget>( "Campaigns.Stamp2" ).SetVisible( true );
			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh2" ).SetVisible( false );
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown2" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight2" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight2" ).SetVisible( true );			
			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle2" ).SetTextColor( oHighlightTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc2" ).SetTextColor( oHighlightDesc );	
		}

		/// <summary>
		/// Same as HLightCampaign1 for row 3.
		/// </summary>
		public void HLightCampaign3( Widget pSender )
		{
			m_pWindow.GetWidgetAtPath<Widget>( "Campaigns.Stamp3" ).SetVisible( true );
			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHigh3" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDown3" ).SetVisible( false );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorHighHighlight3" ).SetVisible( true );			
			m_pWindow.GetWidgetAtPath( "Campaigns.SeparatorDownHighlight3" ).SetVisible( true );			
			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignTitle3" ).SetTextColor( oHighlightTitle );			
			m_pWindow.GetWidgetAtPath<Label>( "Campaigns.CampaignDesc3" ).SetTextColor( oHighlightDesc );	
		}
		
		/// <summary>
		/// Campaign 1 has no lock check, so it goes straight to Play.
		/// </summary>
		public void StartCampaign1( Widget pSender )
		{
			m_oSelectedCampaign = 1;
			GetValidateButton().FakeClick();
		}

		/// <summary>
		/// The number is stored before the lock check, so a locked campaign 2 stays selected while
		/// its description page is open. Price table entry 0 belongs to campaign 2.
		/// </summary>
		public void StartCampaign2( Widget pSender )
		{
			m_oSelectedCampaign = 2;
			if ( !m_pDict.GetBoolByName( "Campaign2Unlocked" ) )
			{
				m_pCampaignDescription.GetWidgetAtPath<Label>( "CampaignDesc" ).SetText( "campDescription02" );
			
				Price pPrice = WWIIMoney.oCampaignPriceTable[0];
			
				// The grade texture uses the same cap as UpdateCampaigns, but the label shows the
				// raw grade; a grade of 12 shows texture index 9 with the text "12".
				m_pCampaignDescription.GetWidgetAtPath( "BuySection.Grade" ).SetBackgroundTexture( m_aGradesTexture[( pPrice.grade <= 10 ? pPrice.grade : 10 ) - 1] );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.GradeNumber" ).SetText( pPrice.grade.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.WeakMoney" ).SetText( pPrice.weakMoney.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.StrongMoney" ).SetText( pPrice.strongMoney.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Button>( "BuySection.BuyWeak" ).SetCallback( Campaign2BuywXpClick );
				m_pCampaignDescription.GetWidgetAtPath<Button>( "BuySection.BuyStrong" ).SetCallback( Campaign2BuyClick );
			
				// Load popup section
				m_pPopUpGeneralBuy.GetWidgetAtPath( "BuySection.Grade" ).SetBackgroundTexture( m_aGradesTexture[( pPrice.grade <= 10 ? pPrice.grade : 10 ) - 1] );
				// The popup gets the same labels and callbacks as the description page, so buying
				// can start from either.
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.GradeNumber" ).SetText( pPrice.grade.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.WeakMoney" ).SetText( pPrice.weakMoney.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.StrongMoney" ).SetText( pPrice.strongMoney.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Button>( "BuySection.BuyWeak" ).SetCallback( Campaign2BuywXpClick );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Button>( "BuySection.BuyStrong" ).SetCallback( Campaign2BuyClick );
				(m_pContainer as ContainerWithTransition).SwitchWidget( m_pCampaignDescription );
			}
			else
				GetValidateButton().FakeClick();
		}
		
		/// <summary>
		/// Mirrors StartCampaign2 using price table entry 1 and the "campDescription03" text.
		/// </summary>
		public void StartCampaign3( Widget pSender )
		{
			m_oSelectedCampaign = 3;
			if ( !m_pDict.GetBoolByName( "Campaign3Unlocked" ) )
			{
				m_pCampaignDescription.GetWidgetAtPath<Label>( "CampaignDesc" ).SetText( "campDescription03" );
			
				Price pPrice = WWIIMoney.oCampaignPriceTable[1];
			
				m_pCampaignDescription.GetWidgetAtPath( "BuySection.Grade" ).SetBackgroundTexture( m_aGradesTexture[( pPrice.grade <= 10 ? pPrice.grade : 10 ) - 1] );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.GradeNumber" ).SetText( pPrice.grade.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.WeakMoney" ).SetText( pPrice.weakMoney.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Label>( "BuySection.StrongMoney" ).SetText( pPrice.strongMoney.ToString() );
				m_pCampaignDescription.GetWidgetAtPath<Button>( "BuySection.BuyWeak" ).SetCallback( Campaign3BuywXpClick );
				m_pCampaignDescription.GetWidgetAtPath<Button>( "BuySection.BuyStrong" ).SetCallback( Campaign3BuyClick );
			
				// Load popup section
				m_pPopUpGeneralBuy.GetWidgetAtPath( "BuySection.Grade" ).SetBackgroundTexture( m_aGradesTexture[( pPrice.grade <= 10 ? pPrice.grade : 10 ) - 1] );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.GradeNumber" ).SetText( pPrice.grade.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.WeakMoney" ).SetText( pPrice.weakMoney.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Label>( "BuySection.StrongMoney" ).SetText( pPrice.strongMoney.ToString() );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Button>( "BuySection.BuyWeak" ).SetCallback( Campaign3BuywXpClick );
				m_pPopUpGeneralBuy.GetWidgetAtPath<Button>( "BuySection.BuyStrong" ).SetCallback( Campaign3BuyClick );
				(m_pContainer as ContainerWithTransition).SwitchWidget( m_pCampaignDescription );
			}
			else
				GetValidateButton().FakeClick();
		}
		
		/// <summary>
		/// Clears the string variables first, so values from an earlier popup cannot leak into this
		/// text. The branches are checked in order: rank too low, then enough weak money, then an
		/// offer to convert. Because the rank check comes first, a low-rank player is refused even
		/// with enough money.
		/// </summary>
		public void Campaign2BuywXpClick( Widget pSender )
		{
			m_pManager.ClearVariables();
			m_pManager.SetVariableValue( "weakMoney", m_pDict.GetIntByName( "WeakMoney" ).ToString() );
			m_pManager.SetVariableValue( "strongMoney", m_pDict.GetIntByName( "StrongMoney" ).ToString() );
			m_pManager.SetVariableValue( "campaignName", "introCampagneTitle02" );
			m_pManager.SetVariableValue( "lowPriceCampaign", WWIIMoney.oCampaignPriceTable[0].weakMoney.ToString() );
			
			// Low level player
			if ( m_pDict.GetIntByName( "PlayerLvl" ) < WWIIMoney.oCampaignPriceTable[0].grade )
			{
				// Information-only state: Cancel is disabled and OK just closes the popup, which
				// turns Cancel back on.
				m_pPopUp.SetTitle( "RankRequiredTItle" );
				m_pPopUp.SetContent( "RankRequiredHeroText" );
				m_pPopUp.EnableCancelButton( false );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );
			}
			// Has enought weak money
			else if ( m_pDict.GetIntByName( "WeakMoney" ) >= WWIIMoney.oCampaignPriceTable[0].weakMoney )
			{
				m_pPopUp.SetTitle( "BuyCampaignTitle" );
				m_pPopUp.SetContent( "BuyCampaignWeakAsk" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				// OK leads to the unlock; "Train" is the tap sound for this confirmation, and
				// ClosePopUp or the confirm handler resets it.
				m_pPopUp.GetOkButton().SetCallback( Campaign2BuywXpConfirmClick );
				m_pPopUp.GetOkButton().SetSoundTap( "Train" );
			}
			else
			{
				// The shortfall is price minus wallet; for a price of 500 and a wallet of 320, 180
				// goes to WeakToStrong. m_iWeakConversion is the weak amount that strong sum is
				// worth, and it is kept for ConversionToBuyCampaign2Click.
				m_iStrongConversion = WWIIMoney.WeakToStrong( WWIIMoney.oCampaignPriceTable[0].weakMoney - m_pDict.GetIntByName( "WeakMoney" ) );
				m_iWeakConversion = WWIIMoney.StrongToWeak( m_iStrongConversion );

				m_pManager.SetVariableValue( "lowPriceCampaignDiff", ( WWIIMoney.oCampaignPriceTable[0].weakMoney - m_pDict.GetIntByName( "WeakMoney" ) ).ToString() );
				m_pManager.SetVariableValue( "conversionStrong", m_iStrongConversion.ToString() );
				m_pManager.SetVariableValue( "conversionWeak", m_iWeakConversion.ToString() );
				m_pPopUp.SetTitle( "NotEnoughtGoldCoinsTitle" );
				m_pPopUp.SetContent( "ConversionCampaignText" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				m_pPopUp.GetOkButton().SetCallback( ConversionToBuyCampaign2Click );
			}
			m_pPopUp.Show();
		}
		
		/// <summary>
		/// The strong-money path checks only the balance, not the player's rank.
		/// </summary>
		public void Campaign2BuyClick( Widget pSender )
		{
			if ( m_pDict.GetIntByName( "StrongMoney" ) >= WWIIMoney.oCampaignPriceTable[0].strongMoney )
			{
				m_pManager.ClearVariables();
				m_pManager.SetVariableValue( "campaignName", "introCampagneTitle02" );
				m_pManager.SetVariableValue( "highPriceCampaign", WWIIMoney.oCampaignPriceTable[0].strongMoney.ToString() );
				m_pPopUp.SetTitle( "BuyCampaignTitle" );
				m_pPopUp.SetContent( "BuyCampaignStrongAsk" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				m_pPopUp.GetOkButton().SetCallback( Campaign2BuyConfirmClick );
				m_pPopUp.GetOkButton().SetSoundTap( "Train" );
			}
			else
			{
				// Not enough strong money: the popup only reports this, with OK closing it.
				m_pPopUp.EnableCancelButton( false );
				
				m_pPopUp.SetTitle( "NotEnoughtBulkyCashTitle" );
				m_pPopUp.SetContent( "NotEnoughtBulkyCashText" );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );
			}
			m_pPopUp.Show();
		}

		/// <summary>
		/// Reached from the OK of an open popup, so it changes that popup into the confirmation in
		/// place without calling Show. It sets the flag, takes the weak price off, refreshes,
		/// points OK at ReturnHere and saves the settings.
		/// </summary>
		public void Campaign2BuywXpConfirmClick( Widget pSender )
		{
			m_pDict.SetBoolSetting( "Campaign2Unlocked", true );
			m_pWindow.GetWidgetAtPath<OnOffButton>( "Play" ).SetStateOff( false );
			// No floor check here; this relies on the balance test in Campaign2BuywXpClick or the
			// top-up in ConversionToBuyCampaign2Click.
			m_pDict.SetIntSetting( "WeakMoney", m_pDict.GetIntByName( "WeakMoney" ) - WWIIMoney.oCampaignPriceTable[0].weakMoney );
			UpdateCampaigns();
			
			m_pPopUp.SetTitle( "BuyCampaignConfirmationTitle" );
			m_pPopUp.SetContent( "BuyCampaignConfirmation" );
			m_pPopUp.EnableCancelButton( false );
			m_pPopUp.GetOkButton().SetCallback( ReturnHere );
			m_pPopUp.GetOkButton().SetSoundTap( "InterfaceTap" );
			UserSettingsHelper.Save();
		}
		
		/// <summary>
		/// Same as Campaign2BuywXpConfirmClick but takes off the strong price; this relies on the
		/// balance test in Campaign2BuyClick.
		/// </summary>
		public void Campaign2BuyConfirmClick( Widget pSender )
		{
			m_pDict.SetBoolSetting( "Campaign2Unlocked", true );
			m_pWindow.GetWidgetAtPath<OnOffButton>( "Play" ).SetStateOff( false );
			m_pDict.SetIntSetting( "StrongMoney", m_pDict.GetIntByName( "StrongMoney" ) - WWIIMoney.oCampaignPriceTable[0].strongMoney );
			UpdateCampaigns();

			m_pPopUp.SetTitle( "BuyCampaignConfirmationTitle" );
			m_pPopUp.SetContent( "BuyCampaignConfirmation" );
			m_pPopUp.EnableCancelButton( false );
			m_pPopUp.GetOkButton().SetCallback( ReturnHere );
			m_pPopUp.GetOkButton().SetSoundTap( "InterfaceTap" );
			UserSettingsHelper.Save();
		}
		
		/// <summary>
		/// Mirrors Campaign2BuywXpClick using price table entry 1, the campaign 3 title and the
		/// campaign 3 handlers.
		/// </summary>
		public void Campaign3BuywXpClick( Widget pSender )
		{
			m_pManager.ClearVariables();
			m_pManager.SetVariableValue( "weakMoney", m_pDict.GetIntByName( "WeakMoney" ).ToString() );
			m_pManager.SetVariableValue( "strongMoney", m_pDict.GetIntByName( "StrongMoney" ).ToString() );
			m_pManager.SetVariableValue( "campaignName", "introCampagneTitle03" );
			m_pManager.SetVariableValue( "lowPriceCampaign", WWIIMoney.oCampaignPriceTable[1].weakMoney.ToString() );

			// Low level player
			if ( m_pDict.GetIntByName( "PlayerLvl" ) < WWIIMoney.oCampaignPriceTable[1].grade )
			{
				m_pPopUp.SetTitle( "RankRequiredTItle" );
				m_pPopUp.SetContent( "RankRequiredHeroText" );
				m_pPopUp.EnableCancelButton( false );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );
			}
			// Has enought weak money
			else if ( m_pDict.GetIntByName( "WeakMoney" ) >= WWIIMoney.oCampaignPriceTable[1].weakMoney )
			{
				m_pPopUp.SetTitle( "BuyCampaignTitle" );
				m_pPopUp.SetContent( "BuyCampaignWeakAsk" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				m_pPopUp.GetOkButton().SetCallback( Campaign3BuywXpConfirmClick );
				m_pPopUp.GetOkButton().SetSoundTap( "Train" );
			}
			else
			{
				// Same shortfall conversion as for campaign 2, using entry 1's weak price.
				m_iStrongConversion = WWIIMoney.WeakToStrong( WWIIMoney.oCampaignPriceTable[1].weakMoney - m_pDict.GetIntByName( "WeakMoney" ) );
				m_iWeakConversion = WWIIMoney.StrongToWeak( m_iStrongConversion );

				m_pManager.SetVariableValue( "lowPriceCampaignDiff", ( WWIIMoney.oCampaignPriceTable[1].weakMoney - m_pDict.GetIntByName( "WeakMoney" ) ).ToString() );
				m_pManager.SetVariableValue( "conversionStrong", m_iStrongConversion.ToString() );
				m_pManager.SetVariableValue( "conversionWeak", m_iWeakConversion.ToString() );
				m_pPopUp.SetTitle( "NotEnoughtGoldCoinsTitle" );
				m_pPopUp.SetContent( "ConversionCampaignText" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				m_pPopUp.GetOkButton().SetCallback( ConversionToBuyCampaign3Click );
			}
			m_pPopUp.Show();
		}
		
		/// <summary>
		/// Mirrors Campaign2BuyClick with price table entry 1.
		/// </summary>
		void Campaign3BuyClick( Widget pSender )
		{
			if ( m_pDict.GetIntByName( "StrongMoney" ) >= WWIIMoney.oCampaignPriceTable[1].strongMoney )
			{
				m_pManager.ClearVariables();
				m_pManager.SetVariableValue( "campaignName", "introCampagneTitle03" );
				m_pManager.SetVariableValue( "highPriceCampaign", WWIIMoney.oCampaignPriceTable[1].strongMoney.ToString() );
				m_pPopUp.SetTitle( "BuyCampaignTitle" );
				m_pPopUp.SetContent( "BuyCampaignStrongAsk" );
				m_pPopUp.GetCancelButton().SetCallback( ClosePopUp );
				m_pPopUp.GetOkButton().SetCallback( Campaign3BuyConfirmClick );
				m_pPopUp.GetOkButton().SetSoundTap( "Train" );
			}
			else
			{
				m_pPopUp.EnableCancelButton( false );
				
				m_pPopUp.SetTitle( "NotEnoughtBulkyCashTitle" );
				m_pPopUp.SetContent( "NotEnoughtBulkyCashText" );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );
			}
			m_pPopUp.Show();
		}

		/// <summary>
		/// Unlocks campaign 3 and takes off entry 1's weak price, then shows the confirmation and
		/// saves, as the campaign 2 version does.
		/// </summary>
		public void Campaign3BuywXpConfirmClick( Widget pSender )
		{
			m_pDict.SetBoolSetting( "Campaign3Unlocked", true );
			m_pWindow.GetWidgetAtPath<OnOffButton>( "Play" ).SetStateOff( false );
			m_pDict.SetIntSetting( "WeakMoney", m_pDict.GetIntByName( "WeakMoney" ) - WWIIMoney.oCampaignPriceTable[1].weakMoney );
			UpdateCampaigns();
			
			m_pPopUp.SetTitle( "BuyCampaignConfirmationTitle" );
			m_pPopUp.SetContent( "BuyCampaignConfirmation" );
			m_pPopUp.EnableCancelButton( false );
			m_pPopUp.GetOkButton().SetCallback( ReturnHere );
			m_pPopUp.GetOkButton().SetSoundTap( "InterfaceTap" );
			UserSettingsHelper.Save();
		}
		
		/// <summary>
		/// Unlocks campaign 3 and takes off entry 1's strong price, then shows the confirmation and
		/// saves.
		/// </summary>
		public void Campaign3BuyConfirmClick( Widget pSender )
		{
			m_pDict.SetBoolSetting( "Campaign3Unlocked", true );
			m_pWindow.GetWidgetAtPath<OnOffButton>( "Play" ).SetStateOff( false );
			m_pDict.SetIntSetting( "StrongMoney", m_pDict.GetIntByName( "StrongMoney" ) - WWIIMoney.oCampaignPriceTable[1].strongMoney );
			UpdateCampaigns();
			
			m_pPopUp.SetTitle( "BuyCampaignConfirmationTitle" );
			m_pPopUp.SetContent( "BuyCampaignConfirmation" );
			m_pPopUp.EnableCancelButton( false );
			m_pPopUp.GetOkButton().SetCallback( ReturnHere );
			m_pPopUp.GetOkButton().SetSoundTap( "InterfaceTap" );
			UserSettingsHelper.Save();
		}
		
		/// <summary>
		/// Uses the amounts stored by the last Campaign2BuywXpClick. If the strong balance covers
		/// them, it trades strong for weak money and then runs the normal weak purchase. The net
		/// weak balance is old + m_iWeakConversion - price.
		/// </summary>
		public void ConversionToBuyCampaign2Click( Widget pSender )
		{
			if ( m_pDict.GetIntByName( "StrongMoney" ) >= m_iStrongConversion )
			{
				m_pDict.SetIntSetting( "StrongMoney", m_pDict.GetIntByName( "StrongMoney" ) - m_iStrongConversion );
				m_pDict.SetIntSetting( "WeakMoney", m_pDict.GetIntByName( "WeakMoney" ) + m_iWeakConversion );
				Campaign2BuywXpConfirmClick( pSender );
			}
			else
			{
				// Not enough strong money for the conversion: the same popup becomes an
				// information message whose OK closes it.
				m_pPopUp.EnableCancelButton( false );
				
				m_pPopUp.SetTitle( "NotEnoughtBulkyCashTitle" );
				m_pPopUp.SetContent( "NotEnoughtBulkyCashText" );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );	
			}
		}

		/// <summary>
		/// Same as ConversionToBuyCampaign2Click, but finishes through the campaign 3 weak
		/// purchase.
		/// </summary>
		public void ConversionToBuyCampaign3Click( Widget pSender )
		{
			if ( m_pDict.GetIntByName( "StrongMoney" ) >= m_iStrongConversion )
			{
				m_pDict.SetIntSetting( "StrongMoney", m_pDict.GetIntByName( "StrongMoney" ) - m_iStrongConversion );
				m_pDict.SetIntSetting( "WeakMoney", m_pDict.GetIntByName( "WeakMoney" ) + m_iWeakConversion );
				Campaign3BuywXpConfirmClick( pSender );
			}
			else
			{
				m_pPopUp.EnableCancelButton( false );
				
				m_pPopUp.SetTitle( "NotEnoughtBulkyCashTitle" );
				m_pPopUp.SetContent( "NotEnoughtBulkyCashText" );
				m_pPopUp.GetOkButton().SetCallback( ClosePopUp );
			}
		}
		
		/// <summary>
		/// Only closes the popup.
		/// </summary>
		public void BuyCash( Widget pSender )
		{
			ClosePopUp( pSender );
		}

		/// <summary>
		/// Shows the buy popup over the current page; its buttons point at whichever campaign
		/// StartCampaign2 or StartCampaign3 loaded last.
		/// </summary>
		public void GeneralBuyClick( Widget pSender )
		{
			(m_pContainer as ContainerWithTransition).ShowPopup( m_pPopUpGeneralBuy );
		}
	}
}
