/*
 * Keeps two keyed tables of audio: music tracks as BgmResource and sound effects as
 * AbstractBasicSoundEffect, and routes add, play, stop, pause and remove calls to them by key.
 * Adding a key that is already present does nothing. Lookups return null for unknown keys, and
 * play or stop on an unknown key is silently skipped. Clearing a table stops its entries, disposes
 * them and then empties it. Every BgmResource plays through one static player, so music status
 * queries reflect whichever track played last.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace HillsOfGloryPSM {
    public class AudioManager {
        //-------------------------------------------------------------------------------
        /*!
        *@brief      リソース追加
        *@param[in]  key         リソース名
        *@param[in]  filePath    リソースファイルパス
        *@param[in]  volume      音量
        *@param[in]  pause       ポーズ時間
        *@return     none
        */
        public void AddBgm(String key, String filePath, float volume, float pause) {
            // A duplicate key keeps the first resource, and the new path, volume and pause are
            // dropped.
            if (FindBgm(key) == null) {
                bgmTable[key] = new BgmResource(filePath, volume, pause);
            }
        }

        public void AddSound(String key, String filePath, float volume, int max)
        {
            if (FindSound(key) == null)
            {
                soundTable[key] = new AbstractBasicSoundEffect(key, filePath, volume, max);
            }
        }

       
        //-------------------------------------------------------------------------------
        /*!
        *@brief      終了処理
        *@return     none
        */
        public void Term() {
            Clear();
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      リソースクリア
        *@return     none
        */
        public void Clear() {
            ClearSound();
            ClearBgm();
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMリソースクリア
        *@return     none
        */
        public void ClearBgm() {
            // Stopping first releases the shared music player before any track is disposed.
            StopBgm();
            // Disposing inside the loop over Keys is fine because the dictionary itself is not
            // modified until Clear runs afterwards.
            foreach (string key in bgmTable.Keys) {
                bgmTable[key].Dispose();
            }
            bgmTable.Clear();
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMリソースを破棄
        *@param[in]  key リソース名
        *@return     none
        */
        public void RemoveBgm(String key) {
            if (FindBgm(key) != null) {
                bgmTable[key].Stop();
                bgmTable[key].Dispose();
                bgmTable.Remove(key);
            }
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      SEリソースクリア
        *@return     none
        */
        public void ClearSound() {
            // StopSound skips the MissionVictory and Money effects, so those two are disposed
            // without an earlier stop from this class.
            StopSound();
            foreach (string key in soundTable.Keys) {
                soundTable[key].Dispose();
            }
            soundTable.Clear();
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      SEリソースを破棄
        *@param[in]  key リソース名
        *@return     none
        */
        public void RemoveSound(String key) {
            if (FindSound(key) != null) {
                soundTable[key].Stop(false);
                soundTable[key].Dispose();
                soundTable.Remove(key);
            }
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMリソースを取得
        *@param[in]  key リソース名
        *@return     リソースポインタ
        */
        public BgmResource FindBgm(String key) {
            if (bgmTable.ContainsKey(key)) {
                return bgmTable[key];
            }
            else return null;
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      SEリソースを取得
        *@param[in]  key リソース名
        *@return     リソースポインタ
        */
        public AbstractBasicSoundEffect FindSound(String key) {
            if (soundTable.ContainsKey(key)) {
                return soundTable[key];
            }
            else return null;
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMを流す
        *@param[in]  key  リソース名
        *@param[in]  loop ループフラグ
        *@return     none
        */
        public void PlayBgm(String key, bool loop = true) {
            BgmResource res = FindBgm(key);
            if (res != null) {
                res.Play(loop);
            }
        }


        //-------------------------------------------------------------------------------
        /*!
        *@brief      SEを流す
        *@param[in]  key  リソース名
        *@return     none
        */
        public void PlaySound(String key) {
            AbstractBasicSoundEffect res = FindSound(key);
            if (res != null){
                res.Play(); 
            }
        }

        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMを停止
        *@return     none
        */
        public void StopBgm() {
            foreach (string key in bgmTable.Keys) {
                bgmTable[key].Stop();
            }
        }

        public void StopBgm(String key)
        {
            BgmResource res = FindBgm(key);
            if (res != null)
            {
                res.Stop();
            }
        }

        public void PauseSound()
        {
            foreach (string key in soundTable.Keys)
            {
                // A fixed list of short effect keys is never paused. Because ResumeSound only
                // replays effects that report Paused, these are also left alone on resume.
                if(soundTable[key].IsPlaying() && !key.Equals("InterfaceTap") && !key.Equals("Rifle_Shot") && !key.Equals("Bleed") && !key.Equals("Soldat_die01") && !key.Equals("Soldat_die02") && !key.Equals("Soldat_shoot01") && !key.Equals("Soldat_shoot02"))
                    soundTable[key].OnPause();
            }
        }

        public void ResumeSound()
        {
            foreach (string key in soundTable.Keys)
            {
                // Only effects that were paused are replayed. An effect that was never playing
                // stays silent.
                if(soundTable[key].Paused())
                    soundTable[key].Replay();
            }
        }

        public void StopSound()
        {
            foreach (string key in soundTable.Keys)
            {
                // MissionVictory and Money are exempt and keep playing through a global stop.
                // Stopping them needs the keyed overload.
                if (!key.Equals("MissionVictory") && !key.Equals("Money"))
                    soundTable[key].Stop(false);
            }
        }

        public void StopSound(String key)
        {
            AbstractBasicSoundEffect res = FindSound(key);
            if (res != null)
            {
                res.Stop(false);
            }
        }

        public bool SoundPlayed(string key)
        {
            AbstractBasicSoundEffect res = FindSound(key);
            // The key must be registered, because res is used here without a null check. The
            // method returns true as soon as any non-null player of the effect is in Playing
            // status.
            foreach(SoundPlayer obj in res.SoundPlayers)
            {
                if(obj != null && obj.Status == SoundStatus.Playing)
                    return true;
            }
            return false;
        }
       
        public bool IsStopped(string key)
        {
            BgmResource res = FindBgm(key);
            // The answer comes from the static player shared by all tracks, not from res. It is
            // true when no player exists or the current one is stopped, whatever key was passed.
            if (BgmResource.BgmPlayer == null || BgmResource.BgmPlayer.Status == BgmStatus.Stopped)
                return true;
            else
                return false;
        }

        private Dictionary<string, BgmResource> bgmTable = new Dictionary<string, BgmResource>();
        private Dictionary<string, AbstractBasicSoundEffect> soundTable = new Dictionary<string, AbstractBasicSoundEffect>();

    }

}
