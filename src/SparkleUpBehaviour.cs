/*
 * While the entity's box overlaps the visible screen, counts calls and asks the world for a
 * blingUp with the given xv on every rate-th one. Off-screen calls leave the counter untouched.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;



namespace PlatformerPrototype
{
	public class SparkleUpBehaviour : Behaviour
	{
		int rate, count, xv;
		
		public SparkleUpBehaviour (int rate, int start, int xv)
		{
			this.rate = rate;
			this.count = start;
			this.xv = xv;
		}
		#region Behaviour implementation
		public void Perform (Entity e, World wo, List<Behaviour> lbr, List<Entity> ler)
		{
					int xoffset = wo.xoffset;
					int yoffset = wo.yoffset;
					int screenWidth = AppMain.offscreenWidth;
					int screenHeight = AppMain.offscreenHeight;
				
					if (e.x > xoffset+screenWidth || e.x+e.w < xoffset || e.y > yoffset+screenHeight || e.y+e.h < yoffset) {
						return;
					}
				
				    // The pre-increment means a start value of 7 with a rate of 10 gives the first
				    // sparkle on the third visible call.
				    if (++count == rate) {
						count = 0;
						wo.blingUp(e, xv);
					}
		}
		#endregion

	}
}
