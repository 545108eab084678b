/*
 * Drives a boss entity that keeps a second entity, slave, pinned to its position on every call. It
 * has the same entrance as the other head bosses, then chases the player's x by 1/spd of the gap,
 * where spd is 80 and drops to 40 once health is below 500. When it is almost aligned and at or
 * above its start height, it plunges 8 units per call until 320 past the start, then returns 16
 * per call. A clock of up to 581 steps schedules superDeath, cyclone and face attacks, and it
 * pauses while the world's countdown is set.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;
using Sce.PlayStation.Core;


				
	

namespace PlatformerPrototype
{
	public class HeadBossFinalCoreBehaviour : Behaviour
	{
		const int MODE_APPEAR = 0;
		const int MODE_SPAWN = 1;
		const int MODE_MOVE = 2;
		const int MODE_SHOOT = 3;
		
		private Entity slave;
		
		private int clock = 0;
		private int sy = -1;
		private int sx = -1;
		
		private int mode = MODE_APPEAR;
		private bool scream = false;
		private bool bosh = false;
		private float spd = 80;
		
		public HeadBossFinalCoreBehaviour (Entity slave)
		{
			this.slave = slave;
		}

		#region Behaviour implementation
		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{			
			// Syncing happens before any return, so the slave follows even during the entrance and
			// countdown.
			slave.x = e.x;
			slave.y = e.y;
			
			if (!scream && e.health < 500) {
				AppMain.anger.Play();
				scream = true;
				spd = 40;
			}
			if (sy == -1) {
				sx = (int)e.x;
				sy = (int)e.y;			
				e.y += 320;
				AppMain.preptodie.Play();			
			}
			
			
			if (mode == MODE_APPEAR) {
				if (e.y > sy) e.y -= 4; else mode = MODE_SPAWN;
			} else {	
				//slow accosss player;			
				float difx = e.x-w.player.x;
				difx /= spd;
				e.x -= difx;
				// Under 0.1 units of gap, for example 8 units at spd 80, counts as aligned and
				// starts a plunge.
				if (FMath.Abs(difx) < .1f && e.y <= sy) {
					bosh = true;
				} 
				if (bosh) {
					e.y+=8;
					// Starting at or above sy, the +8 steps need about 40 calls to pass sy+320 and
					// end the plunge.
					if (e.y > sy+320) bosh = false;
				} else if (e.y>sy) e.y-=16;			
			
				// During the countdown the boss still moves, but the attack clock and the e.hc
				// decrement both stop.
				if (w.countdown) return;
				clock++;			
				
				if (e.health < 500){
					// Enraged bursts fire at clocks 5, 10, 75, 80, 85, 150, 155, 160 and so on, up
					// to 310. Clock 0 is never checked because the increment comes first.
					if (clock < 325 && clock % 75 < 15 && clock % 5==0) w.superDeath(e);
				}else{
					// The calm pattern fires once every 75 steps: 75, 150, 225 and 300.
					if (clock < 325 && clock % 75 == 0) w.superDeath(e);
				}
				
				if (clock < 325 && clock % 75 == 74) w.badCyclone(e,true);
				// Face attacks land at 374, 449 and 524, and the reset at 581 comes before 599.
				if (clock > 325 && clock % 75 == 74) w.badFace(e, w.player, 6);
				if (clock > 580){
					clock = 0;
				}				
				
				e.hc--;
			}
		}
		#endregion
	}
}
