/*
 * Walks an entity back and forth at 2 pixels per call. It turns at walls and, unless it flies, at
 * ledges. A jumping crawler leaps with yv -10 after 200 calls, then every 100 calls after landing.
 */
namespace PlatformerPrototype
{
	using System.Collections.Generic;

	public class PlatformCrawlerBehaviour : Behaviour
	{
		int jumpCounter = 200;
		private bool flies;
		private bool jumps = false;
		bool left = false;
		bool jumping = false;
		/// <summary>
		/// Left true only by the two-argument constructor. No horizontal speed is set until the
		/// first landing clears it.
		/// </summary>
		bool firstfall = true;

		public PlatformCrawlerBehaviour (bool flies) : base()
		{
			this.flies = flies;
			jumping = false;
			firstfall = false;
		}

		public PlatformCrawlerBehaviour (bool flies, bool jumps) : base()
		{
			this.flies = flies;
			this.jumps = jumps;
			jumping = jumps;
		}

		static bool isSolid (float x, float y, World w)
		{
			// Probes one tile below the given point. After the shift, x below 16 or an original y
			// below 0 counts as solid.
			y += 16;
			if (x / 16 < 1 || y / 16 < 1)
				return true;
			return w.level.getTileId ((int)x / 16, (int)y / 16, 3) != 0;
		}

		static bool isOnGrass (float x, float y, World w)
		{
			y += 16;
			return w.level.getTileId ((int)x / 16, (int)(y - 8) / 16, 2) != 0;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			if (!firstfall) {
				if (left) {
					e.xv = -2;
					e.faceLeft = true;
				} else {
					e.xv = 2;
					e.faceLeft = false;
				}
			}
			if (jumps) {
				if (jumping) {
					// check going down
					if (e.yv < 10)
						e.yv += 0.5f;
					if (e.yv > 0 && isSolid (e.x, e.y, w)) {
						e.y -= e.y % 16;
						jumping = false;
						e.yv = 0;
					}
				} else {
					//check to jump
					jumpCounter--;
					if (jumpCounter <= 0) {
						e.yv = -10;
						jumpCounter = 100;
						jumping = true;
					}
				}
			}
			// Direction is not checked while airborne in a jump.
			if (!jumps || !jumping) {
				if (e.xv < 0) {
					// The y - 16 probe, shifted back to e.y, finds a wall ahead. The y + 2 probe
					// checks for floor ahead, and its absence means a ledge.
					if (isSolid (e.x - 15, e.y - 16, w))
						left = !left;
					else if (!flies && !isSolid(e.x - 15, e.y + 2, w))
						left = !left;
				}
				if (e.xv > 0) {
					if (isSolid (e.x + 15, e.y - 16, w))
						left = !left;
					else if (!flies && !isSolid(e.x + 15, e.y + 2, w))
						left = !left;
				}
			}

			
			e.x += e.xv;
			e.y += e.yv;
			// On landing, y snaps down to a multiple of 16.
			if (isSolid (e.x, e.y, w)) {
				e.y -= e.y % 16;
				firstfall = false;
			}
		}
	}
}
