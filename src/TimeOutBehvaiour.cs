/*
 * Counts calls down from the given timeout, adding the entity to ler once when it reaches zero. It
 * sets flash for the final quarter.
 */
using System.Collections.Generic;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace PlatformerPrototype
{
	public class TimeOutBehvaiour : Behaviour
	{

		int timeout = 0;
		int flashFrom = 0;

		public TimeOutBehvaiour (int to) : base()
		{
			this.timeout = to;
			this.flashFrom = to / 4;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// The test is made before the decrement, so removal comes on call to + 1. Later calls
			// go negative and add nothing.
			if(timeout-- == 0){
				ler.Add(e);
			}
			
			// With to 100, flash starts on the 76th call.
			if(timeout < flashFrom){
				e.flash = true;
			}
		}
	}
}
