// Stand-in for the PSM SDK (Sce.PlayStation.Core.Audio): loads check their files; nothing plays.
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.Core.Audio
{
	/// <summary>
	/// Each CreatePlayer call gives a new player holding only Loop, Volume and Pan.
	/// </summary>
	public class Bgm
	{
		public Bgm(string path) {
			Files.Check(path);
		}

		public BgmPlayer CreatePlayer() {
			return new BgmPlayer();
		}

		public void Dispose() {
		}
	}

	public class BgmPlayer
	{
		public bool Loop;
		public float Volume = 1f;

		public void Play() {
		}

		public void Stop() {
		}

		public void Dispose() {
		}
	}

	public class Sound
	{
		public Sound(string path) {
			Files.Check(path);
		}

		public SoundPlayer CreatePlayer() {
			return new SoundPlayer();
		}
	}

	public class SoundPlayer
	{
		public float Pan;

		public void Play() {
		}
	}
}
