/*
 * Handles an enemy being hurt. A non-boss outside the level bounds dies at once. Otherwise each
 * bullet it intersects subtracts that bullet's dammage from its health, with effects and the hit
 * sound. Reaching zero health kills it, with a time bonus and a chance of a gun drop.
 */
namespace PlatformerPrototype
{
	using System.Collections.Generic;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;
	
	public class IsHurtByBulletsBehaviour : Behaviour
	{

		bool superDeath = false;

		public IsHurtByBulletsBehaviour (bool superDeath) : base()
		{
			this.superDeath = superDeath;
		}

		public IsHurtByBulletsBehaviour () : base()
		{

		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// Invulnerable or already dead entities are skipped.
			if (e.invunerable > 0 || e.health <= 0)
				return;

			if (e != w.boss) {
				if (e.y > w.level.Height * 16 || e.y < 0 || e.x > w.level.Width * 16 || e.x < 0) {
					ler.Add (e);
					w.dammage (e);
					w.dammage (e);
					w.dammage (e);
					w.dammage (e);
					w.dead (e);
                    AppMain.death_1.Play();
					return;
				}
			}

			// Hit bullets are removed after the loop because removing from w.bullets inside the
			// foreach would throw.
			List<Entity> hitBullets = new List<Entity>();

			foreach (Entity c in w.bullets) {
				if (c.instersects (e)) {
					w.thunder += 5;
					w.hurtFlash (e);
					e.hc = 4;
					hitBullets.Add (c);
					e.health -= c.dammage;

					// Only a moving entity is knocked back, by half the bullet's xv.
					if (e.xv != 0 || e.yv != 0)
						e.x += c.xv / 2f;
					w.wallHit (c);
					w.wallHit (c);
					w.dammage (e);
					w.dammage (e);
					
					AppMain.hit.Play();
					if (e.health <= 0) {
						w.thunder += 5;
						ler.Add (e);
						w.dammage (e);
						w.dammage (e);
						w.dammage (e);
						w.dammage (e);
						w.dead (e);
                        AppMain.death_1.Play();
						//giv bonus
						w.time += 1500;
						// Next(5) == 0 gives a 1 in 5 chance of a gun drop.
						if (w.r.Next (5) == 0)
							w.gunDrop (e);

						w.delay = 20;
						if (superDeath) {
							w.superDeath (e);
						}
						// Stops at the killing bullet. Later overlapping bullets are neither
						// counted nor removed.
						break;
					}
				}
			}
			foreach (Entity lc in hitBullets) {
				w.bullets.Remove (lc);
			}
		}

	}
}
