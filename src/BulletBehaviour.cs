/*
 * Once a bullet's centre lies in a solid layer-3 tile, adds it to ler, spawns four wall-hit
 * effects, plays the hit sound and adds 5 to w.thunder.
 */
using System.Collections.Generic;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace PlatformerPrototype
{
	public class BulletBehaviour : Behaviour
	{
		public BulletBehaviour () :
			base ()
		{
			
		}

		static bool isSolid (float x, float y, World w)
		{
			return w.level.getTileId ((int)x / 16, (int)y / 16, 3) != 0;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			if (isSolid(e.x, e.y, w)) {
					ler.Add (e);
					w.wallHit (e);
					w.wallHit (e);
					w.wallHit (e);
					w.wallHit (e);
					AppMain.hit.Play ();
				w.thunder += 5;
				}
			}
	}
}
