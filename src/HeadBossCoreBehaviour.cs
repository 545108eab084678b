/*
 * Drives a boss entity through an entrance and then a repeating attack loop. The first call
 * records its start height, shifts it 320 units on y and plays a sound, then each call moves it
 * back 4 units until it reaches the start. After that it runs a 150-step clock that fires attacks,
 * drifts toward the player's x, and rides a sine path on y. One extra sound plays the first time
 * health drops below 500.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;
using Sce.PlayStation.Core;



namespace PlatformerPrototype
{
	public class HeadBossCoreBehaviour : Behaviour
	{
		const int MODE_APPEAR = 0;
		const int MODE_SPAWN = 1;
		const int MODE_MOVE = 2;
		const int MODE_SHOOT = 3;

		private int clock = 0;
		private int sy = -1;
		
		private int mode = MODE_APPEAR;
		private bool scream = false;
	
		#region Behaviour implementation
		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			if (!scream && e.health < 500) {
				AppMain.anger.Play();
				scream = true;
			}
			// A value of -1 marks the first call; sy keeps the start height as an int.
			if (sy == -1) {
				sy = (int)e.y;
				e.y += 320;
				AppMain.preptodie.Play();
			}
			
			
			if (mode == MODE_APPEAR) {
				if (e.y > sy) e.y -= 4; else mode = MODE_SPAWN;
			} else {				
				clock++;				
				if (clock == 30) w.badFace(e, w.player, 10);
				// Fires three cyclones per loop, at clock 85, 90 and 95.
				if (clock > 80 && clock < 100 && clock % 5==0) w.badCyclone(e,true);
				
				if (clock==150) clock = 0;
				// Closes 1/300 of the horizontal gap to the player each call; for example, a
				// 600-unit gap moves it 2 units.
				e.x -= (e.x-w.player.x) / 300;
				e.y = sy + FMath.Sin(e.x / 100) * 128;
				e.hc--;
			}
		}
#endregion
	}
}
