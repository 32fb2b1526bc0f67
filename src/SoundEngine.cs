/*
 * Game-facing audio layer over an AudioManager. It registers music and sound effects by name and
 * honours music-disabled and sound-disabled flags that are read from and saved to the "Save" user
 * settings. PlayMusic only records the requested name and restarts a timer. When the timer fires,
 * OnTimerElapsed stops it and LaunchMusic plays either the looping main track or, for "Ambiance",
 * one of two non-looping ambience tracks, alternating on each launch. Stopping and status checks
 * use the same name mapping, with m_AmbiancePlayed selecting the ambience track that last started.
 */
using System;

using Sce.PlayStation.Core.Audio;

namespace HillsOfGloryPSM {
    public class SoundEngine {
        public SoundEngine()
        {
            m_pAudioManager = new AudioManager();
            m_XmlReader = new SoundXMLReader();

            //Init timer
            timer = new System.Timers.Timer();
            // No interval is set here, so System.Timers.Timer uses its default of 100 ms. Its
            // Elapsed handler runs on a thread-pool thread.
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
            m_bMusicDisabled = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("MusicDisabled");
            m_bSoundDisabled = AppMain.application.UserSettingsMan.GetUserSettings("Save").GetBoolByName("SoundDisabled");

        }
        
        #region variables
        private bool m_bMusicDisabled;
        private bool m_bSoundDisabled;        
        private AudioManager m_pAudioManager;
        private SoundXMLReader m_XmlReader;

        //Ambiance
        private int m_AmbiancePlayed = 2;
        //Musique
        private System.Timers.Timer timer;
        /// <summary>
        /// Null until PlayMusic or the setter assigns it. Other methods check for null before using
        /// it.
        /// </summary>
        private string m_CurrentMusic;
        #endregion

        #region methods

        public bool GetDisabledSFX()
        {
            return m_bSoundDisabled;
        }

        public bool IsBackgroundMusicDisabled()
        {
            return m_bMusicDisabled;
        }

        public void SetDisabledSFX(bool bValue)
        {
            AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("SoundDisabled", bValue);
             m_bSoundDisabled = bValue;
        }

        /// <summary>
        /// This only persists and caches the flag and does not stop a track that is already
        /// playing. A pending timer launch rechecks the flag when it fires and is dropped if music
        /// is now disabled.
        /// </summary>
        public void SetDisabledMusicBackground(bool bValue)
        {
            AppMain.application.UserSettingsMan.GetUserSettings("Save").SetBoolSetting("MusicDisabled", bValue);
            m_bMusicDisabled = bValue;
        }

        public bool IsBackgroundMusicStopped()
        {
            if (m_CurrentMusic == null)
            {
                return true;
            }
            if (m_CurrentMusic.Equals("Ambiance"))
            {
                switch (m_AmbiancePlayed)
                {
                    case 1 :
                        // Both ambience branches end in the shared-player check in
                        // AudioManager.IsStopped, so the key chosen here does not change the
                        // result.
                        if (!m_pAudioManager.IsStopped("Ambiance01"))
                        {
                            return false;
                        }
                        break;
                    case 2:
                        if (!m_pAudioManager.IsStopped("Ambiance02"))
                        {
                            return false;
                        }
                        break;
                }
            }
            else
            {
                if (!m_pAudioManager.IsStopped(m_CurrentMusic))
                {
                    return false;
                }
            }
            return true;
        }

        public string CurrentMusic
        {
            get { return m_CurrentMusic; }
            set { m_CurrentMusic = value; }
        }

        public void InitFirstSounds()
        {
            AppMain.application.GetSoundEngine().AddMusic("Musique", "Musique", 0.7f, 0.1f);
            AppMain.application.GetSoundEngine().AddSound("InterfaceTap", "InterfaceTap", 0.5f, 1);
        }

        public void Init() {            
            //Read Sounds.xml
            m_XmlReader.LoadSounds();
        }

        public void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timer.Stop();
            if (!IsBackgroundMusicDisabled())
            {                
                LaunchMusic();
            }
        }

        public void AddMusic(string name, string path, float volume, float pause) {
            // The file path is built from name through ResourceInfo, and the path argument is not
            // used.
            m_pAudioManager.AddBgm(name, new ResourceInfo(name).GetFullPath(), volume, pause);
        }

        public void PlayMusic(string name)
        {
            if (!IsBackgroundMusicDisabled())
            {
                m_CurrentMusic = name;
                // Stopping and then starting restarts the countdown, so repeated calls within the
                // interval lead to one launch using the latest name.
                timer.Stop();
                timer.Start();
            }
        }

        public void LaunchMusic()
        {
            if (!IsBackgroundMusicDisabled())
            {
                // m_CurrentMusic must already be set, which PlayMusic does before the timer can
                // fire. Any name other than "Ambiance" plays "Musique" looped.
                if (m_CurrentMusic.Equals("Ambiance"))
                {
                    // m_AmbiancePlayed holds the ambience that last started, and its initial value
                    // of 2 makes the first launch play Ambiance01. Launches then alternate 01, 02,
                    // 01 and so on.
                    switch (m_AmbiancePlayed)
                    {
                        case 1:
                            m_pAudioManager.PlayBgm("Ambiance02", false);
                            m_AmbiancePlayed = 2;
                            break;
                        case 2:
                            m_pAudioManager.PlayBgm("Ambiance01", false);
                            m_AmbiancePlayed = 1;
                            break;
                    }
                }
                else
                {
                    m_pAudioManager.PlayBgm("Musique", true);
                }
            }
        }

        public void StopMusic()
        {
            // The null check lets StopMusic be called before any music was requested.
            if (!IsBackgroundMusicDisabled() && m_CurrentMusic != null)
            {
                if (m_CurrentMusic.Equals("Ambiance"))
                {
                    switch (m_AmbiancePlayed)
                    {
                        case 1:
                            m_pAudioManager.StopBgm("Ambiance01");
                            break;
                        case 2:
                            m_pAudioManager.StopBgm("Ambiance02");
                            break;
                    }
                }
                else
                {
                    m_pAudioManager.StopBgm(m_CurrentMusic);
                }
            }
        }

        public void RemoveMusic(string name) {
            m_pAudioManager.RemoveBgm(name);
        }

        public void AddSound(string name, string path, float volume, int nbMax) {
            m_pAudioManager.AddSound(name, new ResourceInfo(name).GetFullPath(), volume, nbMax);
        }

        public void PlaySound(string name) {
            // While sound effects are disabled, play, pause, resume and both stops on effects do
            // nothing, but add and remove still work.
            if (!GetDisabledSFX())
            {
                m_pAudioManager.PlaySound(name);
            }
        }

        public void PauseSound()
        {
            if (!GetDisabledSFX())
            {
                m_pAudioManager.PauseSound();
            }
        }

        public void ResumeSound()
        {
            if (!GetDisabledSFX())
            {
                m_pAudioManager.ResumeSound();
            }
        }

        public void StopSound()
        {
            if (!GetDisabledSFX())
            {
                m_pAudioManager.StopSound();
            }
        }

        public void StopSound(string name) {
            if (!GetDisabledSFX())
            {
                m_pAudioManager.StopSound(name);
            }
        }

        public void RemoveSound(string name) {
            m_pAudioManager.RemoveSound(name);
        }

        public void ReleaseASoundEffect(AbstractBasicSoundEffect sound, object obj)
        {

        }

        public AbstractBasicSoundEffect GetEffectByName(string name, SoundType type, object obj)
        {
            // type and obj are not used. The call returns the single shared effect registered
            // under name, or null.
            return m_pAudioManager.FindSound(name);
        }
        #endregion
    }
}
