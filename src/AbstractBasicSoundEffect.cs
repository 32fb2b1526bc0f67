/*
 * Wraps one Sound loaded from a file path and gives each Play call its own SoundPlayer, up to a
 * set limit. The players are kept in a list so they can be stopped, halted for a pause and
 * restarted together. Play only resets the count once every player has stopped playing. Stop
 * disposes all players and clears the list. Start plays only when the sound engine has not
 * disabled effects.
 */
using Sce.PlayStation.Core.Audio;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
	// wraps up audio interfaces to make it an easier api
	// also, modifications for support of our sound engge (pause, stop, game state changes etc.)
	public class AbstractBasicSoundEffect : System.IDisposable
	{
		private Sound sound = null;
		private List<SoundPlayer> soundPlayers = null;
		private string name;
		private string path;
		/// <summary>
		/// Counts the players created since the list was last cleared. It is checked against
		/// maxSimultaneous.
		/// </summary>
		private int nbPlayed = 0;
		private bool loop = false;
		private bool pause = false;
		private float volume;
		private int maxSimultaneous;

		public AbstractBasicSoundEffect(string fileName, string filePath, float vol, int max)
		{
			sound = new Sound(filePath);
			soundPlayers = new List<SoundPlayer>();

			name = fileName;
			path = filePath;
			maxSimultaneous = max;

			volume = vol;
		}

		public List<SoundPlayer> SoundPlayers
		{
			get
			{
				return soundPlayers;
			}
		}

		public string Name
		{
			get
			{

				return name;
			}
		}

		public void Dispose()
		{
			Stop();

			if (sound != null)
			{
				sound.Dispose();
				sound = null;
			}
		}

		public void Play()
		{
			// Finished players are disposed and the count is reset. For example, with a limit of
			// 2, a third call made after both players have ended plays again instead of being
			// skipped.
			if (IsStopped())
			{
				Stop();
				nbPlayed = 0;
			}

			if (nbPlayed < maxSimultaneous)
			{
				var player = sound.CreatePlayer();
				player.Loop = loop;
				player.Volume = volume;
				player.Pan = 0f;
				player.Play();

				soundPlayers.Add(player);

				nbPlayed++;
			}
		}

		public void Stop(bool bDelayStop = false)
		{
			// Walks the list backwards so that RemoveAt(i) never shifts entries that have not been
			// visited yet.
			for (int i = soundPlayers.Count - 1; i >= 0; i--)
			{
				var player = SoundPlayers[i];

				if (player != null)
				{
					player.Stop ();
					player.Dispose ();
					player = null;
				}

				soundPlayers.RemoveAt (i);
			}

			nbPlayed = 0;
		}

		public bool IsStopped()
		{
			foreach (var player in SoundPlayers)
			{
				if (player.Status == SoundStatus.Playing)
				{
					return false;
				}
			}

			return true;
		}

		public void  Start()
		{
			if (!AppMain.application.GetSoundEngine().GetDisabledSFX())
			{
				Play();
			}
		}

		public void  SetLooping(bool bLoop)
		{
			loop = bLoop;
		}

		public bool IsPaused()
		{
			return IsStopped();
		}

		public bool IsPlaying()
		{
			return !IsStopped ();
		}

		public bool IsLooping()
		{
			return loop;
		}

		public bool Paused()
		{
			return pause;
		}

		public void OnPause()
		{
			foreach (var player in SoundPlayers)
			{
				if (player != null)
				{
					// Players are stopped but not disposed, so Replay can call Play on the same
					// list later.
					player.Stop ();
				}
				
			}

			pause = true;
		}

		public void Replay()
		{
			foreach (var player in SoundPlayers)
			{
				if (player != null)
				{
					player.Play ();
				}
			}
			pause = false;
		}

		public void Pause()
		{
			
		}

		public void Resume()
		{

		}
	}

}
