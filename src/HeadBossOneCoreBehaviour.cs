/*
 * Drives a boss that, after the shared entrance, follows a scripted 601-step loop. It sweeps
 * sideways along a sine path while firing at the player, then jitters in place and picks a target
 * x. Next it eases to that target, shifts on y by 320, eases toward x 0 and then x 800, shifts
 * back, and finally eases home to its start point. Cyclones join the fire bursts only once health
 * is below 500.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;
using Sce.PlayStation.Core;



		
	

namespace PlatformerPrototype
{
	public class HeadBossOneCoreBehaviour : Behaviour
	{
		const int MODE_APPEAR = 0;
		const int MODE_SPAWN = 1;
		const int MODE_MOVE = 2;
		const int MODE_SHOOT = 3;

		private int clock = 0;
		private int sy = -1;
		
		private int sx = -1;
		
		private int tx;//can use for target location
		
		private int mode = MODE_APPEAR;
		private bool scream = false;
	
		#region Behaviour implementation
		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			if (!scream && e.health < 500) {
				AppMain.anger.Play();
				scream = true;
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
				clock++;
				// Fire bursts hit clocks 5, 10, 15, 20, then 75 through 95 and so on, with four
				// shots per 75 steps up to 320.
				if (clock < 325 && clock % 75 < 25 && clock % 5==0) w.badFire(e,w.player);
				if (e.health < 500 && clock < 325 && clock % 75 == 74) w.badCyclone(e,true);
				
				// The reset comes before the movement chain, so clock 600 matches no branch, and
				// the reset call at 601 runs the first sweep with clock 0.
				if (clock > 600) {
					clock = 0;
				}				
				
				if (clock < 75) { //right 1
					e.x += 4;
					// Height is taken from the x offset from the start, so the path repeats with x
					// and not with time.
					e.y = sy + FMath.Sin((e.x-sx) / 100) * 128;
				} else if (clock < 250) { //left 1
					e.x -= 4;
					e.y = sy + FMath.Sin((e.x-sx) / 100) * 128;
				} else if (clock < 325) { //right 2
					e.x += 4;
					e.y = sy + FMath.Sin((e.x-sx) / 100) * 128;
				} else if (clock < 400) {
					//stay still like a bitch
					e.x += w.r.Next(15)-w.r.Next (15);
					// tx is rolled again on every call here, so only the value from clock 399
					// drives the next phase. The difference of two Next(512) values spans -511 to
					// 511.
					tx = sx + w.r.Next(512)-w.r.Next (512);
				} else if (clock < 440) { //move to center
					// Each call covers a tenth of the remaining gap; for example, 100 units away
					// moves it 10, then 9.
					e.x -= (e.x-tx) / 10f;
				} else if (clock < 480) { //go up
					e.y += 8;
				} else if (clock < 500) { //move to left
					e.x -= e.x / 10f;
				} else if (clock < 520) { //move to right
					e.x -= (e.x-800) / 10f;
				} else if (clock < 560) { //go back down
					e.y -= 8;
				} else if (clock < 600) { //back to centre
					e.x -= (e.x-sx) / 10f;
					e.y -= (e.y-sy) / 10f;
				}
				e.hc--;
			}
		}
#endregion
	}
}
