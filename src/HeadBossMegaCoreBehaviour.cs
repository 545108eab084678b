/*
 * Moves a boss on a circle of radius 400 around the position recorded on its first call, with the
 * angle driven by the world's floater value divided by spd. Once health is below 500, spd shrinks
 * by 0.1 per call down to about 3, so the orbit speeds up. Attacks follow the same clock as the
 * final cores, and the clock pauses during the world's countdown.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;
using Sce.PlayStation.Core;



		
	

namespace PlatformerPrototype
{
	public class HeadBossMegaCoreBehaviour : Behaviour
	{
		private int clock = 0;
		private int sy = -1;
		private int sx = -1;
		private int position = 400;
		
		private bool scream = false;
		private float spd = 20;
	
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
			// Position is recomputed from the centre each call rather than stepped, so the circle
			// never drifts.
			e.x = sx+FMath.Sin(w.floater/spd) * position;
			e.y = sy+FMath.Cos(w.floater/spd) * position;
			
			// Going from 20 to just above 3 takes about 170 enraged calls.
			if (e.health < 500 && spd > 3) {
				spd -= .1f;
			}
			if (w.countdown) return;

			clock++;
			if (e.health < 500){
				if (clock < 325 && clock % 75  < 15 && clock % 5==0) w.superDeath(e);
			}else{
				if (clock < 325 && clock % 75 == 0) w.superDeath(e);
			}
			if (clock < 325 && clock % 75 == 74) w.badCyclone(e,true);
			if (clock > 325 && clock % 75 == 74) w.badFace(e, w.player, 6);
			if (clock > 580){
				clock = 0;
			}				
			
			e.hc--;
		}
#endregion
	}
}
