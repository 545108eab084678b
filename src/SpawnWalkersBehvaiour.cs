/*
 * Spawns number walkers at the entity every rate-th call, but only while the world's guys list
 * holds fewer than 100 entries. At the cap the counter does not advance. Because the cap is
 * checked before a batch, a batch can push the total past 100 by up to number - 1.
 */
using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;


namespace PlatformerPrototype
{
	public class SpawnWalkersBehvaiour : Behaviour
	{
		private int rate, count;
		public int number = 1;
		
		public SpawnWalkersBehvaiour (int rate, int start)
		{
			this.rate = rate;
			this.count = start;
		}
		
		#region Behaviour implementation
		public void Perform (Entity e, World wo, List<Behaviour> lbr, List<Entity> ler)
		{
			if (wo.guys.Count < 100){		
				if (++count == rate) {
					count = 0;
					for (int i=0;i<number;i++) wo.spawnWalker(e);
				}
			}
		}
		#endregion
	}
}
