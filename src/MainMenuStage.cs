/*
 * Runs the game's main menu. Init does the setup in order: it creates the save containers, loads
 * the save, and applies first-start defaults. It then builds the UI from the "MainMenu" XML, fills
 * a shared texture table, and wires button callbacks to the stats, trophies, credits, heroes,
 * promo-code, options and popup windows under "Root". Each frame, Update starts a background
 * sound-init thread once while m_bIsLoaded is false, scrolls the credits, and updates the
 * background and UI; Render draws the background first, then the UI. Callbacks that leave the menu
 * set m_bIsFinished and a target stage name through SetExitName, exposed through IsFinished and
 * GetExitName.
 */
using System;
using System.Collections;
using System.Text;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
    /// <summary>
    /// Stage that owns the menu's UI scene, background and sub-menus for its whole lifetime. All of
    /// them are created in Init and released in Dispose.
    /// </summary>
    public class MainMenuStage : AbstractStage
    {
        /// <summary>
        /// While false, Init runs InitFirstStart, Update launches the sound-init thread, and
        /// SetExitName joins that thread. Nothing in this class sets it to true.
        /// </summary>
        public bool m_bIsLoaded = false;

        // String to indicate which stage we should go to when we exit this one
        private String m_sExitName;
        // Used to indicate if the stage is finished (=should change scene)
        private Boolean m_bIsFinished;

        /// <summary>
        /// Updated in Update, drawn before the UI in Render, and disposed in Dispose.
        /// </summary>
        private MenuBackground m_pMenuBackground;

        // Credits
        private Credits m_pCredits;

        /// <summary>
        /// Built from the "MainMenu" XML in Init. Every widget lookup in this class goes through
        /// GetWidgetAtPath with dotted paths rooted at "Root".
        /// </summary>
        private UIScene m_UIScene;

        /// <summary>
        /// Receives m_TextureTable and the ten grade textures, so hero and power textures are
        /// loaded once here and shared.
        /// </summary>
        private HeroPresentationMenu m_pHerosMenu;
        /// <summary>
        /// Initialised with the "Root.Heroes" window, the heroes menu and the root container, so it
        /// can switch screens through the same container.
        /// </summary>
        private ProfilHerosMenu m_pProfilHeros;

        private InstantGame m_pInstantGame;

        /// <summary>
        /// One entry per trophy, each pointing at either m_pNormalTrophy or m_pOffTrophy. It is
        /// filled by InitTrophies from the "TrophySuccess" + index save flags and read by
        /// TrophiesUpdate.
        /// </summary>
        private Sce.PlayStation.Core.Graphics.Texture2D[] m_aTrophyArray = new Sce.PlayStation.Core.Graphics.Texture2D[Convert.ToInt32(eTrophies.eTrophyCount)];
        /// <summary>
        /// Shared texture for unlocked trophies ("TrophyUnlock"); all unlocked slots reference this
        /// single instance.
        /// </summary>
        private Sce.PlayStation.Core.Graphics.Texture2D m_pNormalTrophy;
        /// <summary>
        /// Shared texture for locked trophies ("TrophyLock").
        /// </summary>
        private Sce.PlayStation.Core.Graphics.Texture2D m_pOffTrophy;

        /// <summary>
        /// Internal key only: the texture stored under it is loaded from the resource
        /// "ICON_infoOff".
        /// </summary>
        private String GREY_QUESTION_MARK = "GREY_QUESTION_MARK";
        /// <summary>
        /// Internal key only: the texture stored under it is loaded from the resource
        /// "ICON_infoNormal".
        /// </summary>
        private String NORMAL_QUESTION_MARK = "NORMAL_QUESTION_MARK";

        /// <summary>
        /// Each red and blue button name serves both as the resource name to load and as its key in
        /// m_TextureTable.
        /// </summary>
        private String RED_BUTTON_NORMAL = "MenuBouttonSmallNormal";
        private String RED_BUTTON_CLICK = "MenuBouttonSmallClick";
        private String RED_BUTTON_OFF = "MenuBouttonSmallOff";

        private String BLUE_BUTTON_NORMAL = "MenuBouttonSmallBlueNormal";
        private String BLUE_BUTTON_CLICK = "MenuBouttonSmallBlueClick";
        private String BLUE_BUTTON_OFF = "MenuBouttonSmallBlueOff";


        // Code Promo !
        private PromoCodesMenu m_pPromoCodesMenu;
        // Ce counter pour charger l'image chiante des trophées
        private int m_cTrophyIndex;

        // Les counters pour les héros
        private int m_cHeroIndex1;
        private int m_cHeroIndex2;
        private int m_cHeroIndex3;

        // Variable pour SocialLayer
        private System.Boolean m_bSocialLayerNeedInit;
        private System.Boolean m_bSocialLayerShowApproval;

        /// <summary>
        /// Set by ShowCodes and cleared by GoToProfile after it hides the promo-code menu, so the
        /// menu is only hidden when it was actually shown.
        /// </summary>
        private System.Boolean m_bShowingCodePromo; 
        private System.Boolean m_bShowingBulkyButtons;

        private bool m_bGameCenterEnabled;

        /// <summary>
        /// Maps string keys to textures: hero texture and power ids from WWIIEnum.oHeroTable, plus
        /// the question-mark and button keys above. It is passed by reference to
        /// HeroPresentationMenu.
        /// </summary>
        private Hashtable m_TextureTable = new Hashtable();

        /// <summary>
        /// Reset to false in Init. ShowCrossGamesBonus reads each flag and clears it once its panel
        /// has been shown.
        /// </summary>
        private bool m_bBabelUnlocked;
        private bool m_bUDUnlocked;

        /// <summary>
        /// Shared string manager; Init registers text variables on it and Dispose clears them
        /// again.
        /// </summary>
        private ResourceStringManager m_oResourceStringManager;

	    /// <summary>
	    /// Created on the first Update while m_bIsLoaded is false and joined in SetExitName. The
	    /// null check in Update keeps it from being started twice.
	    /// </summary>
	    private System.Threading.Thread m_tInitSounds;

        /// <summary>
        /// Stores the string manager that Init, Credits text variables and Dispose rely on.
        /// </summary>
        public MainMenuStage(string name, ResourceStringManager oResourceManager)
            : base(name)
        {
            m_oResourceStringManager = oResourceManager;
        }

        /// <summary>
        /// Same as the other constructor, with a musical theme passed to the base stage.
        /// </summary>
        public MainMenuStage(string name, string musicalTheme, ResourceStringManager oResourceManager)
            : base(name, musicalTheme)
        {
            m_oResourceStringManager = oResourceManager;
        }

        /// <summary>
        /// Records the next stage name. While m_bIsLoaded is false it first blocks on the
        /// sound-init thread, so the exit target is only stored after SoundEngine.Init has
        /// returned.
        /// </summary>
        private void SetExitName(String sExitStage)
        {
		    // Join is only reached through this guard, which matches the condition under which
		    // Update creates the thread.
		    if(false == m_bIsLoaded)
		    {
			    m_tInitSounds.Join();
		    }
            m_sExitName = sExitStage;
        }

        //-----------------------------------------------------------

        public override bool Init()
        {
            // All four settings containers are created before InitSaveAndSession loads data into
            // them. GetUserSettings("Save") is used throughout the rest of the class.
            AppMain.application.UserSettingsMan.CreateUserSettings(UserSettingsHelper.SaveUserSettingsName);
            AppMain.application.UserSettingsMan.CreateUserSettings(WWIIEnum.NORMAL_MODE);
            AppMain.application.UserSettingsMan.CreateUserSettings(WWIIEnum.ENDLESS_MODE);
            AppMain.application.UserSettingsMan.CreateUserSettings(UserSettingsHelper.SessionUserSettingsName);

            // Load failures fall through to CreateDefaultSave, and exceptions are swallowed, so
            // Init always continues.
            InitSaveAndSession();

            m_UIScene = new UIScene(m_oResourceStringManager, _Scene);
            m_UIScene.SetEnabled(true);

            m_bBabelUnlocked = false;
            m_bUDUnlocked = false;
            m_bSocialLayerShowApproval = false;
            // Not finished
            m_bIsFinished = false;

            // The saved player level picks the rank string.
            int c = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerLvl");
            // Levels above 10 are capped at 10.
            c = (c <= 10) ? c : 10;
            // Single-digit levels get a leading zero: level 7 gives "07", level 10 or higher gives
            // "10".
            String image = ((c < 10) ? "0" : "") + c;

            // Registers the rank string key, e.g. "playerRank07", as the value of the "playerRank"
            // variable.
            m_oResourceStringManager.SetVariableValue("playerRank", "playerRank" + image);
            m_oResourceStringManager.SetVariableValue("Hero1Name", "Roger");

            // Trophy threshold values are registered as text variables before the menu XML is
            // parsed. Changing a number here changes only the displayed value, not any unlock
            // logic in this class.
            m_oResourceStringManager.SetVariableValue("trophyRequiredLevel", Convert.ToString(20));
            m_oResourceStringManager.SetVariableValue("trophyRequiredTime", Convert.ToString(240));
            m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessScore", Convert.ToString(1500));
            m_oResourceStringManager.SetVariableValue("trophyRequiredEndlessTime", Convert.ToString(20));
            m_oResourceStringManager.SetVariableValue("trophyRequiredTankKill", Convert.ToString(50));
            m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierKill", Convert.ToString(1000));
            m_oResourceStringManager.SetVariableValue("trophyRequiredOfficerKill", Convert.ToString(750));
            m_oResourceStringManager.SetVariableValue("trophyRequiredSuperSoldierKill", Convert.ToString(1000));
            m_oResourceStringManager.SetVariableValue("trophyRequiredVtbKill", Convert.ToString(20));
            m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierBurn", Convert.ToString(500));
            m_oResourceStringManager.SetVariableValue("trophyRequiredSoldierElectric", Convert.ToString(1000));

            // Builds the widget tree that every later GetWidgetAtPath call depends on, so it must
            // run before any widget wiring below.
            m_UIScene.ParseXMLMenu(new ResourceInfo("MainMenu"));

            m_pMenuBackground = new MenuBackground(_Scene);

			// First-start defaults and the new SoundEngine are set up before PlayMusic, which uses
			// that engine.
			if(false == m_bIsLoaded)
			{ 
				InitFirstStart();
			}

            // Starts the menu music on the engine created in InitFirstStart.
            AppMain.application.SoundEngine.PlayMusic("Musique");

            // Hero Texture
            for (int i = 0; i < Convert.ToInt32(HeroId.E_HERO_COUNT); i++)
            {
                // For each hero, the base texture and both power textures are loaded, keyed by
                // their resource ids in m_TextureTable.
                m_TextureTable[WWIIEnum.oHeroTable[i].texture_id] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].texture_id));
                m_TextureTable[WWIIEnum.oHeroTable[i].power1] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power1));
                m_TextureTable[WWIIEnum.oHeroTable[i].power2] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(WWIIEnum.oHeroTable[i].power2));
            }

            // Other textures :S
            m_TextureTable[GREY_QUESTION_MARK] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoOff"));
            // Both question-mark textures sit under internal keys that differ from their resource
            // names.
            m_TextureTable[NORMAL_QUESTION_MARK] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("ICON_infoNormal"));
            m_TextureTable[RED_BUTTON_NORMAL] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_NORMAL));
            m_TextureTable[RED_BUTTON_CLICK] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_CLICK));
            m_TextureTable[RED_BUTTON_OFF] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(RED_BUTTON_OFF));

            m_TextureTable[BLUE_BUTTON_NORMAL] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_NORMAL));
            m_TextureTable[BLUE_BUTTON_CLICK] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_CLICK));
            m_TextureTable[BLUE_BUTTON_OFF] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo(BLUE_BUTTON_OFF));

            // Index 0–8 load "Grade01"–"Grade09" and index 9 loads "Grade10". This matches the
            // zero-padded names InitStats builds from the clamped level.
            Texture2D[] pGradesTextureArray = new Texture2D[10];
            for (int i = 0; i < 9; i++)
                pGradesTextureArray[i] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade0" + (i + 1)));
            pGradesTextureArray[9] = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade10"));

            // The heroes menu is attached to the root container so it can switch windows through
            // it.
            m_pHerosMenu = new HeroPresentationMenu(m_oResourceStringManager, m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root"), _Scene, m_UIScene, m_TextureTable, pGradesTextureArray);
            m_pHerosMenu.Init();
            
            // Init the heros profil menu
            m_pProfilHeros = new ProfilHerosMenu(this._Scene);
            // Must run after the heroes menu exists, since that instance is passed in.
            m_pProfilHeros.Init(m_UIScene.GetWidgetAtPath<Window>("Root.Heroes"), m_pHerosMenu, m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root"));

            m_bShowingCodePromo = false;
            m_pPromoCodesMenu = new PromoCodesMenu();
            // The promo-code menu is bound to its own window before any button can open it.
            m_pPromoCodesMenu.Init(m_UIScene.GetWidgetAtPath<Window>("Root.InputCodePromo"));
 
            // Code Promo :)
            m_UIScene.GetWidgetAtPath<Button>("Root.Profil.Code").SetCallback(ShowCodes);

            // Both the profile screen and the more-games screen open the same promo-code window.
            m_UIScene.GetWidgetAtPath<Button>("Root.MoreGames.CodeButton").SetCallback(ShowCodes);

            // Show the main menu by default
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.MainMenu"));

            // Main Menu
            m_UIScene.GetWidgetAtPath<Button>("Root.MainMenu.Play").SetCallback(StartCampaign);
            // If the tutorial is finished we can start the endless mode
            bool bHasFinishedTuto = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("HasFinishTuto");
            // Endless mode opens if the tutorial is finished or either later campaign is unlocked.
            // Otherwise the button is set to its off state and its off callback shows the locked
            // popup.
            bool bIsCampaignUnlocked = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("Campaign2Unlocked") || AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("Campaign3Unlocked");
            if (bHasFinishedTuto || bIsCampaignUnlocked)
                m_UIScene.GetWidgetAtPath<Button>("Root.MainMenu.Endless").SetCallback(StartEndless);
            else
            {
                // Off state plus an off callback: tapping the locked button shows the explanation
                // popup instead of starting the mode.
                m_UIScene.GetWidgetAtPath<OnOffButton>("Root.MainMenu.Endless").SetStateOff(true);
                m_UIScene.GetWidgetAtPath<OnOffButton>("Root.MainMenu.Endless").SetOffCallback(ShowEndlessPopup);
            }

            m_UIScene.GetWidgetAtPath<Button>("Root.MainMenu.Profil").SetCallback(GoToProfile);

            // Options
            m_UIScene.GetWidgetAtPath<Button>("Root.Options.Credits").SetCallback(ShowCredits);

            // PopUp Profil
            m_UIScene.GetWidgetAtPath<Button>("Root.PopUpProfil01.Ok").SetCallback(ClosePopUp);

            // Approval
            m_UIScene.GetWidgetAtPath<Button>("Root.PopUpApproveSocial.Cancel").SetCallback(ApprovalNoClick);
            m_UIScene.GetWidgetAtPath<Button>("Root.PopUpApproveSocial.Ok").SetCallback(ApprovalYesClick);

            // Audio
            bool bBackgroundSound = (AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled() == false) && (AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("MusicDisabled") == true);
            // The saved SFX flag is applied directly. The saved music flag (computed just above)
            // is only applied when the engine has not already disabled music. For example, with
            // MusicDisabled true in the save and music still on in the engine, music gets disabled
            // here.
            bool bSFXSound = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("SoundDisabled");
            if (bSFXSound == true)
                AppMain.application.GetSoundEngine().SetDisabledSFX(true);
            if (bBackgroundSound == true)
                AppMain.application.GetSoundEngine().SetDisabledMusicBackground(true);

            // Music uses an on/off button so it can also show the off visual; sound uses a plain
            // button with text only.
            OnOffButton pMusicButton = m_UIScene.GetWidgetAtPath<OnOffButton>("Root.Options.Music");
            Button pSoundButton = m_UIScene.GetWidgetAtPath<Button>("Root.Options.Sound");

            // The visual off state mirrors the engine state after the saved flags were applied
            // above.
            if (AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled() == true)
            {
                pMusicButton.SetStateOff(true);
            }
            pMusicButton.SetCallback(MusicToggle);
            pSoundButton.SetCallback(SoundToggle);

            // Label keys follow the engine state, not the save: "musicoff"/"musicon" and
            // "soundsoff"/"soundson".
            if (AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled())
                pMusicButton.SetText("musicoff");
            else
                pMusicButton.SetText("musicon");

            if (AppMain.application.GetSoundEngine().GetDisabledSFX())
                pSoundButton.SetText("soundsoff");
            else
                pSoundButton.SetText("soundson");

            // Social Activ
            RefreshSocialButton();

            // MoreGames
            m_UIScene.GetWidgetAtPath<Button>("Root.MoreGames.GameSlot1.GamePicture").SetCallback(MoreGamesFirst);
            // Opens a web page through the platform shell; see GotoFacebook.
            m_UIScene.GetWidgetAtPath<Button>("Root.MoreGames.Facebook").SetCallback(GotoFacebook);
            m_UIScene.GetWidgetAtPath<Button>("Root.MoreGames.Twitter").SetCallback(GoToTwitter);
            m_UIScene.GetWidgetAtPath<Button>("Root.MoreGames.WBP").SetCallback(GotoGarvaTraTouch);
            m_UIScene.GetWidgetAtPath<Button>("Root.MainMenu.MoreGames").SetCallback(GoToMoreGame);


            // These run after the XML parse because they fill widgets under "Root.Stats",
            // "Root.Trophies" and "Root.Credits".
            InitStats();
            InitTrophies();
            InitCredits();

            // OnContainerSwitch receives each screen change of the root container.
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SetOnSwitchCallback(OnContainerSwitch);

            m_bShowingBulkyButtons = true;

            return true;
        }

        /// <summary>
        /// The stage lifecycle hooks below do nothing. Restart and Pause only report success.
        /// </summary>
        public override void PostInit()
        {
        }

        public override void Start()
        {
        }

        public override void Term()
        {
        }

        /// <summary>
        /// Releases the UI and sub-menus built in Init and clears the string variables Init
        /// registered, then lets the base stage clean up.
        /// </summary>
        public override void Dispose()
        {
            m_UIScene.Dispose();
            m_pHerosMenu.Dispose();
            m_pPromoCodesMenu.Dispose();
            m_oResourceStringManager.ClearVariables();
            m_pMenuBackground.Dispose();

            base.Dispose();
        }

        public override bool Restart()
        {
            return true;
        }

        public override bool Pause()
        {
            return true;
        }

        public override void Resume()
        {
        }

        /// <summary>
        /// Runs on the worker thread started by Update, not on the main loop.
        /// </summary>
        public void InitSounds()
        {
            AppMain.application.SoundEngine.Init();
        }

        public override bool Update()
        {
            // The thread is created once; the null check keeps later frames from starting another.
            if (false == m_bIsLoaded)
            {
                // Launch sound init
                if (null == m_tInitSounds)
                {
                    m_tInitSounds = new System.Threading.Thread(InitSounds);
                    m_tInitSounds.Start();
                }
            }

            Vector2 pos = m_pCredits.GetLocation();
            // Moves the credits down one unit per frame, even while the credits window is not
            // shown. The Y range wraps from -150 to 2849: from -150 the formula gives
            // (−150+1+150)%3000−150 = −149, and from 2849 it gives (3000)%3000−150 = −150. The
            // cast to int drops any fractional part before the step.
            m_pCredits.SetLocation(new Vector2(pos.X, ((((int)pos.Y + 1) + 150) % 3000) - 150));

            // Update bkg animations
            m_pMenuBackground.Update();

            // update UI
            m_UIScene.Update();

            return true;
        }

        public override bool Render()
        {
            // Display bkg meshes
            m_pMenuBackground.Display();

            // Display UI
            m_UIScene.DisplayScene();

            return true;
        }

        /// <summary>
        /// Becomes true when a callback chooses an exit stage; it is never reset in this class.
        /// </summary>
        public override bool IsFinished
        {
            get { return m_bIsFinished; }
        }

        private void RefreshSocialButton()
        {
        }

        // ************************************************
        // ************************************************
        // Callback Methods
        // ************************************************
        // ************************************************

        private void ShowEndlessPopup(Widget pSender)
        {
            // The Ok callback is rebound on each showing, to close the popup.
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(m_UIScene.GetWidgetAtPath<Window>("Root.PopUpEndlessLocked"));
            m_UIScene.GetWidgetAtPath<Button>("Root.PopUpEndlessLocked.Ok").SetCallback(ClosePopUpAndShowIcons);
        }

        private void ClosePopUpAndShowIcons(Widget pSender)
        {
            // Forwards to ClosePopUp, which hides the root container's current popup.
            ClosePopUp(null);
        }

        private void ReturnToHerosProfil()
        {
            // Switches back to the heroes window through the root container.
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.Heroes"));
        }
      
        private void OnContainerSwitch(Widget pNextWidget, String sWidgetName)
        {
        }

        /// <summary>
        /// Opens the promo-code screen and points its back button at GoToProfile. GoToProfile hides
        /// the menu again because m_bShowingCodePromo is set here.
        /// </summary>
        private void ShowCodes(Widget pSender)
        {
            m_bShowingCodePromo = true;
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.InputCodePromo"));

            m_pPromoCodesMenu.GetBackButton().SetCallback(GoToProfile);
        }

        //**************************************************************
        //**************************************************************

        //**************************************************************
        // Update values if necessary
        //**************************************************************

        public void InitFirstStart()
        {
            // Guarded by the "InitFirstStart" save flag, so defaults are written only once per
            // save. The sound engine lines after the block run on every call.
            if (false == AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("InitFirstStart"))
            {
                for (int i = 0; i < Convert.ToInt32(HeroId.E_HERO_COUNT); ++i)
                {
                    // i < 2 unlocks exactly heroes 0 and 1; every other hero starts locked.
                    // Starting levels come from the hero table.
                    AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("HeroUnlocked" + i, i < 2);
                    AppMain.application.UserSettingsMan.GetUserSettings("Save").SetIntSetting("HeroLvl" + i, WWIIEnum.oHeroTable[i].starting_lvl);
                }
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetIntSetting("PlayerLvl", 1);
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("HasFinishTuto", false);
                // Marks that no instant game has been recorded yet.
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetStringSetting("InstantGameLastDate", "FirstStart");

                // -1 means no hero selected in any of the three selection slots.
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetIntSetting("LastSelectedHero1", -1);
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetIntSetting("LastSelectedHero2", -1);
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetIntSetting("LastSelectedHero3", -1);

                // The guard flag is set last, and the save is written to storage right after it.
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("InitFirstStart", true);
                UserSettingsHelper.Save();
            }

            // A fresh SoundEngine replaces the application's engine each time this runs. Its first
            // sounds are set up here, and the full Init follows on the worker thread.
            AppMain.application.SoundEngine = new SoundEngine();
            AppMain.application.SoundEngine.InitFirstSounds();
        }

        //**************************************************************
        // Profil Stats Menu
        //**************************************************************

        private void InitStats()
        {

            // Money update
            m_UIScene.GetWidgetAtPath<Label>("Root.Stats.WeakMoneyLabel").SetText(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney").ToString());
            // Money labels show the raw saved integers. BulkyPurchaseCallback refreshes them the
            // same way.
            m_UIScene.GetWidgetAtPath<Label>("Root.Stats.StrongMoneyLabel").SetText(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("StrongMoney").ToString());

            // Rank

            int playerXP = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerXP");
            // The level is read unclamped; it is only clamped for the rank image below.
            int playerLvl = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("PlayerLvl");
            // Same clamp and zero padding as the rank string in Init: level 12 gives "10", level 3
            // gives "03".
            int playerDisplayLvl = (playerLvl <= 10) ? playerLvl : 10;

            String image = ((playerDisplayLvl < 10) ? "0" : "") + playerDisplayLvl;

            // XP
            float fRemainingXPRatio = (playerXP / (float)WWIIMoney.XPRequiredFromLvl(playerLvl));

            // The gauge width and left edge both scale with the ratio of current XP to the XP
            // required at this level. At ratio 0 the fill is 0 wide at x 187, at 0.5 it is 256
            // wide at x 126, and at 1 it is 512 wide at x 65.
            Widget pXPGauge = m_UIScene.GetWidgetAtPath("Root.Stats.XPGaugeFill");
            pXPGauge.SetSize(new Vector2(512.0f * fRemainingXPRatio, 64.0f));
            pXPGauge.SetLocation(new Vector2(187.0f - (fRemainingXPRatio * 122.0f), 400.0f));

            // The number shows the real level, while the badge and rank text use the clamped
            // value.
            m_UIScene.GetWidgetAtPath<Label>("Root.Stats.RankNumber").SetText(Convert.ToString(playerLvl));
            m_UIScene.GetWidgetAtPath("Root.Stats.Rank").SetBackgroundTexture(this._Scene.GetTextureBank().GetTexture(new ResourceInfo("Grade" + image)));
            m_UIScene.GetWidgetAtPath<Label>("Root.Stats.RankLabel").SetText("playerRank" + image);    
            
            // High Score
            String HighScoreString = HighScores.GetBestScore().ToString();
            // The best score is shown through formatted text.
            m_UIScene.GetWidgetAtPath<Label>("Root.Stats.HighScore").SetFormattedText(HighScoreString);    
        }

        //**************************************************************
        // Call backs Main Menu
        //**************************************************************
        private void ShowCredits(Widget pSender)
        {
            // Switches to the credits window and moves the credits to Y −150, the start of the
            // wrap range used by Update, so they scroll from the beginning.
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.Credits"));

            // reset la position en bas !
            m_pCredits.SetLocation(new Vector2(0.0f, -150.0f));
        }


        private void GoToMoreGame(Widget pSender)
        {
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.MoreGames"));
        }

        private void InitCredits()
        {
            // The credits widget is created once and added to the credits window. Its lines are
            // fixed at Init time from localised strings.
            m_pCredits = new Credits();
            m_pCredits.SetLocation(new Vector2(80.0f, 165.0f));
            m_pCredits.SetSize(new Vector2(500.0f, 400.0f));
            m_UIScene.GetWidgetAtPath<Window>("Root.Credits").AddWidget(m_pCredits);

            m_pCredits.SetMode(CreditsAlignMode.CreditAlignModeCenter);

            // color1 (brown) is used for headings and spacers, color2 (green, from 0–255 RGB
            // values) for names.
            Vector4 color1 = new Vector4(0.4f, 0.2f, 0.0f, 1.0f);
            Vector4 color2 = new Vector4(79.0f/255.0f, 98.0f/255.0f, 40.0f/255.0f, 1.0f);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("hog"), color1);

            m_pCredits.AppendLine("", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("createdBy"), color1);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("projectManager"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName01"), color2);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("juniorProjectManager"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName02"), color2);

            // A line holding a dash between two line breaks separates each credits section.
            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("art"), color1);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("gameDesign"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName03"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName04"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName05"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName06"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName07"), color2);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("artDirector"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName08"), color2);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("pixelArt"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName09"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName10"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName11"), color2);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("animation"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName12"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName13"), color2);

            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("programming"), color1);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("leadProgrammer"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName14"), color2);
            m_pCredits.AppendLine("", color1);

            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("gameProgrammers"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName15"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName16"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName17"), color2);

            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("tester"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName18"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName19"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName20"), color2);
           

            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("music"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("boProd"), color2);

            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("localisation"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("exequo"), color2);

            m_pCredits.AppendLine("\n-\n", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("producedBy"), color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName21"), color2);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("creditName22"), color2);
            m_pCredits.AppendLine("", color1);
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("copyright"), color1);
            m_pCredits.AppendLine("", color1);
            
            m_pCredits.AppendLine(AppMain.application.ResourceStringManager.GetString("basedOn"), color1);

            // The geometry is rebuilt once after all lines are appended; appending more lines
            // later would need another UpdateGeom.
            m_pCredits.UpdateGeom();
            // The credits widget is disabled after setup.
            m_pCredits.SetEnabled(false);
        }

        private void StartCampaign(Widget pSender)
        {
            // Leaves for the campaign menu. SetExitName may block until sound init has finished.
            m_bIsFinished = true;
            SetExitName("CampaignMenu");
        }

        private void StartEndless(Widget pSender)
        {
            UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
            // With a saved endless run, a continue popup lets the player resume ("PlayEndless") or
            // discard it ("EndlessMenu"). Without one, the menu exits straight to the endless
            // menu.
            bool bSavedData = pSettings.GetBoolByName("SavedData");
	        if (bSavedData == true)
	        {
                m_UIScene.GetWidgetAtPath<Button>("Root.PopUpContinueSaved.Ok").SetCallback(DoYouWantToContinueYesEndless);
                m_UIScene.GetWidgetAtPath<Button>("Root.PopUpContinueSaved.Cancel").SetCallback(DoYouWantToContinueNoEndless);
                m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(m_UIScene.GetWidgetAtPath<Window>("Root.PopUpContinueSaved"));
            }
	        else
	        {
		        m_bIsFinished = true;
                SetExitName("EndlessMenu");
	        }    
        }

        /// <summary>
        /// Resumes a saved campaign run. The saved mission and whether the player was in a menu or
        /// in play choose the target stage.
        /// </summary>
        private void DoYouWantToContinueYes(Widget pSender)
        {
            UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");
            eMissionDefinition ePlayedMission = (eMissionDefinition)pSettings.GetIntByName("CurrentMission");
            bool bWasInMenu = pSettings.GetBoolByName("WasInMenu");

            bool bHasFinishedTuto = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("HasFinishTuto");
            bool bIsInTuto = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("IsInTuto");

            // Missions C1M1–C1M4 count as the first tutorial.
            bool bFirstTuto = ((ePlayedMission == eMissionDefinition.eC1M1) ||
                               (ePlayedMission == eMissionDefinition.eC1M2) ||
                               (ePlayedMission == eMissionDefinition.eC1M3) ||
                               (ePlayedMission == eMissionDefinition.eC1M4));


		    // HAS NOT FINISHED THE TUTO : HAVE TO COMPLETE IT FIRST
            if (bFirstTuto && ((bHasFinishedTuto == false) || bIsInTuto == true))
		    {
			    // From a menu, missions 1–3 return to the tutorial menu while mission 4 returns to
			    // the campaign menu.
			    if(bWasInMenu == true)
			    {
                    switch (ePlayedMission)
                    {
                        case eMissionDefinition.eC1M1:
                        case eMissionDefinition.eC1M2:
                        case eMissionDefinition.eC1M3:
                            SetExitName("TutoMenu");
                            break;
                        case eMissionDefinition.eC1M4:
                            SetExitName("CampaignMenu");
                            break;
                    }
			    }
			    else
			    {
                    // From gameplay, each tutorial mission resumes its matching play stage.
                    switch (ePlayedMission)
                    {
                        case eMissionDefinition.eC1M1:
                            SetExitName("PlayTutoMission1");
                            break;
                        case eMissionDefinition.eC1M2:
                            SetExitName("PlayTutoMission2");
                            break;
                        case eMissionDefinition.eC1M3:
                            SetExitName("PlayTutoMission3");
                            break;
                        case eMissionDefinition.eC1M4:
                            SetExitName("PlayTutoMission4");
                            break;
                    }
			    }
		    }
		    else
		    {
                // Non-tutorial saves, or tutorial missions already completed, go to the campaign
                // menu or straight back into campaign play.
                if (bWasInMenu == true)
                {
                    SetExitName("CampaignMenu");
                }
                else
                {
                    SetExitName("PlayCampaign");
                }
		    }
	        // Set after the name is chosen; StartCampaign and the other callbacks use the opposite
	        // order.
	        m_bIsFinished = true;
        }

        /// <summary>
        /// Discards the saved run in memory by clearing SavedData and the tutorial flag, then opens
        /// the campaign menu.
        /// </summary>
        private void DoYouWantToContinueNo(Widget pSender)
        {
            m_bIsFinished = true;
            AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("SavedData", false);
            AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("IsInTuto", false);
            SetExitName("CampaignMenu");
        }

        /// <summary>
        /// Resumes the saved endless run; SavedData is left as it is.
        /// </summary>
        private void DoYouWantToContinueYesEndless(Widget pSender)
        {
            m_bIsFinished = true;
            SetExitName("PlayEndless");
        }

        /// <summary>
        /// Clears SavedData in memory before opening the endless menu, so the run is not offered
        /// again.
        /// </summary>
        private void DoYouWantToContinueNoEndless(Widget pSender)
        {
            m_bIsFinished = true;
            AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("SavedData", false);
            SetExitName("EndlessMenu");
        }


        /// <summary>
        /// Flips the engine's music state and label. When enabling, the flag is cleared before
        /// "Musique" is played; when disabling, the music is stopped before the flag is set. The
        /// saved settings are not written here.
        /// </summary>
        private void MusicToggle(Widget pSender)
        {
            OnOffButton pButton = m_UIScene.GetWidgetAtPath<OnOffButton>("Root.Options.Music");
            if (AppMain.application.GetSoundEngine().IsBackgroundMusicDisabled())
            {
                pButton.SetText("musicon");
                AppMain.application.GetSoundEngine().SetDisabledMusicBackground(false);
                AppMain.application.GetSoundEngine().PlayMusic("Musique");
            }
            else
            {
                pButton.SetText("musicoff");
                AppMain.application.GetSoundEngine().StopMusic();
                AppMain.application.GetSoundEngine().SetDisabledMusicBackground(true);
            }

        }

        /// <summary>
        /// Flips the engine's SFX flag and the label together; the save is not touched.
        /// </summary>
        private void SoundToggle(Widget pSender)
        {
            Button pButton = m_UIScene.GetWidgetAtPath<Button>("Root.Options.Sound");
            if(AppMain.application.GetSoundEngine().GetDisabledSFX())
            {
                AppMain.application.GetSoundEngine().SetDisabledSFX(false);
                pButton.SetText("soundson");
            }
            else
            {
                AppMain.application.GetSoundEngine().SetDisabledSFX(true);
                pButton.SetText("soundsoff");
            }
        }

        private void OpenFeintToggle()
        {

        }

        private void GameCenterToggle()
        {

        }

        private void MoreGamesFirst(Widget pSender)
        {
        }

        private void MoreGamesSecond(Widget pSender)
        {
        }

        private void MoreGamesThird(Widget pSender)
        {
        }


        private void GotoGarvaTraTouch(Widget pSender)
        {
        }

        private void GotoFacebook(Widget pSender)
        {
            // Builds a browser action and runs it through the platform shell, which opens the page
            // outside the game.
            Sce.PlayStation.Core.Environment.Shell.Action action = Sce.PlayStation.Core.Environment.Shell.Action.BrowserAction("https://studio.example/pages/social");
            Sce.PlayStation.Core.Environment.Shell.Execute(ref action);
        }

        private void GoToTwitter(Widget pSender)
        {
        }

        // Trophies
        private void TrophiesUp(Widget pSender)
        {
            // Pages back by one screen of four trophies. TrophiesUpdate turns the arrow off again
            // at index 0.
            m_cTrophyIndex -= 4;
            TrophiesUpdate();
        }

        private void TrophiesDown(Widget pSender)
        {
            // Pages forward by four; the down arrow goes off when the index reaches trophy count
            // minus 4.
            m_cTrophyIndex += 4;
            TrophiesUpdate();
        }

        /// <summary>
        /// Binds the arrows, starts at the first page, and picks locked or unlocked art per trophy
        /// from the save before drawing the first page.
        /// </summary>
        private void InitTrophies()
        {
            UserSettings pSettings = AppMain.application.UserSettingsMan.GetUserSettings("Save");

            m_pNormalTrophy = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("TrophyUnlock"));
            m_pOffTrophy = this._Scene.GetTextureBank().GetTexture(new ResourceInfo("TrophyLock"));


            m_UIScene.GetWidgetAtPath<Button>("Root.Trophies.UpArrow").SetCallback(TrophiesUp);
            m_UIScene.GetWidgetAtPath<Button>("Root.Trophies.DownArrow").SetCallback(TrophiesDown);
            
            m_cTrophyIndex = 0;
            for (int i = 0; i < Convert.ToInt32(eTrophies.eTrophyCount); i++)
            {
                // Trophy i is unlocked when the save flag "TrophySuccess" + i is true.
                m_aTrophyArray[i] = pSettings.GetBoolByName("TrophySuccess" + i) ? m_pNormalTrophy : m_pOffTrophy;
            }
            
            TrophiesUpdate();
        }

        private void TrophiesUpdate()
        {
            // The arrows are switched off at either end of the list. With 12 trophies the pages
            // start at 0, 4 and 8, and the down arrow is off at 8.
            m_UIScene.GetWidgetAtPath<OnOffButton>("Root.Trophies.UpArrow").SetStateOff(m_cTrophyIndex == 0);
            m_UIScene.GetWidgetAtPath<OnOffButton>("Root.Trophies.DownArrow").SetStateOff(m_cTrophyIndex == Convert.ToInt32(eTrophies.eTrophyCount) - 4);

            int lCurrentTrophieIndex = m_cTrophyIndex;
            Window[] pWindowArray = new Window[4];

            pWindowArray[0] = m_UIScene.GetWidgetAtPath<Window>("Root.Trophies.TrophySlot1");
            pWindowArray[1] = m_UIScene.GetWidgetAtPath<Window>("Root.Trophies.TrophySlot2");
            pWindowArray[2] = m_UIScene.GetWidgetAtPath<Window>("Root.Trophies.TrophySlot3");
            pWindowArray[3] = m_UIScene.GetWidgetAtPath<Window>("Root.Trophies.TrophySlot4");

            // Fills the four slots with consecutive trophies starting at m_cTrophyIndex, taking
            // text from the trophy table and art from m_aTrophyArray.
            for (int i = 0; i < 4; i++)
            {
                Trophy pTrophy = Trophies.oTrophyTable[lCurrentTrophieIndex];

                pWindowArray[i].GetWidgetAtPath<Label>("TrophyTitle").SetText(pTrophy.title);
                pWindowArray[i].GetWidgetAtPath<Label>("TrophyDesc").SetText(pTrophy.description);
                pWindowArray[i].GetWidgetAtPath<Widget>("Trophy").SetBackgroundTexture(m_aTrophyArray[lCurrentTrophieIndex]);
                lCurrentTrophieIndex++;
            }
        }

        private void TrophyOpenFeint(Widget pSender)
        {
            
        }

        private void TrophyGameCenter(Widget pSender)
        {

        }

        //**************************************************************
        // Heroes Menu
        //**************************************************************

        private void HeroesUpdate()
        {
        }

        // POP UP Approval !
        private void ApprovalNoClick(Widget pSender)
        {

        }

        private void ApprovalYesClick(Widget pSender)
        {
        }

        private bool GetLoadingNeeded()
        {
            return true;
        }

        // Common
        private void GoToProfile(Widget pSender)
        {
            // Hides the promo-code menu only when ShowCodes opened it, so this also serves as that
            // menu's back button.
            if (m_bShowingCodePromo == true)
            {
                m_pPromoCodesMenu.Hide();
                m_bShowingCodePromo = false;
            }

            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").SwitchWidget(m_UIScene.GetWidgetAtPath<Window>("Root.Profil"));

            // Popup first time user  
            if (false == AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("ProfilFirstVisit"))
            {
                // Shown on the first visit only: the flag is set right after, so later visits skip
                // the popup.
                m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(m_UIScene.GetWidgetAtPath<Window>("Root.PopUpProfil01"));
                AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("ProfilFirstVisit", true);
            }
        }

        private void ClosePopUp(Widget pSender)
        {
            // Hides whichever popup the root container is currently showing; every popup close in
            // this class ends here.
            m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").HidePopup();
        }

        // ************************************************
        // ************************************************
        // Method for updating information
        // ************************************************
        // ************************************************

        //--(BULKY)------------
        private void BulkyPurchaseCallback(String sName)
        {
            // Re-reads both money values from the save into the stats labels, as InitStats does.
            // The purchase name is not used.
            Label pLabelGold = m_UIScene.GetWidgetAtPath<Label>("Root.Stats.WeakMoneyLabel");
            pLabelGold.SetText(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney").ToString());

            Label pLabelStrongMoney = m_UIScene.GetWidgetAtPath<Label>("Root.Stats.StrongMoneyLabel");
            pLabelStrongMoney.SetText(AppMain.application.UserSettingsMan.GetUserSettings("Save").GetIntByName("StrongMoney").ToString());
        }
        //--(/BULKY)-----------

        //--(BULKY)------------
        private void CheckCrossGamesBonus()
        {
        }
        //--(/BULKY)-----------


        private void ShowCrossGamesBonus(Widget pSender)
        {
            // Closes any open popup before showing the bonus popup.
            ClosePopUpAndShowIcons(null);

            if (m_bBabelUnlocked == true || m_bUDUnlocked == true)
            {
                // Babel wins when both are set. Only the shown flag is cleared, so with both true
                // the first call shows the Babel panel and the next shows the UD panel.
                if (m_bBabelUnlocked == true)
                {
                    m_bBabelUnlocked = false;
                    m_UIScene.GetWidgetAtPath("Root.PopUpCrossMarketing.BabelWidget").SetVisible(true);
                    m_UIScene.GetWidgetAtPath("Root.PopUpCrossMarketing.UDWidget").SetVisible(false);
                }
                else if (m_bUDUnlocked == true)
                {
                    m_bUDUnlocked = false;
                    m_UIScene.GetWidgetAtPath("Root.PopUpCrossMarketing.BabelWidget").SetVisible(false);
                    m_UIScene.GetWidgetAtPath("Root.PopUpCrossMarketing.UDWidget").SetVisible(true);
                }

                m_UIScene.GetWidgetAtPath<ContainerWithTransition>("Root").ShowPopup(m_UIScene.GetWidgetAtPath<Window>("Root.PopUpCrossMarketing"));
            }
        }

        /// <summary>
        /// Null until a callback calls SetExitName.
        /// </summary>
        public override String GetExitName()
        {
            return m_sExitName;
        }

        private void InitSaveAndSession()
        {
            // Loading errors are swallowed, so a failed load leaves the stage running on whatever
            // the settings containers hold.
            try
            {
                bool bRet = UserSettingsHelper.Load();
                if (bRet == false)
                {
                    CreateDefaultSave();
                }
            }
            catch (Exception)
            {
            }
        }

        private void CreateDefaultSave()
        {
	    }

        private void InitSession()
        {
	    }
    };

}
