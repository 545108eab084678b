/*
 * Moves an entity by its velocity each call. With decay, velocity slows toward zero without
 * overshooting. With osd, the entity is added to ler once its box lies wholly outside the view.
 */
namespace PlatformerPrototype
{
	using System.Collections.Generic;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;

	
	public class VeclocityBehaviour : Behaviour
	{
		public bool osd = true;
		float slowDown = 0.5f;
		bool decay = true;


		public VeclocityBehaviour (bool decay, bool osd) :
			base ()
		{
			this.decay = decay;
			this.osd = osd;
		}

		public void Perform (Entity e, World wo, List<Behaviour> lbr, List<Entity> ler)
		{
			e.x += e.xv;
			e.y += e.yv;
			if (decay) {
				if (e.xv > 0f) {
					// Horizontal decay is 1 per call and vertical 0.5.
					e.xv -= (slowDown * 2f);
					if (e.xv < 0f)
						e.xv = 0f;
				} else if (e.xv < 0f) {
					e.xv += (slowDown * 2f);
					if (e.xv > 0f)
						e.xv = 0f;
				}

				if (e.yv > 0f) {
					e.yv -= (slowDown);
					if (e.yv < 0f)
						e.yv = 0f;
				} else if (e.yv < 0f) {
					e.yv += (slowDown);
					if (e.yv > 0f)
						e.yv = 0f;
				}
			}
			int ox = wo.xoffset;
			int oy = wo.yoffset;

			int width = AppMain.offscreenWidth;
			int height = AppMain.offscreenHeight;

			// Treats e.x, e.y as the top-left of an e.w by e.h box. The view starts at the world
			// offset and spans the offscreen size.
			if (osd && (e.x > ox + width || (e.x + e.w) < ox || e.y > oy + height || (e.y + e.h) < oy)) {
				ler.Add (e);
			}



		}
	}
}
