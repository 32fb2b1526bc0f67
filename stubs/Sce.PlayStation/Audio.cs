// Stand-in for the PSM SDK (Sce.PlayStation.Core.Audio), written from the game's calls.
// No sound device: players play nothing and always report Stopped; a missing file is accepted.
using System;

namespace Sce.PlayStation.Core.Audio
{
	public enum SoundStatus { Stopped, Playing }
	public enum BgmStatus { Stopped }

	public class Sound : IDisposable
	{
		public Sound(string file) { }

		public SoundPlayer CreatePlayer() { return new SoundPlayer(); }
		public void Dispose() { }
	}

	public class SoundPlayer : IDisposable
	{
		public bool Loop { get; set; }
		public float Volume { get; set; }
		public float Pan { get; set; }
		public SoundStatus Status { get { return SoundStatus.Stopped; } }

		public void Play() { }
		public void Stop() { }
		public void Dispose() { }
	}

	public class Bgm : IDisposable
	{
		public Bgm(string file) { }

		public BgmPlayer CreatePlayer() { return new BgmPlayer(); }
		public void Dispose() { }
	}

	public class BgmPlayer : IDisposable
	{
		public bool Loop { get; set; }
		public float Volume { get; set; }
		public BgmStatus Status { get { return BgmStatus.Stopped; } }

		public void Play() { }
		public void Stop() { }
		public void Dispose() { }
	}
}
