/*
 * Checks the seeded random stages behind stage-select doors 21 and 22: how a typed seed is
 * filtered and hashed, that the map holds what the seed predicts and is rebuilt the same on
 * reload, that cancelling changes nothing, and that both stages can be finished. The helpers steer
 * the player with one input line per frame and assert where he ends up.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using TiledMax;
using Xunit;
using static PlatformerPrototype.Tests.Game;

namespace PlatformerPrototype.Tests
{
	public class RandomTests
	{
		/// <summary>
		/// Enters stage-select door n; the line answers its seed dialog.
		/// </summary>
		static string EnterDoor(int n, string line)
		{
			Play(N(2));
			// Doors stand seven tiles apart from tile 10 and x is the tile's centre: door 21 is at
			// tile 150, x 2408.
			player.x = (10 + 7 * (n - 1)) * 16 + 8;
			return Play(Lines("Triangle", line));
		}

		static void WalkTo(float x)
		{
			// Steps one frame at a time toward x, for at most 3000 frames, until within 6 units,
			// then idles six frames to stop.
			for (int i = 0; i < 3000 && Math.Abs(player.x - x) > 6; i++)
				Play(N(1, player.x < x ? "Right" : "Left"));
			Play(N(6));
		}

		/// <summary>
		/// Jumps from where the player stands onto the step at (row, col), moving over it only once
		/// the feet are above it.
		/// </summary>
		static void JumpOnto(int row, int col, int width = 3)
		{
			// top is the y of a player standing on the row, one tile above it; mid is the step's
			// centre, e.g. col 24, width 3 gives 25.5*16 = 408.
			float mid = (col + width / 2f) * 16, top = row * 16 - 16;
			Play(N(1, "Cross"));
			for (int i = 0; i < 60 && !(player.yv == 0 && player.y == top); i++) {
				string dir = "";
				// ahead projects x four frames on; the player steers only while above the step, so
				// its edge cannot block the rise, and aims to come within 8 units of mid.
				float ahead = player.x + player.xv * 4;
				if (player.y < top && ahead < mid - 8) dir = " Right";
				if (player.y < top && ahead > mid + 8) dir = " Left";
				Play(N(1, "Cross" + dir));
			}
			Play(N(8));
			Assert.Equal(top, player.y);
		}

		static void TakeTheCartAndLeave(World w, float cartx)
		{
			WalkTo(cartx);
			Assert.Equal(1, w.sdCollected);
			WalkTo(w.endx);
			// Triangle enters the exit and the empty line and Cross answer the result screens; the
			// level-complete panel must print and the player must be back on stage select, -1.
			string shown = Play(Lines("Triangle", "", "Cross"));
			Assert.Contains(": " + I18N.getString(I18N.LEVEL_COMPLETE) + " | ", shown);
			Assert.Equal(-1, w.currentLevelNumber);
		}

		[Fact]
		public void ATypedSeedIsCutAndFilteredAndGivesTheSameChallengeEachTime()
		{
			var w = Start();
			// The typed seed is cut to 30 characters with '-' and ' ' dropped, and the printed
			// dialog line must be eight capitals.
			string shown = EnterDoor(21, "ab-12 cdefghijklmnopqrstuvwxyz0123456789");
			Assert.Matches(new Regex("dialog: [A-Z]{8}\n"), shown);
			Assert.Equal("ab12cdefghijklmnopqrstuvwxyz01", w.lastRandomString);
			// lastRandom is the filtered string's GetHashCode; new Random(lastRandom).Next(30)+1
			// names the two-digit slice file whose layer 3 must sit unchanged in rows 28 to 55.
			Assert.Equal(w.lastRandomString.GetHashCode(), w.lastRandom);
			Assert.Equal(21, w.currentLevelNumber);

			// The seed's first pick is burned in at row 28.
			var slice = Map.Open("/Application/resources/levels/slice" + (new Random(w.lastRandom).Next(30) + 1).ToString("00") + ".tmx");
			for (int y = 0; y < 28; y++)
				for (int x = 0; x < 60; x++)
					Assert.Equal(slice.Layers[3].Data[x, y], w.level.Layers[3].Data[x, 28 + y]);
			Assert.Contains(9, w.level.Layers[6].Data.Cast<int>());

			var solid = w.level.Layers[3].Data;
			var enemies = w.level.Layers[6].Data;
			// Reloading stage 21 from the stored seed must rebuild identical solid and enemy
			// layers.
			w.loadLevel(21);
			Assert.Equal(solid, w.level.Layers[3].Data);
			Assert.Equal(enemies, w.level.Layers[6].Data);
		}

		[Fact]
		public void CancellingTheDialogChangesNothing()
		{
			var w = Start();
			Play(N(1));
			var map = w.level;
			var bgm = AppMain.bgm;
			// The dialog is cancelled; stage number, map object, music and lastRandom -1 must all
			// stay as they were.
			EnterDoor(22, "<cancel>");
			Assert.Equal(-1, w.currentLevelNumber);
			Assert.Same(map, w.level);
			Assert.Same(bgm, AppMain.bgm);
			Assert.Equal(-1, w.lastRandom);
		}

		[Fact]
		public void TheChallengeCanBeClimbedToItsExit()
		{
			var w = Start();
			EnterDoor(21, "climb");
			Play(N(182));
			// Invulnerability keeps enemies from ending the scripted climb.
			player.invunerable = 1000000;
			WalkTo(36 * 16 - 30);
			// Seven steps repeat every 28 rows, each as row within the slice and left column; the
			// climb starts in the bottom slice at row 784 = 28*28 from its third step, goes
			// through slices 27 down to 1, and ends on the top slice's first three.
			int[,] steps = { { 27, 24 }, { 23, 30 }, { 19, 36 }, { 15, 32 }, { 11, 26 }, { 7, 22 }, { 3, 28 } };
			for (int k = 2; k < 7; k++)
				JumpOnto(784 + steps[k, 0], steps[k, 1]);
			for (int i = 27; i > 0; i--)
				for (int k = 0; k < 7; k++)
					JumpOnto(i * 28 + steps[k, 0], steps[k, 1]);
			JumpOnto(27, 24);
			JumpOnto(23, 30);
			JumpOnto(19, 36);
			TakeTheCartAndLeave(w, 50 * 16 + 8);
		}

		[Fact]
		public void TheSwingStageIsTheSeedsCaveAndCanBeFinished()
		{
			var w = Start();
			EnterDoor(22, "swing");
			Assert.Equal(22, w.currentLevelNumber);
			Assert.Equal(512, w.level.Width);
			// The stage is 512 tiles wide; each cell of the seed's 128 by 128 RandomBackground
			// covers 4 by 4 tiles, and every tile under a solid cell must be solid in layer 3.
			var rb = new RandomBackground(128, 128, new Random(w.lastRandom));
			int solid = 0, missed = 0;
			for (int y = 0; y < 512; y++)
				for (int x = 0; x < 512; x++)
					if (rb.isSolid(x / 4, y / 4)) {
						solid++;
						if (w.level.Layers[3].Data[x, y] == 0) missed++;
					}
			Assert.True(solid > 1000);
			Assert.Equal(0, missed);

			Play(N(182));
			TakeTheCartAndLeave(w, 500 * 16 + 8);
		}
	}
}
