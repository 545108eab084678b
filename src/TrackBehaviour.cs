/*
 * Eases an entity a fifth of the gap per call toward a fixed point or a followed entity, so that
 * its bottom edge e.y + e.h meets the target y. After trackTime calls it heads to 150 above the
 * target. Within 35 Manhattan of the point 132 above, it is added to ler and w.lickyOn is cleared.
 */
namespace PlatformerPrototype
{
	using System;
	using System.Collections.Generic;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;

	public class TrackBehaviour : Behaviour
	{
		private Entity cb;
		private float ttx, tty;
		int trackTime = 150;
		public bool offset = false;

		public TrackBehaviour (float x, float y, int track) : base()
		{
			cb = null;
			ttx = x;
			tty = y;
			trackTime = track;
		}

		public TrackBehaviour (Entity e, int track) : base()
		{
			cb = e;
			trackTime = track;
		}

		static float approach (float lfrom, float lto)
		{
			return (lfrom - lto) / 5f;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			float lx, ly;
			if (cb == null) {
				lx = ttx;
				ly = tty;
			} else {
				lx = cb.x;
				ly = cb.y;
			}

			// A trackTime of -1 tracks forever. A value of 0 goes straight to leaving.
			if (trackTime > 0 || trackTime == -1) {
				// offset aims 32 pixels to the right of the target.
				if (offset) {
					e.x += approach (lx + 32, e.x);
					e.y += approach (ly, e.y + e.h);
				} else {
					e.x += approach (lx, e.x);
					e.y += approach (ly, e.y + e.h);
				}
				if (trackTime > 0)
					trackTime--;

			} else {
				e.x += approach (lx, e.x);
				// e.y settles at ly - 150, 18 from the check point, so the distance test is
				// eventually met.
				e.y += approach (ly, e.y + 150);
				int dist = (int)(Math.Abs (e.x - lx) + Math.Abs (e.y - (ly - 132)));
				if (dist < 35) {
					ler.Add (e);
					w.lickyOn = false;
				}
			}
		}
	}
}
