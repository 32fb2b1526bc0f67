/*
 * Wraps one music file loaded as a Bgm and plays it through a BgmPlayer held in a static field, so
 * at most one track sounds at a time across all instances. Play releases any existing player, even
 * one started by another instance, and then creates a new player with the stored volume and the
 * requested loop flag. Stop and Dispose also release the shared player, and Dispose additionally
 * frees this instance's Bgm. The pause value is stored but never read in this class.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace HillsOfGloryPSM {
    //-------------------------------------------------------------------------------
    /*!
    *@brief      BGMリソース
    */
    public class BgmResource : IDisposable {
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMプレイヤー
        */
        static BgmPlayer bgmPlayer = null;
        public static BgmPlayer BgmPlayer
        {
            get
            {
                return bgmPlayer;
            }
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief      BGMリソース
        */
        Bgm bgm = null;
        //-------------------------------------------------------------------------------
        /*!
        *@brief     コンストラクタ
        *@param[in] filePath    リソースファイルパス
        *@param[in] vol         音量
        *@param[in] pau         ポーズ時間
        *@return    none
        */
        float volume;
        float pause;
        public BgmResource(String filePath, float vol, float pau) {
            bgm = new Bgm(filePath);
            volume = vol;
            pause = pau;
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief     リソース破棄
        *@param[in] なし
        *@return    none
        */
        public void Dispose() {
            // Because the player is static, disposing any resource also stops whatever track is
            // currently playing, even if another instance started it.
            Stop(); // 再生中だと破棄できないので停止して
            if (bgm != null) {
                bgm.Dispose();
                bgm = null;
            }
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief     BGM再生
        *@param[in] ループフラグ
        *@return    none
        */
        public void Play(bool loop = false)  {
            // Stopping first disposes the previous player. Without it, reassigning the static
            // field would leave that player alive.
            Stop();
            // The new player replaces the static one, so BgmPlayer now reports this track.
            bgmPlayer = bgm.CreatePlayer();


            bgmPlayer.Volume = volume;
            bgmPlayer.Loop = loop;
            bgmPlayer.Play();
        }
        //-------------------------------------------------------------------------------
        /*!
        *@brief     再生停止
        *@param[in] なし
        *@return    none
        */
        public void Stop() {
            if (bgmPlayer != null) {
                // Stop is called only if the player is not already stopped. The player is then
                // always disposed and nulled, so the BgmPlayer getter returns null until the next
                // Play.
                if (bgmPlayer.Status != BgmStatus.Stopped) bgmPlayer.Stop();
                bgmPlayer.Dispose();
                bgmPlayer = null;
            }
        }
    }
}
