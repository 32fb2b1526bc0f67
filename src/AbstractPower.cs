/*
 * A base class for player powers. It loads per-level damage, duration and reload time plus an area
 * of effect from XML, then runs once per frame through Update. Update drives two state machines.
 * The power state runs from idle through launch, waiting for the strike, running, and end. The
 * indicator state runs from loading through end of loading to loaded. While running, Hit damages
 * on-screen characters and props through the area effect, counts kills by kind, and hands each hit
 * character this object as its next behavior factory. Sounds started by the power are kept in a
 * list so Stop, Start and Reset can pause, resume or stop them together.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
    /// <summary>
    /// Subclasses customise the flow through the virtual On* hooks, CanHit, the audio methods and
    /// the hit-animation getters. The fixed steps in Launch, Strike, UpdateRunning, Finish and Hit
    /// stay the same for every power.
    /// </summary>
    public abstract class AbstractPower : IDisposable, BehaviorFactory
    {
        #region CONSTS

        /// <summary>
        /// PlayKillAudio compares the armoured resistance ratio against this threshold when a
        /// vehicle is hit but not destroyed. For example, XML Armoured="10" gives 0.10, which is
        /// below 0.15 and plays the first vehicle-hit sound; "20" plays the second.
        /// </summary>
        public static readonly float E_EFFICIENT_ARMOR_VEHICLE_RATIO = 0.15f;

        /// <summary>
        /// In ONE_HIT mode, each character or prop takes damage at most once per activation,
        /// because the hit sets are only cleared in Finish. In CONTINUOUS mode, targets are damaged
        /// every running frame by DPS times the frame's elapsed time.
        /// </summary>
        public enum DamageType
        {
            E_DAMAGE_TYPE_ONE_HIT = 0,
            E_DAMAGE_TYPE_CONTINUOUS
        }

        #endregion

        #region members

        /// <summary>
        /// While true, Update resets the per-frame counters and then returns false before any
        /// state, timer or reload handling.
        /// </summary>
        private bool  m_bIsInib;

        protected PowerManager                                      m_pPowerManager;
        protected Scene                                             m_pScene;                   //Scene that holds all the game objects
        /// <summary>
        /// Hit expects at least five lists. Indices 0 to 2 hold characters and are cast to
        /// CharacterController. Indices 3 and 4 hold props, which are processed after the
        /// characters.
        /// </summary>
        protected List<List<HittableObject>>                        m_oScreenCharacter;         //Heroes + Ennemies

        protected string                                            m_sName;                    //Name of the power
        protected PowerType                                         m_ePower;                   //Power id
        protected PowerIndicatorState                               m_ePowerIndicatorState;     //current state of the indicator
        protected PowerState                                        m_eState;                   //current state of the power

        /// <summary>
        /// Built by LoadPowerFromXML from the AreaOfEffect element. It is only turned into the live
        /// area through CreateAreaEffect.
        /// </summary>
        protected GlobalAreaEffect                                  m_pPowerAreaEffectModel;    //the global area of effect associated to this power
        /// <summary>
        /// The area used by Launch, Hit and DisplayDebug. Launch returns the power to idle while
        /// this is null, so Hit and DisplayDebug only run with it set.
        /// </summary>
        protected GlobalAreaEffect                                  m_pPowerAreaEffect;         //the global area of effect associated to this power

        /// <summary>
        /// Despite the field comments, both sets persist across frames and are cleared only in
        /// Finish. This is what limits ONE_HIT damage to one hit per target per activation.
        /// </summary>
        protected HashSet<HittableObject>                           m_oHittedProps;             //Props that were hit last frame
        protected HashSet<CharacterController>                      m_oHittedCharacter;         //Characters hit last frame

        protected Dictionary<HittableObject, int>                   m_oHitObjectMap;

        protected TimeManager                                       m_oDeltaTime;               //used to compute the delta time
        protected TimeManager                                       m_oReloadTime;              //time since it was used
        /// <summary>
        /// A value from 0 to 1 giving reload progress. Update sets it to elapsed time divided by
        /// reload time while loading, and to 1 once reloaded.
        /// </summary>
        protected float                                             m_fReloadRatio;             //Current reload ratio

        protected CharacManager                                     m_pCharacManager;
        /// <summary>
        /// These three Charac values are registered with m_pCharacManager in the constructor at 0.
        /// They only receive real base values when SetCurrentLevel raises the level.
        /// </summary>
        protected Charac                                            m_pTimeToReload;
        protected Charac                                            m_pPowerDuration;
        protected Charac                                            m_pDamage;

        /// <summary>
        /// Accumulated frame time. Launch and Strike reset it to zero, so before the strike it
        /// measures time since launch and afterwards time since the strike.
        /// </summary>
        protected float                                             m_fPowerCurrentTime;        //Current time spent in a state
        protected float                                             m_fTimeBeforeStrike;        //time before effect happen
        /// <summary>
        /// Set from the XML DamageType attribute. It picks the ONE_HIT or CONTINUOUS branch in
        /// UpdateRunning and Hit.
        /// </summary>
        private DamageType                                          m_eDamageType;              //which type of damage is applied

        protected PowerLevelParameters                              m_pLevelParameters;         //the information such as... reload time...

        protected ArmorResistance                                   m_oArmorResistance;         //vulnerability to the power
        protected int                                               m_iCurrentLevel;

        /// <summary>
        /// When false, IsFinished reports done on the first running frame after a hit. When true,
        /// the power keeps running until m_fPowerCurrentTime reaches the power duration.
        /// </summary>
        protected bool                                              m_bWaitEndRunning;          //should the power wait the end of the duration before finishing the power action

        /// <summary>
        /// Set by SetDamageOnTime. Strike copies the interval into m_fCurrentTickTime, which the
        /// continuous branch of UpdateRunning then overwrites with each frame's delta.
        /// </summary>
        protected int                                               m_iNbTick;                  //Number of calls to actor hit at applying strike damages
        protected float                                             m_fTimeBetweenTick;
        protected float                                             m_fCurrentTickTime;

        /// <summary>
        /// Cleared by Launch and set by UpdateRunning after the first damage pass. IsFinished
        /// requires it, so a power always deals at least one pass before ending.
        /// </summary>
        protected bool                                              m_bHasStruck;
        protected SoundEngine                                       m_pSoundEngine;

        /// <summary>
        /// The direction defaults to +X in the constructor. Launch passes the position to the area
        /// effect's Reset, so it should be set before the launch.
        /// </summary>
        protected Vector2                                           m_vGestureDirection;       //Direction of the gesture
        protected Vector2                                           m_vGesturePosition;        //Direction of the gesture

        protected bool                                              m_bInibGesture;
        protected bool                                              m_bJustFinished;
        protected bool                                              m_bHasHitSomething;
        protected bool                                              m_bHasHitSoldier;
        protected bool                                              m_bHasHitVehicle;

        /// <summary>
        /// m_iNbKilled is reset at the start of each Update and each Hit, so it holds the current
        /// pass only. m_iTotalKilled adds every pass together from Launch onward.
        /// </summary>
        protected int                                               m_iNbKilled;                //Number of killed characters
        protected int                                               m_iTotalKilled;             //Number of killed characters since Strike state entering

        //SCORE RELATED
        protected int                                               m_iScoreForThisPowerAndStrike; //The score for this power and this strike
        /// <summary>
        /// The highest multiplier that came with a positive score since the last Launch; see
        /// SetScoreAndMultiplicator.
        /// </summary>
        protected int                                               m_iMaxMultiplicatorUsedForThisPower; //The multiplicator used for this power and this strike
        protected int                                               m_iSoldiersKilled;
        protected int                                               m_iTanksKilled;
        protected int                                               m_iOfficersKilled;
        protected int                                               m_iSSKilled;
        protected int                                               m_iVTBKilled;


        protected bool                                              m_bRandomizeTimeBeforeDying;//Indicate if we want to add some randomness to the time before dying
        protected bool                                              m_bRandomizeTimeBeforePlayingAnim; //Indicate if we want to add some randomness to the time before playing the 7 animation

        /// <summary>
        /// True only between the Update in which Launch ran and the next Update, which clears it
        /// before processing states.
        /// </summary>
        protected bool                                              m_bHasBeenLaunch;

        /// <summary>
        /// Passed to the area effect when testing props, after all characters have been processed
        /// in the same Hit pass.
        /// </summary>
        protected bool                                              m_bHitPropsOnlyIfCharacterHit;

        /// <summary>
        /// Sounds started by the kill audio. They stay listed after being released to the sound
        /// engine so Stop, Start, Reset and PlayEndAudio can still control them.
        /// </summary>
        protected List<AbstractBasicSoundEffect>                    m_vPlayedEffects;

        #endregion

        public abstract Vector2 GetImpactPosition();

        /// <summary>
        /// Creates the collections and timers and starts idle, with the indicator loading and level
        /// 0. Because SetCurrentLevel only accepts a higher level, any later level of 1 or more
        /// fills the damage, reload and duration values.
        /// </summary>
        public AbstractPower(string sName, List<List<HittableObject>> oScreenCharacter, PowerType ePower, Scene oScene, PowerManager pPowerManager)
        {
            m_pLevelParameters.m_oDescForeachLvL = new List<LevelDescription>();
            m_oDeltaTime = new TimeManager();
            m_oReloadTime = new TimeManager();

            m_oHittedProps = new HashSet<HittableObject>();
            m_oHittedCharacter = new HashSet<CharacterController>();
            m_oHitObjectMap = new Dictionary<HittableObject,int>();
            m_vPlayedEffects = new List<AbstractBasicSoundEffect>();

            m_oScreenCharacter = oScreenCharacter;
            m_ePower = ePower;
            m_pScene = oScene;
            m_pSoundEngine = AppMain.application.GetSoundEngine();
            m_bIsInib = false;
            m_pPowerManager = pPowerManager;
            m_pPowerAreaEffect = null;
            m_sName = sName;
            m_iCurrentLevel = 0;
            m_eState = PowerState.E_POWER_STATE_IDLE;
            m_ePowerIndicatorState = PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING;
            m_bHasHitSomething = false;
            m_bHasHitSoldier = false;
            m_bHasHitVehicle = false;
            m_iNbKilled = 0;
            m_iSoldiersKilled = 0;
            m_iTanksKilled = 0;
            m_iVTBKilled = 0;
            m_iOfficersKilled = 0;
            m_iSSKilled = 0;
            m_iTotalKilled = 0;
            m_iScoreForThisPowerAndStrike = 0;
            m_iMaxMultiplicatorUsedForThisPower = 0;
            m_bInibGesture = false;
            m_bJustFinished = false;
            m_bRandomizeTimeBeforeDying = false;
            m_bRandomizeTimeBeforePlayingAnim = false;
            m_vGestureDirection = new Vector2(1.0f, 0.0f);

            m_pCharacManager = new CharacManager();
            // The names are keys in this object's own CharacManager. Each starts at 0, so a power
            // that is never given a level reloads instantly and deals no damage.
            m_pDamage = m_pCharacManager.AddCharac("PowerDamage", 0.0f);
            m_pTimeToReload = m_pCharacManager.AddCharac("TimeToReload", 0.0f);
            m_pPowerDuration = m_pCharacManager.AddCharac("PowerDuration", 0.0f);

            m_eDamageType = DamageType.E_DAMAGE_TYPE_ONE_HIT;

            m_fTimeBeforeStrike = 0.0f;
            m_bWaitEndRunning = false;
            m_fReloadRatio = 0.0f;

            m_bHitPropsOnlyIfCharacterHit = false;
        }

        /// <summary>
        /// Clears the level table, hit map and played-effect list, and disposes the CharacManager.
        /// The Charac fields are not usable afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            m_pLevelParameters.m_oDescForeachLvL.Clear();
            m_pPowerAreaEffect = null;
            m_pCharacManager.Dispose();
            m_pCharacManager = null;
            m_oHitObjectMap.Clear();
            m_vPlayedEffects.Clear();
        }

        #region Behavior methods

        public virtual void Display()
        {
        }

        public virtual void DisplayBack()
        {
        }

        public virtual void DisplayGround()
        {
        }

        /// <summary>
        /// Area debug drawing is limited to the running state, where Launch has already checked
        /// that the area exists.
        /// </summary>
        public virtual void DisplayDebug()
        {
            if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
                m_pPowerAreaEffect.DisplayDebug();
        }

        /// <summary>
        /// Runs once per frame. First it advances the power state machine, then the reload
        /// indicator, then it recreates the delta timer, and finally it calls ForcedUpdate. It
        /// returns true only on the frame in which the END_EFFECT state ran Finish.
        /// </summary>
        public virtual bool Update()
        {
            // Kill counts and hit flags describe a single frame, so they are cleared before
            // anything else, even when inhibited.
            m_iNbKilled = 0;
            m_iSoldiersKilled = 0;
            m_iTanksKilled = 0;
            m_iVTBKilled = 0;
            m_iOfficersKilled = 0;
            m_iSSKilled = 0;
            m_bHasHitSomething = false;
            m_bHasHitSoldier = false;
            m_bHasHitVehicle = false;

            // The early return also skips recreating the delta timer below. The first time read
            // after UnInib therefore covers the inhibited frames as well.
            if (m_bIsInib)
                return false;

            bool bFinished = false;

            m_bHasBeenLaunch = false;
            m_bJustFinished = false;

            // m_oDeltaTime is recreated at the end of every Update. Reading it here gives the time
            // since the previous non-inhibited Update.
            float fTimeBeforeUpdate = m_oDeltaTime.GetTimeElapsedInSeconds();

            m_fPowerCurrentTime += fTimeBeforeUpdate;

            string sSoundName;
            AbstractBasicSoundEffect pSound;

            switch (GetState())
            {
                // A launch request only proceeds if the indicator is fully LOADED. Otherwise the
                // power returns to idle and plays the unavailable sound once. Because END_LOADING
                // lasts one frame, a request made in that frame is also refused.
                case PowerState.E_POWER_STATE_LAUNCH_EFFECT:
                    if (GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    {
                        SetState(PowerState.E_POWER_STATE_IDLE);
                        sSoundName = "Power_launch_unavailable";
                        pSound = m_pSoundEngine.GetEffectByName(sSoundName, SoundType.SOUND_TYPE_EFFECT, this);

                        if (pSound != null)
                        {
                            pSound.Start();
                            m_pSoundEngine.ReleaseASoundEffect(pSound, this);
                        }
                    }
                    else
                    {
                        // The state is set before Launch, so Launch can still send the power back
                        // to idle when there is no area effect.
                        SetState(PowerState.E_POWER_STATE_WAITING_STRIKE);
                        //Launch the power
                        Launch();
                    }
                    break;
                case PowerState.E_POWER_STATE_WAITING_STRIKE:
                    OnUpdateWaitingStrike();
                    break;
                case PowerState.E_POWER_STATE_RUNNING_EFFECT:
                    UpdateRunning();
                    break;
                // Finish returns the state to idle. Update therefore reports true for exactly one
                // frame per activation.
                case PowerState.E_POWER_STATE_END_EFFECT:
                    Finish();
                    bFinished = true;
                    break;
                case PowerState.E_POWER_STATE_IDLE:
                    break;
            }

            float fCurrentReloadTime;

            switch (GetPowerIndicatorState())
            {
                // Launch sets this state earlier in the same Update, so right after a launch this
                // case reads an elapsed time close to zero. For example, 3 s into a 12 s reload
                // gives a ratio of 0.25.
                case PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING:
                    fCurrentReloadTime = m_oReloadTime.GetTimeElapsedInSeconds();

                    // A reload time of 0 passes this test on the first frame, so the division
                    // below is never reached with a zero divisor.
                    if (fCurrentReloadTime >= m_pTimeToReload.GetValue())
                    {
                        PlayReloadedSound();

                        m_fReloadRatio = 1.0f;
                        SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_END_LOADING);
                    }
                    else
                    {
                        // The elapsed time is read a second time here, so the ratio can be a
                        // little larger than the value just compared. It stays below 1 only up to
                        // that difference.
                        m_fReloadRatio = m_oReloadTime.GetTimeElapsedInSeconds() / m_pTimeToReload.GetValue();
                    }
                    break;
                // END_LOADING lasts a single Update, which lets HasReloaded be seen for one frame
                // before the indicator settles on LOADED.
                case PowerIndicatorState.E_POWERINDICATOR_STATE_END_LOADING:
                    SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED);
                    break;
                case PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED:
                    break;
            }

            // The pause state is carried over to the new timer. A power stopped by Stop therefore
            // stays stopped after this per-frame reset.
            bool bIsPaused = m_oDeltaTime.IsPaused();
            m_oDeltaTime = new TimeManager();

            if (bIsPaused == true)
                m_oDeltaTime.Stop();

            // ForcedUpdate is called on every non-inhibited frame, whatever the state, after state
            // and reload handling.
            ForcedUpdate();

            return bFinished;
        }
        #endregion

        public virtual void ForcedUpdate()
        {
        }

        /// <summary>
        /// Reverses Stop: it resumes the paused tracked sounds and both timers.
        /// </summary>
        public virtual void Start()
        {
            foreach (AbstractBasicSoundEffect effect in m_vPlayedEffects)
            {
                if (effect.IsPaused())
                    effect.Resume();
            }

            m_oDeltaTime.Resume();
            m_oReloadTime.Resume();
        }

        /// <summary>
        /// Pauses only the sounds that are currently playing, and freezes the delta and reload
        /// timers. Update then reads no elapsed time until Start.
        /// </summary>
        public virtual void Stop()
        {
            foreach (AbstractBasicSoundEffect effect in m_vPlayedEffects)
            {
                if (effect.IsPlaying())
                    effect.Pause();
            }

            m_oDeltaTime.Stop();
            m_oReloadTime.Stop();
        }

        /// <summary>
        /// Restarts the reload from zero. It also stops and forgets every tracked sound without
        /// changing the power state.
        /// </summary>
        public virtual void Reset()
        {
            SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING);
            m_oReloadTime = new TimeManager();

            foreach (AbstractBasicSoundEffect effect in m_vPlayedEffects)
                effect.Stop(false);
            m_vPlayedEffects.Clear();
        }

        //disable power usage and state change
        public virtual void Inib()
        {
            m_bIsInib = true;
        }

        //reenable poer usage and state change
        public virtual void UnInib()
        {
            m_bIsInib = false;
        }

        /// <summary>
        /// The base version assigns the model itself rather than a copy. The live area and the
        /// model are then one object, so Reset and Hit on the live area change the model too.
        /// </summary>
        public virtual void CreateAreaEffect()
        {
            m_pPowerAreaEffect = m_pPowerAreaEffectModel;
        }

        /// <summary>
        /// Reads the damage type, area of effect, armor resistances and level table, then applies
        /// iLevel. It returns false if the AreaOfEffect, ArmorResistance or Levels element is
        /// missing, or if the area type is unknown. The attributes read on those elements must
        /// exist, since their Value is read directly. Values that fail to parse become 0.
        /// </summary>
        public bool LoadPowerFromXML(XmlNode pPowerElement, int iLevel)
        {
            //Damage Type
            string sTempDamageType = pPowerElement.Attributes["DamageType"].Value;
            // Any value other than exactly "Continuous", including a different case, selects
            // ONE_HIT.
            if (sTempDamageType.Equals("Continuous"))
                m_eDamageType = DamageType.E_DAMAGE_TYPE_CONTINUOUS;
            else
                m_eDamageType = DamageType.E_DAMAGE_TYPE_ONE_HIT;

            //Area of effect
            XmlElement pAreaOfEffectElement = pPowerElement["AreaOfEffect"];
            if (pAreaOfEffectElement == null)
                return false;

            //Check the type of area of effect
            string sAreaOfEffectType = pAreaOfEffectElement.Attributes["Type"].Value;
            // "Global" needs no size attributes. "Rectangular" builds a sized box. "Unique" builds
            // a sized box limited to one target. "Circular" builds an attenuated circle.
            if (sAreaOfEffectType == "Global")
            {
                m_pPowerAreaEffectModel = new GlobalAreaEffect();
            }
            else if (sAreaOfEffectType == "Rectangular" || sAreaOfEffectType == "Unique")
            {
                BoxAreaEffect pBoxArea = null;

                if (sAreaOfEffectType == "Rectangular")
                {
                    pBoxArea = new BoxAreaEffect();
                }
                else
                {
                    pBoxArea = new LimitedTargetAreaEffect(1);
                }
                float fBoxSizeX = 0.0f;
                float fBoxSizeY = 0.0f;
                
                // TryParse with the invariant culture means "2.5" is read with a dot whatever the
                // device locale. A bad value leaves the size at 0.
                float.TryParse(pAreaOfEffectElement.Attributes["SizeX"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fBoxSizeX);
                float.TryParse(pAreaOfEffectElement.Attributes["SizeY"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fBoxSizeY);

                pBoxArea.SetBoxSize(new Vector2(fBoxSizeX, fBoxSizeY));
                m_pPowerAreaEffectModel = pBoxArea;
            }
            else if (sAreaOfEffectType == "Circular")
            {
                float fRadius = 0.0f, fAttenuation = 0.0f;

                float.TryParse(pAreaOfEffectElement.Attributes["Radius"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fRadius);
                float.TryParse(pAreaOfEffectElement.Attributes["DPSPercentageOnCircle"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fAttenuation);

                // The attenuation is given as a percentage and turned into a fraction. For
                // example, DPSPercentageOnCircle="40" becomes 0.4.
                m_pPowerAreaEffectModel = new CircleAttenuatedAreaEffect(fRadius, fAttenuation * 0.01f);
            }
            else
            {
                SLogger.Log(LogCategory.E_LOADING, "Area of effect " + sAreaOfEffectType + " not known");
                return false;
            }

            // The live area is created before the level is applied. If a later element is missing
            // and the method returns false, the area has already been replaced.
            CreateAreaEffect();

            //ArmorResistance
            XmlElement pArmorResistanceElement = pPowerElement["ArmorResistance"];
            if (pArmorResistanceElement == null)
                return false;

            float fArmoured = 0.0f;
            float fSemiArmoured = 0.0f;
            float fInfantery = 0.0f;
            float.TryParse(pArmorResistanceElement.Attributes["Armoured"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fArmoured);
            float.TryParse(pArmorResistanceElement.Attributes["SemiArmoured"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fSemiArmoured);
            float.TryParse(pArmorResistanceElement.Attributes["Infantery"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fInfantery);

            // The percentages become multipliers that GetArmourResistance returns per target kind.
            // For example, Armoured="25" becomes 0.25.
            m_oArmorResistance.m_fArmouredRatio = fArmoured / 100.0f;
            m_oArmorResistance.m_fSemiArmouredRatio = fSemiArmoured / 100.0f;
            m_oArmorResistance.m_fInfanteryRatio = fInfantery / 100.0f;

            //Levels
            XmlNode pLevelsElement = pPowerElement["Levels"];
            if (pLevelsElement == null)
                return false;
            if (!LoadPowerLevelsParam(pLevelsElement))
                return false;

            // This must follow LoadPowerLevelsParam, because SetCurrentLevel indexes the level
            // table just filled. An iLevel that is not above the current level changes nothing.
            SetCurrentLevel(iLevel);
            return true;
        }

        /// <summary>
        /// Appends one LevelDescription per Level child, in document order. Entry k therefore
        /// describes level k+1. DPSIncrease is the extra damage per level past the last entry.
        /// </summary>
        public virtual bool LoadPowerLevelsParam(XmlNode pLevelsElem)
        {
            float.TryParse(pLevelsElem.Attributes["DPSIncrease"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_pLevelParameters.m_fDPSIncrease);
            XmlNodeList pLevels = pLevelsElem.SelectNodes("Level");
            m_pLevelParameters.m_oDescForeachLvL.Capacity = pLevels.Count;

            // The list is appended to, not cleared, so loading twice leaves both sets of entries
            // in the table.
            foreach (XmlNode pLevel in pLevels)
            {
                LevelDescription oLevelDesc = new LevelDescription();

                float.TryParse(pLevel.Attributes["DPS"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out oLevelDesc.m_fDamage);
                float.TryParse(pLevel.Attributes["Duration"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out oLevelDesc.m_fDuration);
                float.TryParse(pLevel.Attributes["ReloadTime"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out oLevelDesc.m_fReloadTime);

                m_pLevelParameters.m_oDescForeachLvL.Add(oLevelDesc);
            }

            return true;
        }

        //only restore data corresponding to the power shared info
        public void Restore(UserSettings pGameModeDictionary)
        {
            // The indicator goes back to loading, so a restored power always reloads from zero. A
            // level stored below the current one is ignored by SetCurrentLevel.
            SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING);
            
            int iCurrentLevel = pGameModeDictionary.GetIntByName(m_sName + "CurrentLevel");

            SetCurrentLevel(iCurrentLevel);
        }

        //only serialize data corresponding to the power shared info
        public void Serialize(UserSettings pGameModeDictionary)
        {
            // Stop pauses the tracked sounds and timers before the level is saved. The caller has
            // to call Start to resume the power.
            Stop();

            pGameModeDictionary.SetIntSetting(m_sName + "CurrentLevel", m_iCurrentLevel);
        }

        //when the controller detects a gesture and the power is usable
        public virtual void GestureDetected(PowerState eState, AbstractGesture pGesture)
        {
            // Only an idle power accepts the requested state. Gestures made while a power is
            // launching, running or ending are ignored.
            if (GetState() == PowerState.E_POWER_STATE_IDLE)
                SetState(eState);
        }

        /// <summary>
        /// Returns the kills of the current pass and clears the count. Update and Hit also clear
        /// it, so it only reflects the latest pass.
        /// </summary>
        public virtual int GetAndResetNumberOfKilled()
        {
            int iNbKilled = m_iNbKilled;
            m_iNbKilled = 0;
            return iNbKilled;
        }

        public int GetSoldiersKilled()
        {
            return m_iSoldiersKilled;
        }

        public int GetTanksKilled()
        {
            return m_iTanksKilled;
        }

        public int GetVTBKilled()
        {
            return m_iVTBKilled;
        }

        public int GetOfficersKilled()
        {
            return m_iOfficersKilled;
        }

        public int GetSSKilled()
        {
            return m_iSSKilled;
        }

       public PowerType GetPowerType()
        {
            return m_ePower;
        }

        public DamageType GetDamageType()
        {
            return m_eDamageType;
        }

        public PowerState GetState()
        {
            return m_eState;
        }

        public virtual void SetState(PowerState eState)
        {
            m_eState = eState;
        }

        public int GetCurrentLevel()
        {
            return m_iCurrentLevel;
        }

        /// <summary>
        /// Levels are 1-based against the table: level 1 uses entry 0. Past the last entry, reload
        /// and duration stay at the last entry's values and damage grows by DPSIncrease per extra
        /// level. For example, with 3 entries where the last DPS is 30 and DPSIncrease is 5, level
        /// 5 gives 30 + 2 × 5 = 40.
        /// </summary>
        public virtual void SetCurrentLevel(int iLevel)
        {
            //we never going back one level
            if (iLevel <= m_iCurrentLevel)
                return;

            m_iCurrentLevel = iLevel;

            //m_oLevelDescription count a certain number of levels but 
            //the user should be able to have more and so the DPS is a function of workouts, reloads and talents done
            if (m_iCurrentLevel <= m_pLevelParameters.m_oDescForeachLvL.Count)
            {
                // Only base values are set here. The values the rest of the class reads come from
                // the Charac GetValue calls.
                m_pDamage.SetBaseValue(m_pLevelParameters.m_oDescForeachLvL[m_iCurrentLevel - 1].m_fDamage);
                m_pTimeToReload.SetBaseValue(m_pLevelParameters.m_oDescForeachLvL[m_iCurrentLevel - 1].m_fReloadTime);
                m_pPowerDuration.SetBaseValue(m_pLevelParameters.m_oDescForeachLvL[m_iCurrentLevel - 1].m_fDuration);
            }
            else
            {
                int iLastEffectivDescriptionIndex = (m_pLevelParameters.m_oDescForeachLvL.Count - 1);
                float fDPS = m_pLevelParameters.m_oDescForeachLvL[iLastEffectivDescriptionIndex].m_fDamage;
                fDPS += ((m_iCurrentLevel - m_pLevelParameters.m_oDescForeachLvL.Count) * m_pLevelParameters.m_fDPSIncrease);
                m_pDamage.SetBaseValue(fDPS);
                m_pTimeToReload.SetBaseValue(m_pLevelParameters.m_oDescForeachLvL[iLastEffectivDescriptionIndex].m_fReloadTime);
                m_pPowerDuration.SetBaseValue(m_pLevelParameters.m_oDescForeachLvL[iLastEffectivDescriptionIndex].m_fDuration);
            }
        }

        public void SetName(string sName)
        {
            m_sName = sName;
        }

        public string GetName()
        {
            return m_sName;
        }

        public PowerIndicatorState GetPowerIndicatorState()
        {
            return m_ePowerIndicatorState;
        }

        /// <summary>
        /// Entering LOADING always recreates the reload timer, so the reload restarts from zero and
        /// any pause on the old timer is dropped.
        /// </summary>
        public void SetPowerIndicatorState(PowerIndicatorState eState)
        {
            m_ePowerIndicatorState = eState;
            if (m_ePowerIndicatorState == PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING)
                m_oReloadTime = new TimeManager();
        }

        public bool GetInibForGesture()
        {
            return m_bInibGesture;
        }

        /// <summary>
        /// True for the single frame after the reload time is reached, before Update promotes the
        /// indicator to LOADED.
        /// </summary>
        public bool HasReloaded()
        {
            return GetPowerIndicatorState() == PowerIndicatorState.E_POWERINDICATOR_STATE_END_LOADING;
        }

        public bool Loaded()
        {
            return GetPowerIndicatorState() == PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED;
        }

        public bool HasBeenLaunch()
        {
            return m_bHasBeenLaunch;
        }
        public float GetReloadRatio()
        {
            return m_fReloadRatio;
        }

        public int GetTotalKilled()
        {
            return m_iTotalKilled;
        }

        public int GetScore()
        {
            return m_iScoreForThisPowerAndStrike;
        }

        public int GetMaxMultiplicator()
        {
            return m_iMaxMultiplicatorUsedForThisPower;
        }

        /// <summary>
        /// Scores add up over one activation, and Launch clears them. The maximum multiplier only
        /// counts calls that add a positive score. For example, calls with (100,2), (0,5) and
        /// (50,3) give a score of 150 and a maximum of 3.
        /// </summary>
        public void SetScoreAndMultiplicator(int iScoreToBeAdded, int iCurrentMultiplicator)
        {
            m_iScoreForThisPowerAndStrike += iScoreToBeAdded;

            if (iScoreToBeAdded > 0 && iCurrentMultiplicator > m_iMaxMultiplicatorUsedForThisPower)
                m_iMaxMultiplicatorUsedForThisPower = iCurrentMultiplicator;
        }

        /// <summary>
        /// The interval uses the duration at the time of the call. For example, 3 s over 6 ticks
        /// gives 0.5 s, so this should follow SetCurrentLevel. A later level change does not update
        /// it.
        /// </summary>
        public void SetDamageOnTime(int iNbTick)
        {
            m_iNbTick = iNbTick;
            m_fTimeBetweenTick = m_pPowerDuration.GetValue() / iNbTick;
        }

        public void SetPowerLevelParameters(PowerLevelParameters pParam)
        {
        }

        /// <summary>
        /// Infantry and the two prop kinds listed use the infantry ratio, tanks use the armoured
        /// ratio, and trucks use the semi-armoured ratio. Any other kind gets 0.
        /// </summary>
        public float GetArmourResistance(EHittable eType)
        {
            float fRatio = 0.0f;
            switch (eType)
            {
                case EHittable.E_HITTABLE_FIRST:
                case EHittable.E_HITTABLE_CHAR_NUM:
                case EHittable.E_HITTABLE_PROP_WITH_Z_BUFFER:
                    fRatio = m_oArmorResistance.m_fInfanteryRatio;
                    break;
                case EHittable.E_HITTABLE_CHAR_TANK:
                    fRatio = m_oArmorResistance.m_fArmouredRatio;
                    break;
                case EHittable.E_HITTABLE_CHAR_TRUCK:
                    fRatio = m_oArmorResistance.m_fSemiArmouredRatio;
                    break;
            }

            return fRatio;
        }

        public GlobalAreaEffect GetEffectArea()
        {
            return m_pPowerAreaEffect;
        }

        public GlobalAreaEffect GetEffectAreaModel()
        {
            return m_pPowerAreaEffectModel;
        }

        public virtual void ShowFeedBack(AbstractGesture pGesture)
        {
        }

        public virtual void UpdateFeedBack(AbstractGesture pGesture)
        {
        }

        public virtual void CancelFeedBack(AbstractGesture pGesture)
        {
        }

        public void PrintPowerDefinition()
        {
            SLogger.Log(LogCategory.E_CORE, "POWERDEF\t\tname: " + m_sName);
            SLogger.Log(LogCategory.E_CORE, "POWERDEF\t\tCurrentLevel: " + m_iCurrentLevel);
            SLogger.Log(LogCategory.E_CORE, "POWERDEF\t\tCurrentReloadTime: " + m_oReloadTime.GetTimeElapsedInSeconds());
        }

        public void CharacterIsDead(CharacterController pCharacter)
        {
        }

        public virtual float RandomizeAttenuatedDamage(float fDamageRef)
        {
            return fDamageRef;
        }

        protected virtual void PlayLaunchAudio()
        {
        }

        /// <summary>
        /// Only looping tracked sounds are stopped. One-shot sounds are left to finish. The whole
        /// list is then cleared either way.
        /// </summary>
        protected virtual void PlayEndAudio()
        {
            foreach (AbstractBasicSoundEffect effect in m_vPlayedEffects)
            {
                if (effect.IsLooping())
                    effect.Stop(true);
            }
            m_vPlayedEffects.Clear();
        }

        //if killed people then it is necessarily on the only two default powers
        protected virtual void PlayKillAudio()
        {
            // Called at the end of every Hit pass, using that pass's counts. It plays at most one
            // infantry sound and one vehicle sound. Only kills with the "SOLDIER" tile id count
            // toward the infantry thresholds. Officer and super-soldier kills do not.
            AbstractBasicSoundEffect pSound = null;

            // 15 or more soldier kills plays the larger mass-death sound, and 7 to 14 plays the
            // smaller one. 1 to 6 picks one of two single-death sounds. With no kill, a fresh
            // soldier hit plays the bleed sound.
            if (m_iSoldiersKilled >= 15)
            {
                pSound = m_pSoundEngine.GetEffectByName("Massdie02", SoundType.SOUND_TYPE_EFFECT, this);
            }
            else if (m_iSoldiersKilled >= 7)
            {
                pSound = m_pSoundEngine.GetEffectByName("Massdie01", SoundType.SOUND_TYPE_EFFECT, this);
            }
            else if (m_iSoldiersKilled >= 1)
            {
                System.Random random = new System.Random();

                // Next(0, 10) returns 0 to 9. Five of those values are odd, so each single-death
                // sound has an even chance.
                int iRandom = random.Next(0, 10);
                if (iRandom % 2 == 1)
                    pSound = m_pSoundEngine.GetEffectByName("Soldat_die01", SoundType.SOUND_TYPE_EFFECT, this);
                else
                    pSound = m_pSoundEngine.GetEffectByName("Soldat_die02", SoundType.SOUND_TYPE_EFFECT, this);
            }
            else if (m_bHasHitSoldier == true)
            {
                pSound = m_pSoundEngine.GetEffectByName("Bleed", SoundType.SOUND_TYPE_EFFECT, this);
            }

            if (pSound != null)
            {
                pSound.Start();
                // The sound is tracked before it is released, so Stop, Start, Reset and
                // PlayEndAudio can still reach it.
                m_vPlayedEffects.Add(pSound);
                m_pSoundEngine.ReleaseASoundEffect(pSound, this);
            }


            pSound = null;

            // Destroying any tank or truck takes priority over hit sounds. A vehicle hit that
            // destroys nothing chooses its sound from the armoured ratio.
            if (m_iTanksKilled >= 1 || m_iVTBKilled >= 1)
            {
                pSound = m_pSoundEngine.GetEffectByName("Vehicule_destroyed", SoundType.SOUND_TYPE_EFFECT, this);
            }
            else if (m_bHasHitVehicle == true)
            {
                if(m_oArmorResistance.m_fArmouredRatio < E_EFFICIENT_ARMOR_VEHICLE_RATIO)
                    pSound = m_pSoundEngine.GetEffectByName("Vehicule_hit01", SoundType.SOUND_TYPE_EFFECT, this);
                else
                    pSound = m_pSoundEngine.GetEffectByName("Vehicule_hit02", SoundType.SOUND_TYPE_EFFECT, this);
            }

            if (pSound != null)
            {
                pSound.Start();
                m_vPlayedEffects.Add(pSound);
                m_pSoundEngine.ReleaseASoundEffect(pSound, this);
            }
        }

        /// <summary>
        /// Started by Update when the reload completes. Unlike the kill sounds, it is not tracked
        /// in m_vPlayedEffects.
        /// </summary>
        protected virtual void PlayReloadedSound()
        {
            AbstractBasicSoundEffect pEffect = m_pSoundEngine.GetEffectByName("PowerReady", SoundType.SOUND_TYPE_EFFECT, this);

            if (pEffect != null)
            {
                pEffect.Start();

                m_pSoundEngine.ReleaseASoundEffect(pEffect, this);
            }
        }

        /// <summary>
        /// Done once at least one damage pass has run and, when waiting for the end, once the time
        /// since the strike reaches the duration. For example, with a 3 s duration the first
        /// running frame at or after 3 s ends the power.
        /// </summary>
        protected virtual bool IsFinished()
        {
            return m_bHasStruck && ((m_bWaitEndRunning && m_fPowerCurrentTime >= m_pPowerDuration.GetValue()) || !m_bWaitEndRunning);
        }

        /// <summary>
        /// Called from Update after the state has moved to WAITING_STRIKE. Without an area effect
        /// it returns the power to idle and leaves the reload untouched. Otherwise it restarts the
        /// delta and reload timers and clears the per-activation counters. It then positions the
        /// area at the gesture before the launch sound and the OnLaunch hook.
        /// </summary>
        protected void Launch()
        {
            if (m_pPowerAreaEffect == null)
            {
                SetState(PowerState.E_POWER_STATE_IDLE);
                return;
            }

            // The pause state is carried over, as in Update, so a launch while stopped does not
            // start the timer.
            bool bIsPaused = m_oDeltaTime.IsPaused();
            m_oDeltaTime = new TimeManager();

            if (bIsPaused == true)
                m_oDeltaTime.Stop();

            SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_LOADING);
            m_oReloadTime = new TimeManager();
         
            m_bHasBeenLaunch = true;
            m_bHasStruck = false;
            m_fPowerCurrentTime = 0.0f;
            m_iTotalKilled = 0;
            m_iScoreForThisPowerAndStrike = 0;
            m_iMaxMultiplicatorUsedForThisPower = 0;

            // The area is positioned before PlayLaunchAudio and OnLaunch, so subclasses can read
            // the reset area in those hooks.
            m_pPowerAreaEffect.Reset(m_vGesturePosition);

            //Play the sound for the launch
            PlayLaunchAudio();

            OnLaunch();
        }

        protected virtual void OnLaunch()
        {
        }

        /// <summary>
        /// Strikes once the time since Launch reaches m_fTimeBeforeStrike. A value of 0 strikes on
        /// the first waiting frame.
        /// </summary>
        protected void OnUpdateWaitingStrike_CheckTime()
        {
            //Teest if the time before strike is finish
            if (m_fPowerCurrentTime >= m_fTimeBeforeStrike)
            {
                Strike();
            }
        }

        /// <summary>
        /// The base version does nothing. A subclass must call Strike, directly or through
        /// OnUpdateWaitingStrike_CheckTime, or the power stays in WAITING_STRIKE.
        /// </summary>
        protected virtual void OnUpdateWaitingStrike()
        {
        }

        /// <summary>
        /// Moves the power to RUNNING_EFFECT and restarts m_fPowerCurrentTime. The duration checked
        /// by IsFinished is therefore counted from the strike, not from the launch.
        /// </summary>
        protected void Strike()
        {
            SetState(PowerState.E_POWER_STATE_RUNNING_EFFECT);
            m_fPowerCurrentTime = 0.0f;
            m_fCurrentTickTime = m_fTimeBetweenTick;

            OnStrike();
        }

        protected virtual void OnStrike()
        {
        }

        /// <summary>
        /// The finish test runs before damage each frame. That is why a ONE_HIT power without
        /// m_bWaitEndRunning deals exactly one pass, then ends on the next frame.
        /// </summary>
        protected void UpdateRunning()
        {
            //check if the power is finished before the duration
            if (IsFinished())
            {
                //play the sound of the end
                PlayEndAudio();
                SetState(PowerState.E_POWER_STATE_END_EFFECT);
            }
            else
            {
                switch (GetDamageType())
                {
                    // With m_bWaitEndRunning set, this pass repeats every frame until the duration
                    // ends. The hit sets keep targets already struck from being damaged again,
                    // while new targets entering the area are still hit.
                    case DamageType.E_DAMAGE_TYPE_ONE_HIT:
                        Hit(m_pDamage.GetValue());
                        m_bHasStruck = true;
                        break;
                    case DamageType.E_DAMAGE_TYPE_CONTINUOUS:
                        m_bHasStruck = true;
                        // Damage is scaled by this frame's elapsed time. For example, a DPS of 40
                        // over a 0.05 s frame deals 2.
                        m_fCurrentTickTime = m_oDeltaTime.GetTimeElapsedInSeconds();
                        float fTickDamage = m_pDamage.GetValue() * m_fCurrentTickTime;
                        Hit(fTickDamage);
                        break;
                }

                OnUpdateRunning();
            }
        }

        protected virtual void OnUpdateRunning()
        {
        }

        /// <summary>
        /// Clears the per-activation hit sets and counters, returns the power to idle, then calls
        /// OnFinish. m_bJustFinished stays true until the next Update clears it.
        /// </summary>
        protected void Finish()
        {
            m_bJustFinished = true;
            m_iNbKilled = 0;
            m_iSoldiersKilled = 0;
            m_iTanksKilled = 0;
            m_iVTBKilled = 0;
            m_iOfficersKilled = 0;
            m_iSSKilled = 0;
            m_oHittedProps.Clear();
            m_oHittedCharacter.Clear();
            m_oHitObjectMap.Clear();

            SetState(PowerState.E_POWER_STATE_IDLE);

            OnFinish();
        }

        protected virtual void OnFinish()
        {
        }

        /// <summary>
        /// Does one damage pass. First come the three character lists, where each target allowed by
        /// CanHit and reached by the area is damaged. Dead targets are counted and set dying, and
        /// each hit character is given this power as its next behavior factory. Then come the two
        /// prop lists. Finally the kills are added to the total, the kill audio plays, and the
        /// OnHitEnd hook runs.
        /// </summary>
        protected void Hit(float fDamageBase)
        {
            m_iNbKilled = 0;
            m_iSoldiersKilled = 0;
            m_iTanksKilled = 0;
            m_iVTBKilled = 0;
            m_iOfficersKilled = 0;
            m_iSSKilled = 0;
            m_bHasHitSomething = false;
            m_bHasHitSoldier = false;
            m_bHasHitVehicle = false;

            List<List<HittableObject>> pOnScreenProps = WWIIMap.GetCurrentWWIIMap().GetPropsManager().GetOnScreenProps();

            float fModifiedDamageValue;
            // Characters are processed before props so that the area effect has already seen every
            // character hit this pass when props are tested.
            for (int i = 0; i < 3; ++i)
            {
                foreach (HittableObject pHitedObject in m_oScreenCharacter[i])
                {
                    if (CanHit(pHitedObject) == false)
                        continue;

                    // The area returns the damage it allows for this target, which can be reduced
                    // by attenuation. A value of 0 or less means the target is out of reach.
                    fModifiedDamageValue = m_pPowerAreaEffect.IsHitByPower(pHitedObject, fDamageBase, false);

                    if (pHitedObject.IsDead() || fModifiedDamageValue <= 0)
                        continue;

                    m_pPowerAreaEffect.Hit(pHitedObject, fModifiedDamageValue, fDamageBase, false);
                    CharacterController pHittedCharacter = pHitedObject as CharacterController;
        
                    // In ONE_HIT mode, HashSet.Add returns false for a character already struck
                    // during this activation, so its damage is skipped. The dead and behavior
                    // handling below still runs for it.
                    if (GetDamageType() == DamageType.E_DAMAGE_TYPE_ONE_HIT )
                    {
                        if( m_oHittedCharacter.Add(pHittedCharacter) == true )
                            pHittedCharacter.HitActor(fModifiedDamageValue, this);
                    }
                    else
                    {
                        pHittedCharacter.HitActor(fModifiedDamageValue, this);
                    }

                    // A character that died is counted and set dying, and this power becomes its
                    // next behavior. CreateBehavior then returns a dying behavior for it.
                    if (pHittedCharacter.IsDead())
                    {
                        m_pPowerManager.ACharacterHasDied(pHittedCharacter);

                        //if hit on walk for example kill does not make sense so use a kind of contagious state behavior
                        UpdateKills(pHittedCharacter);
                        pHittedCharacter.SetState(CharacterController.CharacterState.E_CHARACTER_STATE_DYING);
                        pHittedCharacter.SetNextBehavior(this);
                    }
                    else
                    {
                        // A character not yet in the hit state gets a new hit behavior from this
                        // power. Only these fresh hits raise the soldier or vehicle hit flags used
                        // by PlayKillAudio. A character already in the hit state has the hit
                        // forwarded to its current SimpleHitBehavior.
                        if (pHittedCharacter.GetState() != CharacterController.CharacterState.E_CHARACTER_STATE_HIT)
                        {
                            pHittedCharacter.SetNextBehavior(this);

                            if (pHittedCharacter.GetHittableType() == EHittable.E_HITTABLE_FIRST)
                                m_bHasHitSoldier = true;
                            else if (pHittedCharacter.GetHittableType() == EHittable.E_HITTABLE_CHAR_TANK ||
                                     pHittedCharacter.GetHittableType() == EHittable.E_HITTABLE_CHAR_TRUCK)
                                m_bHasHitVehicle = true;
                        }
                        else
                        {
                            SimpleHitBehavior pBehavior = pHittedCharacter.GetBehavior() as SimpleHitBehavior;
                            if (pBehavior != null)
                            {
                                pBehavior.Hit(this);
                            }
                            else
                            {
                                SLogger.Log(LogCategory.E_GAMEPLAY, "Unwanted state");
                            }
                        }
                    }

                    m_bHasHitSomething = true;
                }
            }

            //seperate characters and props hit. Characters should be hit first, then the BBoxes behind them
            for (int i = 3; i < 5; ++i)
            {
                // Props that are already dead are skipped. A non-zero damage value from the area
                // counts as a hit. In ONE_HIT mode each prop is damaged at most once per
                // activation through m_oHittedProps.
                foreach (HittableObject pHitedProps in m_oScreenCharacter[i])
                {
                    if (pHitedProps.IsDead() == false)
                    {
                        fModifiedDamageValue = m_pPowerAreaEffect.IsHitByPower(pHitedProps, fDamageBase, m_bHitPropsOnlyIfCharacterHit);

                        if (fModifiedDamageValue != 0)
                        {
                            if (GetDamageType() == DamageType.E_DAMAGE_TYPE_ONE_HIT)
                            {
                                if (m_oHittedProps.Add(pHitedProps) == true)
                                    pHitedProps.HitActor(fModifiedDamageValue, this);
                            }
                            else
                            {
                                pHitedProps.HitActor(fModifiedDamageValue, this);
                            }
                        }
                    }
                }
            }

            // m_iNbKilled was reset at the start of this pass, so only this pass's kills are added
            // to the activation total.
            m_iTotalKilled += m_iNbKilled;
            PlayKillAudio();

            OnHitEnd();
        }

        /// <summary>
        /// The base version accepts every character. Overrides can exclude targets before the area
        /// test runs.
        /// </summary>
        protected virtual bool CanHit(HittableObject oObject)
        {
            return true;
        }

        protected virtual void OnHitEnd()
        {
        }

        /// <summary>
        /// Every kill raises m_iNbKilled. Infantry kills are then split by tile id, and infantry
        /// with another tile id only count in the total. Tanks and trucks have their own counters.
        /// Any other hittable kind throws.
        /// </summary>
        private void UpdateKills(CharacterController pCharacter)
        {
            m_iNbKilled++;

            switch (pCharacter.GetHittableType())
            {
                case EHittable.E_HITTABLE_FIRST:
                    string sTileId = pCharacter.GetTileId();
                    if (sTileId == "SOLDIER")
                    { m_iSoldiersKilled++; }
                    else if (sTileId == "SUPER_SOLDIER")
                    { m_iSSKilled++; }
                    else if (sTileId == "OFFICER")
                    { m_iOfficersKilled++; }
                    break;
                case EHittable.E_HITTABLE_CHAR_TANK:
                    m_iTanksKilled++;
                    break;
                case EHittable.E_HITTABLE_CHAR_TRUCK:
                    m_iVTBKilled++;
                    break;
                default:
                    // Only the three character kinds above are expected among the objects of lists
                    // 0 to 2.
                    throw new Exception("should not be here");
            }
        }

        /// <summary>
        /// Called for characters given this power through SetNextBehavior. Dead trucks run Die
        /// before getting the default dying behavior. Live trucks get a truck hit behavior, and
        /// every other live character gets a simple hit behavior.
        /// </summary>
        public virtual AbstractBehavior CreateBehavior(CharacterController pCharacter)
        {
            if (pCharacter.IsDead())
            {
                if (pCharacter.GetHittableType() == EHittable.E_HITTABLE_CHAR_TRUCK)
                {
                    (pCharacter as TruckController).Die();
                }
                return new DefaultDyingBehavior(pCharacter, this);
            }
            else
            {
                if (pCharacter.GetHittableType() == EHittable.E_HITTABLE_CHAR_TRUCK)
                {
                    return new TruckHitBehavior(pCharacter, this);
                }
                return new SimpleHitBehavior(pCharacter, this);
            }
        }

        public virtual string GetHitAnimationName()
        {
            return "Bullet";
        }

        public virtual float GetHitAnimationDuration()
        {
            return 0.0f;
        }

        /// <summary>
        /// The default hit animation applies damage, position and direction, and requests an end
        /// callback. Overrides can drop flags to change how the hit plays out.
        /// </summary>
        public virtual CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
        {
            return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE |
                CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION |
                CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION |
                CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK;
        }

        /// <summary>
        /// The base power never makes a hit character walk a little; overrides can return true.
        /// </summary>
        public virtual bool GetHitWalkABit()
        {
            return false;
        }
    }
}
