/*
 * Pulls a collected item toward the entity given at construction, covering a quarter of the gap
 * each call. e.w and e.h become the Manhattan distance capped at 32, so the item shrinks as it
 * closes in. Below 5 pixels it is added to ler.
 */
namespace PlatformerPrototype
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;
	
	public class CollectedBehaviour : Behaviour
	{
		private Entity cb;

		public CollectedBehaviour (Entity e) : base()
		{
			cb = e;
		}

		static float approach (float lfrom, float lto)
		{
			return (lfrom - lto) / 4f;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// With e.x 60 and the collector at 100, e.x becomes 70.
			e.x += approach (cb.x, e.x);
			e.y += approach (cb.y, e.y);
			int dist = (int)(Math.Abs (e.x - cb.x) + Math.Abs (e.y - cb.y));
			e.w = Math.Min(dist, 32);
			e.h = Math.Min(dist, 32);

			if(dist < 5){
				ler.Add(e);
			}

		}
	}
}
