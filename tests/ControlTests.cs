/*
 * Drives stages frame by frame through the Game helpers and checks the player's running, jumping,
 * shooting and hook, plus a few stage objects, by reading entity fields after each run. Each test
 * starts afresh with Start, and Enter also runs the stage's countdown out, so input takes effect
 * at once. Each string given to Play is one frame's held buttons, space-separated.
 */
using System.Linq;

using Xunit;
using static PlatformerPrototype.Tests.Game;

namespace PlatformerPrototype.Tests
{
	public class ControlTests
	{
		[Fact]
		public void RunsUpToTopSpeedStopsAtWallsAndStaysOnTheFloor()
		{
			Start();
			Enter(1);
			float x = player.x;
			// Thirty frames of Right must carry the player over 100 units and leave xv between 6.5
			// and 7.3, so speed stops growing at a top value.
			Play(N(30, "Right"));
			Assert.True(player.x > x + 100);
			Assert.InRange(player.xv, 6.5f, 7.3f);
			Assert.Equal(224, player.y);
			// Six idle frames are enough for xv to come back to exactly zero.
			Play(N(6));
			Assert.Equal(0, player.xv);
			Play(N(80, "Left"));
			Assert.Equal(0, player.xv);
			// Eighty frames of Left end against the left wall: x stays between 2*16+8 and 4*16,
			// that is 40 to 64.
			Assert.InRange(player.x, 2 * 16 + 8, 4 * 16);
		}

		[Fact]
		public void ReleasingJumpEarlyCutsTheHop()
		{
			Start();
			Enter(1);
			// The first Cross frame sets yv to -12; holding Cross 40 more frames records the
			// highest point, the smallest y, of a full jump.
			Play(N(1, "Cross"));
			Assert.Equal(-12, player.yv);
			float top = player.y;
			for (int i = 0; i < 40; i++) {
				Play(N(1, "Cross"));
				top = System.Math.Min(top, player.y);
			}
			float full = 224 - top;
			// Cross is pressed for one frame and then released; the assertions expect yv to be cut
			// to -8 and the hop to top out over 20 units lower than the held jump.
			Play(Lines("", "Cross", ""));
			Assert.Equal(-8, player.yv);
			top = player.y;
			for (int i = 0; i < 40; i++) {
				Play(N(1));
				top = System.Math.Min(top, player.y);
			}
			Assert.True(224 - top < full - 20);
		}

		[Fact]
		public void ShootsAheadOrUpWithBulletsThatGrowWithGuns()
		{
			var w = Start();
			Enter(1);
			// Two frames of Square give one bullet moving at xv 32 with 20 damage at the starting
			// gun level.
			Play(N(2, "Square"));
			var bullet = Assert.Single(w.bullets);
			Assert.Equal(32, bullet.xv);
			Assert.Equal(20, bullet.dammage);
			Play(N(10));
			// With guns at 2 and Up held, the bullet goes up at yv -32, is 16 units wider and does
			// 60 damage.
			w.gameState.guns = 2;
			Play(N(2, "Up R"));
			bullet = w.bullets.Last();
			Assert.Equal(-32, bullet.yv);
			Assert.Equal(32 + 16, bullet.w);
			Assert.Equal(60, bullet.dammage);
		}

		[Fact]
		public void TheHookCatchesTheCeilingUpAheadSwingsAndCrossLetsGo()
		{
			Start();
			Enter(1);
			// From x 200 the hook must catch the ceiling ahead of the player, between y 48 and 64.
			player.x = 200;
			Play(N(1, "Circle"), N(10));
			Assert.True(player.hookOn);
			Assert.True(player.hookx > 200);
			Assert.InRange(player.hooky, 48, 64);
			// While hooked the player must stay within alen+1 of the hook point after 30 frames;
			// Cross then lets go and jumps with yv -12.
			Play(N(1, "Left"), N(30));
			Assert.True(player.hookOn);
			Assert.InRange(new Sce.PlayStation.Core.Vector2(player.x, player.y).Distance(new Sce.PlayStation.Core.Vector2(player.hookx, player.hooky)), 0, player.alen + 1);
			Play(N(1, "Cross"));
			Assert.False(player.hookOn);
			Assert.Equal(-12, player.yv);
		}

		[Fact]
		public void FacingLeftTheHookGoesUpAndLeft()
		{
			Start();
			Enter(1);
			player.x = 100;
			// Two frames of Left turn the player round and six idle frames let him stop before L
			// throws the hook.
			Play(N(2, "Left"), N(6));
			Play(N(1, "L"), N(10));
			// The line up and to the left meets the face of the left wall.
			Assert.True(player.hookOn);
			Assert.InRange(player.hookx, 16, 31.9f);
			Assert.InRange(player.hooky, 64, player.y);
		}

		[Fact]
		public void ACrumblingBlockHoldsThePlayerThenBreaksAndComesBack()
		{
			var w = Start();
			Enter(1);
			// The player is dropped from 40 above the first crumbling block: after 12 frames he
			// stands 24 above its y and it is marked collected, within 40 more it is invisible and
			// he has fallen to 224, and after 110 it is back.
			var block = With<CrumbleBlockBehaviour>(w.canBeStoodOn);
			player.x = block.x;
			player.y = block.y - 40;
			Play(N(12));
			Assert.Equal(block.y - 24, player.y);
			Assert.True(block.collected);
			Play(N(40));
			Assert.True(block.invisible);
			Assert.Equal(224, player.y);
			Play(N(110));
			Assert.False(block.invisible);
		}

		[Fact]
		public void TheHelperThatFollowsACartLeavesAfterItsTrackTime()
		{
			var w = Start();
			Play(N(1));
			// lickyOn is cleared and licky called directly to start the helper; after 110 frames
			// it must have switched itself off.
			w.lickyOn = false;
			w.licky(player);
			Play(N(110));
			Assert.False(w.lickyOn);
		}

		[Fact]
		public void AThwompLandsOnTheTileItHits()
		{
			var w = Start();
			Enter(10);
			// Placing the player 40 units right of stage 10's first thwomp sets it off; it must
			// rest with y one tile above row 15, 15*16-16 = 224.
			var thwomp = With<ThwompBehaviour>(w.guys);
			player.x = thwomp.x + 40;
			Play(N(40));
			Assert.Equal(15 * 16 - 16, thwomp.y);
		}

		[Fact]
		public void TheFixedLaserSpansFromItsMarkToTheFloorAndKills()
		{
			var w = Start();
			Enter(12);
			var laser = With<LazerPermBehaviour>(w.guys);
			player.x = laser.x;
			// Two frames on the laser's x take a life, leaving 3 of 4; after 300 more the beam
			// spans y 160 to 240, rows 10 to 15.
			Play(N(2));
			Assert.Equal(3, w.gameState.lives);
			Play(N(300));
			Assert.Equal(10 * 16, laser.y - laser.h / 2);
			Assert.Equal(15 * 16, laser.y + laser.h / 2);
		}
	}
}
