/*
 * Plays the hub and numbered stages through the Game helpers and checks doors and their info
 * lines, the cart and exit flow with time ranking and saving, lives and the retry menu, enemy
 * damage and death, and that every expected behaviour appears in stages 1 to 20. Most tests search
 * the printed text, where panels appear as ': ' and their text with ' | ' between parts, and build
 * the expected lines from I18N strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xunit;
using static PlatformerPrototype.Tests.Game;

namespace PlatformerPrototype.Tests
{
	public class StageTests
	{
		[Fact]
		public void ADoorShowsItsTimesAndBadgesAndTriangleEntersItsStage()
		{
			var w = Start();
			// Stage 1 gets all three flags and the hub is reloaded so its door shows them as inert
			// entities at tiles (11,3), (8,5) and (11,5).
			w.gameState.levelData[0, GameState.HAS_COMPLETED] = true;
			w.gameState.levelData[0, GameState.HAS_ALL_PAGES] = true;
			w.gameState.levelData[0, GameState.HAS_BEAT_PAR] = true;
			w.loadLevel(-1);
			// After 400 idle frames the speech is over; walking right reaches door 1, whose line
			// lists 31:00 and two empty time slots.
			string shown = Play(N(400), N(20, "Right"));
			Assert.Contains(": Level 1-1 | 31:00 | --:-- | --:--\n", shown);
			Assert.Contains(w.inert, e => e.tilex == 11 && e.tiley == 3);
			Assert.Contains(w.inert, e => e.tilex == 8 && e.tiley == 5);
			Assert.Contains(w.inert, e => e.tilex == 11 && e.tiley == 5);

			// Triangle enters stage 1: the player stands at tile 3's centre, frozen, and the
			// countdown prints 3; 125 frames later it has printed 1 and countdown and freeze are
			// off.
			shown = Play(N(1, "Triangle"), N(60, "Right"));
			Assert.Equal(1, w.currentLevelNumber);
			Assert.Equal(1, w.gameState.lastLevel);
			Assert.Equal(3 * 16 + 8, player.x);
			Assert.True(player.freeze);
			Assert.Contains(": 3", shown);
			shown = Play(N(125));
			Assert.Contains(": 1", shown);
			Assert.False(w.countdown);
			Assert.False(player.freeze);
		}

		[Fact]
		public void TheLastCartOpensTheExitWhichRanksTheTimeAndSaves()
		{
			var w = Start();
			Enter(1);
			// Waiting then walking right collects stage 1's only cart, and its exit door appears
			// one tile above endy.
			Play(N(350), N(60, "Right"));
			Assert.Equal(1, w.sdCollected);
			var exit = w.inert.Single(e => e.mind.Any(b => b is LoadsLevelBehaviour) && e.x == w.endx);
			Assert.Equal(w.endy - 16, exit.y);

			string shown = Play(N(60, "Right"), Lines("Triangle", "", "Cross"));
			Assert.Contains(": " + I18N.getString(I18N.GET_ALL_CARTS).Split('\n')[0] + "\n", shown);
			Assert.Contains(": " + I18N.getString(I18N.LEVEL_COMPLETE) + " | ", shown);
			Assert.Contains("Par beaten!", shown);
			Assert.Equal(-1, w.currentLevelNumber);
			// A winning time takes slot 0 below par and pushes par to slot 1; the save read back
			// by loadState(0) shows the stage completed, while HAS_ALL_PAGES stays unset.
			Assert.True(w.gameState.levelTimes[0, 0] < GameState.parTimes[0]);
			Assert.Equal(GameState.parTimes[0], w.gameState.levelTimes[0, 1]);
			Assert.True(w.gameState.levelData[0, GameState.HAS_COMPLETED]);
			Assert.True(w.gameState.levelData[0, GameState.HAS_BEAT_PAR]);
			Assert.False(w.gameState.levelData[0, GameState.HAS_ALL_PAGES]);
			Assert.True(AppMain.loadState(0).levelData[0, GameState.HAS_COMPLETED]);
		}

		[Fact]
		public void ASlowerTimeTakesALowerPlaceAndMissesPar()
		{
			var w = Start();
			// Times 1 and 2 fill the top slots, so the new run must land in slot 2, between 3 and
			// 99999998, without beating par.
			w.gameState.levelTimes[0, 0] = 1;
			w.gameState.levelTimes[0, 1] = 2;
			Enter(1);
			string shown = Finish("", "Cross");
			Assert.Contains(" | Par 31:00\n", shown);
			Assert.False(w.justBeatPar);
			Assert.Equal(2, w.gameState.levelTimes[0, 1]);
			Assert.InRange(w.gameState.levelTimes[0, 2], 3, 99999998);
			Assert.False(w.gameState.levelData[0, GameState.HAS_BEAT_PAR]);
		}

		[Fact]
		public void NothingHurtsThePlayerWhileTheCountdownHoldsHim()
		{
			var w = Start();
			var hurt = new List<int>();
			for (int level = 1; level <= 20; level++) {
				Enter(level);
				// Enter runs each stage's countdown; lives below 4 mean the player was hurt while
				// held.
				if (w.gameState.lives < 4)
					hurt.Add(level);
			}
			Assert.Empty(hurt);
		}

		[Fact]
		public void BulletsHurtAndKillAnEnemyFromTheStageMap()
		{
			var w = Start();
			Enter(2);
			var walker = With<PlatformCrawlerBehaviour>(w.guys);
			// From 120 units left of the walker, Square is held until its health first drops, at
			// most 20 frames; one bullet takes exactly 20.
			player.x = walker.x - 120;
			float health = walker.health;
			int frames = 0;
			while (walker.health == health && frames++ < 20)
				Play(N(1, "Square"));
			Assert.Equal(health - 20, walker.health);
			Assert.Contains(walker, w.guys);
			Play(N(10, "Square"));
			Assert.DoesNotContain(walker, w.guys);
			// Ten more frames of fire must remove it from guys and leave at least four entities
			// drawn by SmallSpriteRenderer in inert.
			Assert.True(w.inert.Count(e => e.eyes.Any(r => r is SmallSpriteRenderer)) >= 4);
		}

		/// <summary>
		/// Every recipe of the id tables is made, and runs, from some shipped stage.
		/// </summary>
		[Fact]
		public void EveryRecipeStandsInAShippedStageAndActs()
		{
			var w = Start();
			var made = new HashSet<Type>();
			var values = new HashSet<int>();
			for (int level = 1; level <= 20; level++) {
				// loadLevel skips the countdown; two frames let the stage add its entities before
				// every behaviour type and collectValue in the five lists is gathered, and 30 more
				// let them run.
				w.loadLevel(level);
				Play(N(2));
				foreach (var e in w.guys.Concat(w.inert).Concat(w.canBeStoodOn).Concat(w.collectables).Concat(w.blades)) {
					made.UnionWith(e.mind.Select(b => b.GetType()));
					values.Add(e.collectValue);
				}
				Play(N(30));
			}
			var expected = new[] { typeof(PlatformCrawlerBehaviour), typeof(ShootAtPlayerBehvaiour), typeof(BombDropperBehaviour),
				typeof(SpawnWalkersBehvaiour), typeof(PortalBehaviour), typeof(PulseBehaviour), typeof(BobBehaviour),
				typeof(SparkleUpBehaviour), typeof(BladesBehaviour), typeof(ThwompBehaviour), typeof(LazerBehaviour),
				typeof(LazerBehaviourRight), typeof(LazerPermBehaviour), typeof(AppearBlockBehaviour), typeof(CrumbleBlockBehaviour),
				typeof(JumpPadBehaviour), typeof(OpensCreditsBehaviour), typeof(PeaceOutBehaviour), typeof(IsHurtByBulletsBehaviour),
				typeof(HeadBossCoreBehaviour), typeof(HeadBossOneCoreBehaviour), typeof(HeadBossMegaCoreBehaviour),
				typeof(HeadBossFinalCoreBehaviour), typeof(HeadBossFinalCoreBehaviourExtra) };
			Assert.Empty(expected.Except(made));
			// values is the superset here, so each of 1, 3, 4, 5 and 6 must turn up.
			Assert.Subset(values, new HashSet<int> { 1, 3, 4, 5, 6 });
		}

		[Fact]
		public void BossStagesHoldTheirBosses()
		{
			var w = Start();
			var bosses = new[] { typeof(HeadBossCoreBehaviour), typeof(HeadBossOneCoreBehaviour), typeof(HeadBossMegaCoreBehaviour), typeof(HeadBossFinalCoreBehaviour) };
			for (int i = 0; i < 4; i++) {
				// Stages 4, 8, 12 and 16 hold the four boss kinds in that order, and boss must
				// also be in guys.
				w.loadLevel(4 * i + 4);
				Play(N(1));
				Assert.Contains(w.boss.mind, b => b.GetType() == bosses[i]);
				Assert.Contains(w.boss, w.guys);
			}
		}

		[Fact]
		public void FinishingStageSixteenShowsTheBossPageThenTheCredits()
		{
			var w = Start();
			Enter(16);
			player.invunerable = 100000;
			// Fourteen pairs of an idle frame and Cross page on past the exit; the boss page is
			// entry 3 after BOSS_PAGE_0, printed with ' | ' for its line breaks, and every credits
			// page up to CREDITS_TITLE must print.
			var pages = Enumerable.Repeat(new[] { "", "Cross" }, 14).SelectMany(p => p).ToArray();
			string shown = Finish(pages);
			Assert.Contains(": " + I18N.getString(I18N.BOSS_PAGE_0 + 3).Replace("\n", " | ") + "\n", shown);
			Assert.Contains(": " + I18N.getString(I18N.CREDITS_TITLE) + " | ", shown);
			for (int i = I18N.CREDITS_PAGE_0; i < I18N.CREDITS_TITLE; i++)
				Assert.Contains(": " + I18N.getString(i) + "\n", shown);
			Assert.Equal(-1, w.currentLevelNumber);
		}

		[Fact]
		public void WithNoLivesLeftTheMenuRetriesTheStage()
		{
			var w = Start();
			Enter(2);
			w.gameState.lives = 1;
			var walker = With<PlatformCrawlerBehaviour>(w.guys);
			player.x = walker.x;
			// With one life, standing on the walker ends it and shows the menu with Retry marked
			// '>'; Cross retries stage 2 and a frame later lives is back to 4.
			string shown = Play(N(40), Lines("Cross"));
			Assert.Contains(": > " + I18N.getString(I18N.DEAD_RETRY) + " | " + I18N.getString(I18N.DEAD_QUIT) + "\n", shown);
			Assert.Equal(2, w.currentLevelNumber);
			Play(N(1));
			Assert.Equal(4, w.gameState.lives);
		}

		[Fact]
		public void TheMenuQuitsToStageSelect()
		{
			var w = Start();
			Enter(2);
			w.gameState.lives = 1;
			player.x = With<PlatformCrawlerBehaviour>(w.guys).x;
			// Down moves the marker to Quit before Cross returns to stage select.
			string shown = Play(N(40), Lines("Down", "Cross"));
			Assert.Contains(": " + I18N.getString(I18N.DEAD_RETRY) + " | > " + I18N.getString(I18N.DEAD_QUIT) + "\n", shown);
			Assert.Equal(-1, w.currentLevelNumber);
		}

		[Fact]
		public void TwoGuysTouchingThePlayerAtOnceCostOneLife()
		{
			var w = Start();
			Enter(3);
			// Two crawlers placed on the player in the same frame must cost only one of the four
			// lives.
			foreach (var guy in w.guys.Where(e => e.mind.Any(b => b is PlatformCrawlerBehaviour)).Take(2)) {
				guy.x = player.x;
				guy.y = player.y;
			}
			Play(N(1));
			Assert.Equal(3, w.gameState.lives);
		}

		[Fact]
		public void FallingOffTheMapCostsALifeAndRespawnsAtTheLastCart()
		{
			var w = Start();
			Enter(2);
			// Touching the cart makes it the respawn point; from tile 21 the player falls off the
			// map within 20 frames, losing a life, and 40 frames later stands at the cart's x with
			// collected false.
			var cart = w.collectables.First(e => e.collectValue == CollectsBehaviour.COLLECT_SD);
			player.x = cart.x;
			Play(N(2));
			player.x = 21 * 16 + 8;
			Play(N(20));
			Assert.Equal(3, w.gameState.lives);
			Play(N(40));
			Assert.Equal(cart.x, player.x);
			Assert.False(player.collected);
		}
	}
}
