using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;

using Xunit;
using static PlatformerPrototype.Tests.Game;

namespace PlatformerPrototype.Tests
{
	public class ScreenTests
	{
		[Fact]
		public void TheChangingRoomSwapsTheFrameEachTimeAndReturns()
		{
			var w = Start();
			var rom = AppMain.gbm;
			Play(N(2));
			// At door 23's spot, tile 164, Triangle swaps the frame: face toggles between 1 and 0
			// and gbm is replaced each time, while staying on stage select.
			player.x = (10 + 7 * 22) * 16 + 8;
			Play(N(1, "Triangle"), N(5));
			Assert.Equal(1, w.face);
			Assert.NotSame(rom, AppMain.gbm);
			Assert.Equal(-1, w.currentLevelNumber);
			var psp = AppMain.gbm;
			player.x = (10 + 7 * 22) * 16 + 8;
			Play(N(1, "Triangle"), N(5));
			Assert.Equal(0, w.face);
			Assert.NotSame(psp, AppMain.gbm);
		}

		[Fact]
		public void AFrameDrawsTheMapSpritesTextAndEffects()
		{
			var w = Start();
			Enter(2);
			Play(N(3, "Square"));
			Assert.NotEmpty(w.background.Sprites);
			Assert.NotEmpty(w.spriteList.Sprites);
			Assert.NotEmpty(w.tiles.Sprites);
			// The camera shakes round where it would stand.
			int still = Math.Max(0, (int)player.x - AppMain.offscreenWidth / 2);
			bool shook = false;
			for (int i = 0; i < 5; i++) {
				w.thunder = 10;
				Play(N(1));
				shook |= w.xoffset != still;
			}
			Assert.True(shook);
		}

		[Fact]
		public void AModelReadsDecimalPointsWhateverTheLocale()
		{
			Start();
			string dir = "/Application/mods/half";
			Directory.CreateDirectory(dir);
			// A triangle with 0.5 coordinates and empty textures; under fr-FR, whose decimal mark
			// is a comma, loading must not throw, and the culture and folder are restored even if
			// it does.
			File.WriteAllText(dir + "/half.obj", "v 0.5 0 0\nv 1.5 0 0\nv 0 0.5 0\nvt 0.5 0\nvt 1 0\nvt 0 1\nvn 0 0 1\nf 1/1/1 2/2/1 3/3/1\n");
			File.WriteAllBytes(dir + "/half.png", new byte[0]);
			File.WriteAllBytes(dir + "/half_g.png", new byte[0]);
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try {
				new GModel.Model("half");
			} finally {
				CultureInfo.CurrentCulture = culture;
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// Packet counter; it only grows across tests, so each packet from id 7 counts above the
		/// last.
		/// </summary>
		static int count = 1000;

		/// <summary>
		/// Magic, id and counter as uint, then x, y, xv, yv as float and a trailing 0xbeef: 32
		/// bytes, little-endian as BinaryWriter writes.
		/// </summary>
		static byte[] Packet(uint magic, uint id, uint counter, float x, float y, float xv, float yv)
		{
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms);
			bw.Write(magic);
			bw.Write(id);
			bw.Write(counter);
			bw.Write(x);
			bw.Write(y);
			bw.Write(xv);
			bw.Write(yv);
			bw.Write((uint)0xbeef);
			return ms.ToArray();
		}

		static void Send(byte[] data)
		{
			using (var client = new UdpClient())
				client.Send(data, data.Length, "127.0.0.1", 9090);
		}

		[Fact]
		public void AnotherPlayersPacketMovesTheGhostAndOthersAreDropped()
		{
			var w = Start();
			Play(N(2));
			Send(Packet(0xbeef, 7, (uint)++count, 300, 200, 2, 0));
			string shown = Play(N(1));
			Assert.Contains("gx: 300", shown);
			// The ghost takes x plus xv on the arrival frame, 302, and keeps moving 2 per frame:
			// 308 after three more.
			Assert.Equal(302, w.ghost_x);
			Assert.Contains(w.inert.Concat(w.toBeAddedToInert), e => e.x == 302 && e.y == 200 && e.tiley == 4);
			Play(N(3));
			Assert.Equal(308, w.ghost_x);

			// A packet cut to 20 bytes, one with the wrong magic, and one counting below the last
			// accepted; all four messages must print and the ghost only drifts on to 310.
			Send(Packet(0xbeef, 7, (uint)++count, 100, 100, 0, 0).Take(20).ToArray());
			Send(Packet(0xbeee, 7, (uint)++count, 100, 100, 0, 0));
			Send(Packet(0xbeef, 7, (uint)count - 5, 100, 100, 0, 0));
			shown = Play(N(1));
			Assert.Contains("BAD LENGTH", shown);
			Assert.Contains("BAD FAST MAGIC", shown);
			Assert.Contains("REMOTE HIGH", shown);
			Assert.Contains("LOCAL ID", shown);
			Assert.Equal(310, w.ghost_x);

			// Another player, or this one started again under a new id, counts from his own start.
			Send(Packet(0xbeef, 8, 5, 200, 100, 0, 0));
			Play(N(1));
			Assert.Equal(200, w.ghost_x);
		}
	}
}
