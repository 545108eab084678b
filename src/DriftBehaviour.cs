/*
 * Wobbles an entity on a looping path driven by w.floater, with foffset as its own phase. It moves
 * up to 4 pixels sideways and 2 vertically per call, and can face the way it drifts.
 */
namespace PlatformerPrototype
{
	using System;
	using System.Collections.Generic;

	public class DriftBehaviour : Behaviour
	{

		static Random r = new Random ();
		bool flip = false;

		public DriftBehaviour (bool flip) :
			base ()
		{
			this.flip = flip;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			int dx = (int)(Math.Sin ((e.foffset + w.floater / 5f)) * 4f);
			e.x += dx;
			e.y += (int)(Math.Cos ((e.foffset + w.floater / 5f)) * 2f);
			if (flip)
				e.faceLeft = dx < 0;
		}
	}
}
