/*
 * Builds, runs and scores the player's powers for one battle: it loads them from an XML settings
 * file, routes touch gestures to them and collects their kill statistics each frame. Loading goes
 * LoadFromFile, then GetPowersNameFromDictionary (reads up to six slot names and levels from the
 * UserSettings), then LoadPowers (reserves effect tiles and indexes the XML Power nodes by name),
 * then LoadAPower (builds the power and registers it through AddPower under its own PowerType).
 * The GestureManager callbacks wired in the constructor send each gesture, chosen by its class, to
 * the single power bound to it unless that power is inhibited. Update advances every power each
 * frame, rebuilds the score and kill totals from zero, and tells the GestureManager whether any
 * power wants gestures blocked. Dispose releases the powers and callbacks and must be the last
 * call, because it sets both dictionaries to null.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class PowerManager : IDisposable
    {
        /// <summary>
        /// Six setting-key prefixes, two per role. GetPowersNameFromDictionary appends "Name" and
        /// "Level" to each one, for example "PowerGunman1Name" and "PowerGunman1Level", and its
        /// loop bound of 6 relies on this array having exactly six entries.
        /// </summary>
        public static string[] oPowerTypeKey = new string[6] { "PowerGunman1", "PowerGunman2", 
                                                                "PowerArtillery1", "PowerArtillery2", 
                                                                "PowerLogistic1", "PowerLogistic2" };

        protected CharactersManager       m_pCharacterManager;
        /// <summary>
        /// The powers that are loaded, keyed by the PowerType each one reports. AddPower keeps at
        /// most one power per type, so the first power registered for a type wins.
        /// </summary>
        protected Dictionary<PowerType, AbstractPower>  m_oPowerList;
        /// <summary>
        /// Inhibition flag per power. AddPower gives it the same keys as m_oPowerList, and the
        /// gesture dispatchers index it directly once ContainsKey on m_oPowerList has succeeded, so
        /// the two dictionaries must stay in step.
        /// </summary>
        protected Dictionary<PowerType, bool>  m_oInibPowerList;
        protected TilesBank               m_pTilesBank;
        /// <summary>
        /// Together with the kill counters below, this is a total for the most recent Update call
        /// only, because Update sets all of them back to zero before summing over the powers.
        /// </summary>
        protected int                     m_iScore;
        protected int                     m_iSoldiersKilled;
        protected int                     m_iTanksKilled;
        protected int                     m_iOfficersKilled;
        protected int                     m_iSSKilled;
        protected int                     m_iVTBKilled;
        protected int                     m_iFlameKills;
        protected int                     m_iElectricityKills;
        protected WWIIMap                 m_pWWIIMap;
        protected Scene                   m_pScene;
        /// <summary>
        /// Set during Update when any power asks for gestures to be blocked, then passed to the
        /// GestureManager at the end of that Update.
        /// </summary>
        protected bool                    m_bAlreadyInib;
        protected GestureManager          m_pGestureManager;
        protected TimeManager             m_iTimeElapsed;
        /// <summary>
        /// Running maximum of the kills that any single power has scored by the time it reaches its
        /// end-effect state. It starts from the constructor argument and is never reset, so it only
        /// grows.
        /// </summary>
        protected int                     m_iMaxKilled;

        /// <summary>
        /// Stores the collaborators, creates empty power tables and subscribes the four gesture
        /// handlers. No power exists until LoadFromFile, LoadPowers or AddPower is called, so
        /// gestures that arrive before then match no branch and are ignored.
        /// </summary>
        public PowerManager(TilesBank pTilesBank, WWIIMap pWWIIMap, Scene oScene, GestureManager pGestureManager, int iMaxKilled)
        {
            m_pTilesBank      = pTilesBank;
            m_pCharacterManager = pWWIIMap.GetCharactersManager();
            m_iScore          = 0;
            m_pWWIIMap        = pWWIIMap;
            m_pScene          = oScene;
            m_bAlreadyInib    = false;
            m_pGestureManager = pGestureManager;
            m_iMaxKilled      = iMaxKilled;

            m_oPowerList      = new Dictionary<PowerType, AbstractPower>();
            m_oInibPowerList  = new Dictionary<PowerType, bool>();

            m_iTimeElapsed    = new TimeManager();
            m_pGestureManager = pGestureManager;

            // These subscriptions keep this object reachable from the GestureManager until Dispose
            // removes them. C# delegates compare equal by target and method, so the new delegate
            // instances in Dispose do remove these handlers.
            m_pGestureManager.CallbackCancelFeedbackGesture += new GestureManager.GestureEvent(CancelFeedBack);
            m_pGestureManager.CallbackGesture += new GestureManager.GestureEvent(GestureHasOccured);
            m_pGestureManager.CallbackUpdateFeedbackGesture += new GestureManager.GestureEvent(UpdateFeedBack);
            m_pGestureManager.CallbackShowFeedbackGesture += new GestureManager.GestureEvent(ShowFeedBack);
        }

        /// <summary>
        /// Disposes every power before dropping the tables. Any later call that reads m_oPowerList,
        /// such as Update, Display or a gesture callback arriving after Dispose, would throw a
        /// NullReferenceException, so the callbacks are removed here as well.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                entry.Value.Dispose();
            }
            m_oPowerList.Clear();
            m_oPowerList = null;
            m_oInibPowerList.Clear();
            m_oInibPowerList = null;

            m_pGestureManager.CallbackCancelFeedbackGesture -= new GestureManager.GestureEvent(CancelFeedBack);
            m_pGestureManager.CallbackGesture -= new GestureManager.GestureEvent(GestureHasOccured);
            m_pGestureManager.CallbackUpdateFeedbackGesture -= new GestureManager.GestureEvent(UpdateFeedBack);
            m_pGestureManager.CallbackShowFeedbackGesture -= new GestureManager.GestureEvent(ShowFeedBack);
        }

        /// <summary>
        /// Fires a power when a gesture completes. The else-if chain means each gesture reaches at
        /// most one power, picked by the gesture's class. Tap, long press and pinch only count when
        /// their point lies above the bunker, meaning its Y is less than the bunker controller's Y.
        /// When the power is not in the loaded indicator state, the locked sound plays, but
        /// GestureDetected is still called, so the power itself decides what to do when it is not
        /// ready.
        /// </summary>
        protected void GestureHasOccured(AbstractGesture pGesture)
        {
            if (pGesture is SingleTapGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_FIRST] && 
                (pGesture as SingleTapGesture).GetGestureVector().Y < m_pWWIIMap.GetBunkerController().GetPosition().Y)
            {
                if(m_oPowerList[PowerType.E_POWER_GUNMAN_FIRST].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();

                m_oPowerList[PowerType.E_POWER_GUNMAN_FIRST].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
            else if (pGesture is SingleSlideDownGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_SECOND) && 
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_SECOND])
            {
                if (m_oPowerList[PowerType.E_POWER_GUNMAN_SECOND].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();
                
                m_oPowerList[PowerType.E_POWER_GUNMAN_SECOND].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
            else if (pGesture is SingleLongPressGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_FIRST) && 
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST] && 
                (pGesture as SingleLongPressGesture).GetGestureVector().Y < m_pWWIIMap.GetBunkerController().GetPosition().Y)
            {
                if (m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();
                
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
            else if (pGesture is SingleHorizontalGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_SECOND) && 
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND])
            {
                if (m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();
                
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
            else if (pGesture is PinchGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_FIRST) && 
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST] && 
                (pGesture as PinchGesture).GetEndingPoint().Y < m_pWWIIMap.GetBunkerController().GetPosition().Y)
            {
                if (m_oPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();
                
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
            else if (pGesture is DoubleSlideDownGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_SECOND) && 
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND])
            {
                if (m_oPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND].GetPowerIndicatorState() != PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED)
                    PlayLockedGestureSound();
                
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND].GestureDetected(PowerState.E_POWER_STATE_LAUNCH_EFFECT, pGesture);
            }
        }

        /// <summary>
        /// Shows the aiming preview while a gesture is in progress. It uses the same class-to-power
        /// mapping as GestureHasOccured, but it has no bunker-position test and no locked sound, so
        /// a preview can appear where the completed gesture would later be rejected.
        /// </summary>
        protected void ShowFeedBack(AbstractGesture pGesture)
        {
            if (pGesture is SingleTapGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_FIRST].ShowFeedBack(pGesture);
            }
            else if (pGesture is SingleSlideUpGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_SECOND].ShowFeedBack(pGesture);
            }
            else if (pGesture is SingleLongPressGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST].ShowFeedBack(pGesture);
            }
            else if (pGesture is SingleHorizontalGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND].ShowFeedBack(pGesture);
            }
            else if (pGesture is PinchGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST].ShowFeedBack(pGesture);
            }
            else if (pGesture is DoubleSlideDownGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND].ShowFeedBack(pGesture);
            }
        }
        
        /// <summary>
        /// Passes the in-progress gesture to the same power that ShowFeedBack chose, so the preview
        /// can follow the finger. It applies the same class test and inhibition test.
        /// </summary>
        protected void UpdateFeedBack(AbstractGesture pGesture)
        {
            if (pGesture is SingleTapGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_FIRST].UpdateFeedBack(pGesture);
            }
            else if (pGesture is SingleSlideUpGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_SECOND].UpdateFeedBack(pGesture);
            }
            else if (pGesture is SingleLongPressGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST].UpdateFeedBack(pGesture);
            }
            else if (pGesture is SingleHorizontalGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND].UpdateFeedBack(pGesture);
            }
            else if (pGesture is PinchGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST].UpdateFeedBack(pGesture);
            }
            else if (pGesture is DoubleSlideDownGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND].UpdateFeedBack(pGesture);
            }
        }

        /// <summary>
        /// Takes down the preview that ShowFeedBack started, routed the same way, so that every
        /// show can be matched by an update or a cancel on the same power.
        /// </summary>
        protected void CancelFeedBack(AbstractGesture pGesture)
        {
            if (pGesture is SingleTapGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_FIRST].CancelFeedBack(pGesture);
            }
            else if (pGesture is SingleSlideUpGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_GUNMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_GUNMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_GUNMAN_SECOND].CancelFeedBack(pGesture);
            }
            else if (pGesture is SingleLongPressGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_FIRST].CancelFeedBack(pGesture);
            }
            else if (pGesture is SingleHorizontalGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_ARTILLERYMAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_ARTILLERYMAN_SECOND].CancelFeedBack(pGesture);
            }
            else if (pGesture is PinchGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_FIRST) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_FIRST].CancelFeedBack(pGesture);
            }
            else if (pGesture is DoubleSlideDownGesture && m_oPowerList.ContainsKey(PowerType.E_POWER_LOGISTICIAN_SECOND) &&
                !m_oInibPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND])
            {
                m_oPowerList[PowerType.E_POWER_LOGISTICIAN_SECOND].CancelFeedBack(pGesture);
            }
        }
        /// <summary>
        /// Gets the "InterfaceLocked" effect with this object as owner, starts it and hands it
        /// straight back to the sound engine. Nothing plays when the engine returns null.
        /// </summary>
        protected void PlayLockedGestureSound()
        {
            AbstractBasicSoundEffect pEffect = AppMain.application.GetSoundEngine().GetEffectByName("InterfaceLocked", SoundType.SOUND_TYPE_EFFECT, this);
            if(pEffect != null)
            {
                pEffect.Start();
                AppMain.application.GetSoundEngine().ReleaseASoundEffect(pEffect, this);
            }
        }
        /// <summary>
        /// Debug helper that logs how many powers are loaded and the name of each one.
        /// </summary>
        protected void PrintPowerList()
        {
            SLogger.Log(LogCategory.E_CORE, "POWER nb power loaded: " + m_oPowerList.Count);
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                SLogger.Log(LogCategory.E_CORE, "POWER : " + entry.Value.GetName());
            }
        }  
              
        /// <summary>
        /// Forwards the main draw pass to every power. The null checks let a null entry that was
        /// passed to AddPower be skipped.
        /// </summary>
        public void Display()
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                    entry.Value.Display();
            }
        }

        /// <summary>
        /// Forwards the back-layer draw pass to every power, skipping null entries.
        /// </summary>
        public void DisplayBack()
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                    entry.Value.DisplayBack();
            }
        }
        
        /// <summary>
        /// Forwards the ground-layer draw pass to every power, skipping null entries.
        /// </summary>
        public void DisplayGround()
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                    entry.Value.DisplayGround();
            }
        }

        /// <summary>
        /// Forwards the debug draw to every power, skipping null entries.
        /// </summary>
        public void DisplayDebug()
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if(entry.Value != null)
                    entry.Value.DisplayDebug();
            }
        }

        /// <summary>
        /// Per-frame step. It advances every power and rebuilds this frame's score and kill totals.
        /// The ref outputs are only written when some power reports that its effect has ended. If
        /// several powers end in the same frame, the one enumerated last decides vPos, the
        /// multiplier and the death count, and bPowerDidEnd is the only output reset here.
        /// </summary>
        public void Update(ref bool bPowerDidEnd, ref int iMaxMultiplicatorUsedForEndingPower, int iMultiplicator, ref int iDeathCount, ref Vector2 vPos)
        {
            m_iScore            = 0;
            m_iSoldiersKilled   = 0;
            m_iTanksKilled      = 0;
            m_iVTBKilled        = 0;
            m_iOfficersKilled   = 0;
            m_iSSKilled         = 0;
            m_iElectricityKills = 0;
            m_iFlameKills       = 0;
            m_bAlreadyInib      = false;
            bPowerDidEnd        = false;

            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                {
                    // The end-effect state is checked before the power's own Update, so this
                    // compares the kill total left over from the previous frame.
                    if (entry.Value.GetState() == PowerState.E_POWER_STATE_END_EFFECT)
                    {
                        if (entry.Value.GetTotalKilled() > m_iMaxKilled)
                        {
                            m_iMaxKilled = entry.Value.GetTotalKilled();
                        }
                    }

                    // A true result from Update marks the frame in which this power's effect
                    // finished. Its impact point, moved 30 units along Y, and its score go back to
                    // the caller.
                    if (entry.Value.Update())
                    {
                        vPos                             = entry.Value.GetImpactPosition() + new Vector2(0, 30);
                        iMaxMultiplicatorUsedForEndingPower       = entry.Value.GetMaxMultiplicator();
                        iDeathCount                      = entry.Value.GetScore();
                        bPowerDidEnd                     = true;
                    }
                        
                    // This call resets the power's counter, so it must run exactly once per frame
                    // for each power, or flame and electricity kills would be counted twice or
                    // lost.
                    int iLocalCount         = entry.Value.GetAndResetNumberOfKilled();
                    int iSoldiersKilled     = entry.Value.GetSoldiersKilled();
                    int iTanksKilled        = entry.Value.GetTanksKilled();
                    int iVTBKilled          = entry.Value.GetVTBKilled();
                    int iOfficersKilled     = entry.Value.GetOfficersKilled();
                    int iSSKilled           = entry.Value.GetSSKilled();
                    // Weighted kill score: soldiers and SS count 1, officers and tanks count 2,
                    // and VTB counts 3, all times the multiplier. For example, with multiplier 2,
                    // three soldiers, one officer and one VTB give 2*3 + 2*2*1 + 2*3*1 = 16.
                    int iScore              = iMultiplicator * iSoldiersKilled
                                            + iMultiplicator * iSSKilled
                                            + iMultiplicator * 2 * iOfficersKilled
                                            + iMultiplicator * 2 * iTanksKilled
                                            + iMultiplicator * 3 * iVTBKilled; 

                    m_iScore += iScore;
                    entry.Value.SetScoreAndMultiplicator(iScore, iMultiplicator);                 

                    m_iSoldiersKilled += iSoldiersKilled;
                    m_iTanksKilled += iTanksKilled;
                    m_iVTBKilled += iVTBKilled;
                    m_iOfficersKilled += iOfficersKilled;
                    m_iSSKilled += iSSKilled;
                                        
                    // Kills are filed under flame or electricity by the name of the power's hit
                    // animation. Any other animation adds to neither total.
                    if(entry.Value.GetHitAnimationName().Equals("Fire"))
                    {
                        m_iFlameKills += iLocalCount;
                    }
                    if(entry.Value.GetHitAnimationName().Equals("Electricity"))
                    {
                        m_iElectricityKills += iLocalCount;
                    }
                    // A single power asking for inhibition is enough to block gestures for every
                    // power.
                    if(entry.Value.GetInibForGesture())
                    {
                        m_bAlreadyInib = true;
                    }
                }
            }
            m_pGestureManager.SetInib(m_bAlreadyInib);
        }

        /// <summary>
        /// Starts the elapsed-time counter and every non-null power.
        /// </summary>
        public void Start()
        {
            m_iTimeElapsed.Start();
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                    entry.Value.Start();
            }
        }

        /// <summary>
        /// Stops the elapsed-time counter and every non-null power. This mirrors Start.
        /// </summary>
        public void Stop()
        {
            m_iTimeElapsed.Stop();
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if (entry.Value != null)
                    entry.Value.Stop();
            }
        }

        /// <summary>
        /// Each power writes its own state into the shared UserSettings. Restore reads the same
        /// settings back in the same way.
        /// </summary>
        public void Serialize(UserSettings pGameModeDictionary)
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if(entry.Value != null)
                    entry.Value.Serialize(pGameModeDictionary);
            }
        }

        /// <summary>
        /// Gives every non-null power the chance to reload its state from the same UserSettings
        /// that Serialize wrote.
        /// </summary>
        public void Restore(UserSettings pGameModeDictionary)
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                if(entry.Value != null)
                    entry.Value.Restore(pGameModeDictionary);
            }
        }

        /// <summary>
        /// Turns gesture routing for one power off or on and passes the change to the power itself.
        /// ePower must already be registered through AddPower: the flag write succeeds either way,
        /// but reading m_oPowerList[ePower] throws KeyNotFoundException for a type that is not
        /// loaded.
        /// </summary>
        public void InibGestureDetection(PowerType ePower, bool bIsInibited)
        {
            m_oInibPowerList[ePower] = bIsInibited;
            if (m_oPowerList[ePower]!=null)
            {
                if (bIsInibited)
                    m_oPowerList[ePower].Inib();
                else
                    m_oPowerList[ePower].UnInib();
            }
        }

        /// <summary>
        /// Registers a power together with an inhibition flag set to false. A second power with a
        /// type that is already present is dropped without any message, which keeps both
        /// dictionaries with the same keys.
        /// </summary>
        public void AddPower(PowerType eType, AbstractPower pPower)
        {
            if(!m_oPowerList.ContainsKey(eType))
            {
                m_oPowerList.Add(eType, pPower);
                m_oInibPowerList.Add(eType, false);
            }
        }

        /// <summary>
        /// Reads the XML, picks the Power children of the PowersSettings root element, and loads
        /// only the powers named in the player's six slots.
        /// </summary>
        public void LoadFromFile(ResourceInfo oFileToLoad, UserSettings pGameModeDictionary)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(oFileToLoad.GetFullPath());
            XmlNodeList nodeList = xmlDoc.SelectNodes("PowersSettings/Power");
            Dictionary<string, int> oPowersNameAndLevel = GetPowersNameFromDictionary(pGameModeDictionary);
            
            LoadPowers(nodeList, oPowersNameAndLevel);
        }

        /// <summary>
        /// Tells every loaded power that a character died, so each power can update its own
        /// tracking of that character.
        /// </summary>
        public void ACharacterHasDied(CharacterController pCharacter)
        {
            foreach (KeyValuePair<PowerType, AbstractPower> entry in m_oPowerList)
            {
                entry.Value.CharacterIsDead(pCharacter);
            }
        }

        /// <summary>
        /// First reserves pooled impact and explosion tiles with fixed counts, then loads the
        /// chosen powers. Building a map from name to node lets each slot name be found directly. A
        /// Power node without a Name attribute causes a NullReferenceException, and two nodes with
        /// the same Name cause an ArgumentException from Add.
        /// </summary>
        public void LoadPowers(XmlNodeList powerNodes, Dictionary<string, int> oPowersNameAndLevel)
        {      
            //reserva spazio per le texture
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("SHOOT_Gun", "DefaultAnimation", 5, false, eRenderingPoolOperationType.ePoolOperationsProjector, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("SHOOT_Roquette", "SHOOT_Roquette", 10, false, eRenderingPoolOperationType.ePoolOperationsOpaque, true);                            
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("SHOOT_Roquette_Shadow", "DefaultAnimation", 10, false, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector, true);    
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("EXPLOSION_Mortier", "DefaultAnimation", 10, false, eRenderingPoolOperationType.ePoolOperationsTransparent, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("EXPLOSION_Napalm", "EXPLOSION", 3, false, eRenderingPoolOperationType.ePoolOperationsTransparent, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("EXPLOSION_Napalm_Big", "EXPLOSION", 1, false, eRenderingPoolOperationType.ePoolOperationsTransparent, true);            
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("EXPLOSION_Bomb", "DefaultAnimation", 3, false, eRenderingPoolOperationType.ePoolOperationsTransparent, true);
            // These two effects are reserved directly in the scene's tile bank rather than through
            // the explosions manager.
            m_pScene.GetTilesBank().ReserveTilesByIdentifier("EXPLOSION_Gaz", 50, true);
            m_pScene.GetTilesBank().ReserveTilesByIdentifier("EXPLOSION_Fire", 20 , true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("IMPACT_Multi", "EXPLOSION", 10, false, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("IMPACT_Solo", "EXPLOSION", 10, false, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("POWER_Mine", "THROW1", 30, false, eRenderingPoolOperationType.ePoolOperationsOpaque, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("BLINK_Napalm", "BLINK_Napalm", 5, false, eRenderingPoolOperationType.ePoolOperationsOpaque, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("THROW_Frag", "THROW_Frag", 10, false, eRenderingPoolOperationType.ePoolOperationsOpaque, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("THROW_Frag_Shadow", "THROW_Frag_Shadow", 10, false, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("THROW_Molotov", "DefaultAnimation", 10, false, eRenderingPoolOperationType.ePoolOperationsOpaque, true);
            m_pWWIIMap.GetExplosionsManager().ReserveImpactTile("THROW_Molotov_Shadow", "Shadow", 10, false, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector, true);
            Dictionary<string, XmlNode> pPowerNameDictionary = new Dictionary<string, XmlNode>();

            string sPowerName;

            foreach (XmlNode powerNode in powerNodes)
            {
               sPowerName = powerNode.Attributes["Name"].Value;            
               pPowerNameDictionary.Add(sPowerName, powerNode);
            }

            // Loads only the powers the player selected, with the level from the settings. A
            // selected name that has no XML node is logged and skipped.
            foreach (KeyValuePair<string, int> oEntry in oPowersNameAndLevel)
            {
                if (pPowerNameDictionary.ContainsKey(oEntry.Key))
                {
                    LoadAPower(pPowerNameDictionary[oEntry.Key], oEntry.Key, oEntry.Value);
                }
                else
                {
                    SLogger.Log(LogCategory.E_LOADING, "Power " + oEntry.Key + " not found.");
                }
            }
        }

        /// <summary>
        /// Turns a configured power name into its concrete class, all built with the on-screen
        /// characters, the scene, the map and this manager. An unknown name returns at once without
        /// logging. A known power is still registered when LoadPowerFromXML returns false; the
        /// failure is only logged. The key used is the power's own GetPowerType(), not its slot.
        /// </summary>
        public void LoadAPower(XmlNode pPowerNode, string sPowerName, int iPowerLevel)
        {
            AbstractPower pPower = null;
            if (sPowerName == "Tap_Rifle")
            {
                pPower = new Tap_Rifle(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Tap_Rocket")
            {
                pPower = new Tap_Rocket(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Tap_Tesla")
            {
                pPower = new Tap_Tesla(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Tap_ShotGun")
            {
                pPower = new Tap_ShootGun(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Tap_CallOfNinja")
            {
                pPower = new Tap_CallOfNinja(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_MachineGun")
            {
                pPower = new SlideDown_MachineGun(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_Mine")
            {
                pPower = new SlideDown_Mine(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_Gaz")
            {
                pPower = new SlideDown_Gaz(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_Frag")
            {
                pPower = new SlideDown_Frag(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_Tesla")
            {
                pPower = new SlideDown_Tesla(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideDown_Shuriken")
            {
                pPower = new SlideDown_Shuriken(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "LongPress_Mortar")
            {
                // The name "LongPress_Mortar" creates a LongPress_Rocket instance.
                pPower = new LongPress_Rocket(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "LongPress_Frag")
            {
                pPower = new LongPressFrag(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "LongPress_Helicopter")
            {
                pPower = new LongPressHelicopter(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "LongPress_Molotov")
            {
                pPower = new LongPressMolotov(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Pinch_Napalm")
            {
                pPower = new Pinch_Napalm(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Pinch_Gaz")
            {
                pPower = new Pinch_Gaz(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Pinch_Electricity")
            {
                pPower = new Pinch_Electricity(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "Pinch_Trap")
            {
                pPower = new Pinch_Trap(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideHorizontal_Mine")
            {
                pPower = new SlideHorizontal_Mine(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideHorizontal_Plane")
            {
                pPower = new SlideHorizontalPlane(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideHorizontal_Mortar")
            {
                pPower = new SlideHorizontalMortar(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "SlideHorizontal_Napalm")
            {
                pPower = new SlideHorizontal_Napalm(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "DoubleSlide_Mortar")
            {
                pPower = new DoubleSlideDownMortar(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "DoubleSlide_Nuke")
            {
                pPower = new DoubleSlideDown_Nuke(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "DoubleSlideDown_Helicopter")
            {
                pPower = new DoubleSlideDownHelicopter(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else if (sPowerName == "DoubleSlide_ET")
            {
                pPower = new DoubleSlideDown_ET(m_pCharacterManager.GetOnScreenCharacters(), m_pScene, m_pWWIIMap, this);
            }
            else
            {
                return;
            }
                        
            if (pPower != null)
            {
                bool bLoadingPowerIsCorrect = pPower.LoadPowerFromXML(pPowerNode, iPowerLevel);
                if (!bLoadingPowerIsCorrect)
                {
                    SLogger.Log(LogCategory.E_CORE, "Power " + sPowerName + " has not been loaded correctly.");
                } 
                AddPower(pPower.GetPowerType(), pPower);
            }
        }

        /// <summary>
        /// Builds a map from name to level for the six slots in oPowerTypeKey. A level of 0 is
        /// treated as level 1; other values pass through unchanged. Because Add is used, two slots
        /// with the same power name raise an ArgumentException.
        /// </summary>
        public Dictionary<string, int> GetPowersNameFromDictionary(UserSettings pGameModeDictionary)
        {
            Dictionary<string, int> oPowersNameAndLevel = new Dictionary<string, int>();
            string sPowerName;
            int iPowerLevel;

            for (int i = 0; i < 6; ++i)
            {
                string sPowerNameKey = oPowerTypeKey[i] + "Name";
                string sPowerLevelKey = oPowerTypeKey[i] + "Level";

                sPowerName = pGameModeDictionary.GetStringByName(sPowerNameKey);
                iPowerLevel = pGameModeDictionary.GetIntByName(sPowerLevelKey);

                if (iPowerLevel == 0)
                {
                    iPowerLevel = 1;
                }

                oPowersNameAndLevel.Add(sPowerName, iPowerLevel);
            }

            return oPowersNameAndLevel;
        }

        /// <summary>
        /// Returns the power registered for eType, or null when none is loaded, without throwing.
        /// </summary>
        public AbstractPower GetPowerByType(PowerType eType)
        {
            AbstractPower pPower = null;
            m_oPowerList.TryGetValue(eType, out pPower);
            return pPower;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. Adding entries through it would skip AddPower
        /// and leave m_oInibPowerList without matching keys.
        /// </summary>
        public Dictionary<PowerType, AbstractPower> GetPowers()
        {
            return m_oPowerList;
        }

        public bool IsPowerLoaded(PowerType ePowerType)
        {
            return m_oPowerList.ContainsKey(ePowerType);
        }

        /// <summary>
        /// These getters report the totals from the most recent Update call only.
        /// </summary>
        public int GetScore() { return m_iScore; }
        public int GetSoldiersKilled() { return m_iSoldiersKilled; }
        public int GetTanksKilled() { return m_iTanksKilled; }
        public int GetVTBKilled() { return m_iVTBKilled; }
        public int GetOfficersKilled() { return m_iOfficersKilled; }
        public int GetSSKilled() { return m_iSSKilled; }
        public int GetFlameKills() { return m_iFlameKills; }
        public int GetElectricityKills() { return m_iElectricityKills; }

    }
}
