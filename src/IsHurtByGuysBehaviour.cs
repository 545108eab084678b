/*
 * Kills the player when it touches a guy or leaves the level. It then runs a 30-call countdown
 * before respawning at startx, starty with 50 calls of invulnerability. When lives are used up, it
 * opens the game-over menu instead. Level -1 always respawns. Each death still costs a life and
 * all guns.
 */
namespace PlatformerPrototype
{
	using System.Collections.Generic;

	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Graphics;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;

	public class IsHurtByGuysBehaviour : Behaviour
	{
		const int deathDelay = 30;
		int deathCount = deathDelay;
		bool dead = false;

		public IsHurtByGuysBehaviour () :
			base ()
		{

		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// e.collected stays true while dead, which stops PlayerRenderer drawing and
			// PlatformerBehaviour acting.
			if (dead) {
				deathCount--;
				if (deathCount == 0) {
					if (w.currentLevelNumber == -1) {
						e.x = w.startx;
						e.y = w.starty;
						w.licky (e);
						dead = false;
						e.collected = false;
						e.invunerable = 50;
						e.xv = 0;
						e.yv = 0;
						deathCount = deathDelay;
					} else {
						if (w.gameState.lives <= 0) {
							dead = false;
							e.collected = false;
							deathCount = deathDelay;
							AppMain.gameOverMenu (w, AppMain.layout);
						} else {
							e.x = w.startx;
							e.y = w.starty;
							w.licky (e);
							dead = false;
							e.collected = false;
							e.invunerable = 50;
							e.xv = 0;
							e.yv = 0;
							deathCount = deathDelay;
						}
					}
				}

				// The countdown starts at 30 and is decremented first, so these effects fire on
				// the first call after death.
				if (deathCount == 29) {
					w.spark (e);
					w.dead (e);
					AppMain.death_2.Play();
					w.hurtFlash (e);
				}
			} else if (e.y > w.level.Height * 16 || e.y < 0 || e.x > w.level.Width * 16 || e.x < 0) {
				w.gameState.guns = 0;
				e.invunerable = 50;
				dead = true;
				w.gameState.lives--;
				e.collected = true;


			} else {
				// Contact is ignored during the 50-call invulnerability after a respawn.
				if (e.invunerable > 0) {
					return;
				}
				foreach (Entity ei in w.guys) {
					// The player is skipped. Disk guys use diskIntersects; other guys hurt only
					// when not invulnerable.
					if (ei == w.player) {
					} else if ((ei.disk && ei.diskIntersects(e)) || (!ei.disk && ei.invunerable == 0 && ei.instersects (e))) {
						w.gameState.guns = 0;
						e.invunerable = 50;
						dead = true;
						w.gameState.lives--;
	                   
						e.collected = true;
						break;
					}
				}
			}
		}
	}
}
