/*
 * Draws the player as a 32x32 sprite centred on its position, relative to the world scroll,
 * advancing the animation every 3 draws. Nothing is drawn while collected, and every other draw is
 * skipped while invulnerable.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace PlatformerPrototype
{
	public class PlayerRenderer : Renderer
	{
		int frame = 0;
		public PlayerRenderer () :
			base ()
		{
		}

		public void draw (Entity e, World w)
		{
			if (e.collected)
				return;
			frame++;
			if (e.invunerable > 0 && frame % 2 == 0) {
			} else {
				int ex = (int)e.x - 16  - w.xoffset;
				int ey = (int)e.y - 16 -  w.yoffset;
				// The y bounds run from 16 * (tile_h - 2) - ey to 16 * tile_h - ey, which is 32
				// pixels.
				RawSpriteTile srt = new RawSpriteTile (
									new TRS (
										new Bounds2 (new Sce.PlayStation.Core.Vector2 (ex, (16 * ( AppMain.tile_h - 2)) - ey), new Vector2 (ex + 32, (16 * AppMain.tile_h) - ey))
								), new Vector2i (e.tilex + e.frame / 3, (31 - e.tiley)), false, false);
				if (e.faceLeft)
					srt.FlipU = true;
				if(e.yflip)
					srt.FlipV = true;
				w.spriteList.Sprites.Add (srt);
				e.frame++;
				// With frameMax 2, e.frame cycles 0..5 over columns tilex and tilex + 1.
				if (e.frame == e.frameMax * 3)
					e.frame = 0;
			}

		}
	}
}
