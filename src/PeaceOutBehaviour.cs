/*
 * Waits 60 calls, then shrinks e.w by a tenth, at least 1 per call. Once e.w is 0 or less it
 * sparks and adds the entity to ler.
 */
namespace PlatformerPrototype
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class PeaceOutBehaviour : Behaviour
	{
		int peace = 60;

		public PeaceOutBehaviour () :
			base ()
		{

		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			if (peace > 0) {
				peace--;
			} else {
				if (e.w > 0) {
					e.w -= Math.Max (e.w / 10, 1);
				} else {
					w.spark (e);
					ler.Add (e);
				}
			}
		}
	}
}
