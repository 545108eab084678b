/*
 * Moves an entity under gravity and bounces it off level layer 3, where each 16-pixel tile with a
 * nonzero id is solid. On hitting ground, vertical speed is halved and reversed and y snaps down
 * to a multiple of 16. Walls stop horizontal motion, and a ceiling stops upward motion.
 */
using System.Collections.Generic;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;



namespace PlatformerPrototype
{
	public class BounceBehaviour : Behaviour
	{
		int size;
		bool onGround = false;
		public BounceBehaviour (int size)
		{
			this.size = size;
		}

		static bool isSolid (float x, float y, World w)
		{
			return w.level.getTileId ((int)x / 16, (int)y / 16, 3) != 0;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			float approach = 0.8f;
			
			if (!onGround) {
				// Gravity adds 0.8 per call only while falling speed is under 14.
				if (e.yv < 14)
					e.yv += approach;
			}
			
			// Probes size/2 below the next position. A yv of 6 becomes -3.
			if (isSolid(e.x + e.xv, e.y + e.yv + size/2, w)) {
				e.yv /= 2f;
				e.yv *= -1f;
				e.y -= e.y % 16;
				onGround = true;
				
			} else {
				onGround = false;
			}

			
			if (e.xv < 0)
				if (isSolid(e.x + e.xv - size/2, e.y + e.yv, w))
				e.xv = 0;

			if (e.xv > 0)
				if (isSolid(e.x + e.xv + size/2, e.y + e.yv, w))
				e.xv = 0;

			if (isSolid(e.x + e.xv, e.y + e.yv - size/2, w)) {
				if (e.yv < 0)
					e.yv = 0;
			}
			e.x += e.xv;
			e.y += e.yv;
		}
	}
}
