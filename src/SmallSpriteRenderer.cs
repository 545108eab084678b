/*
 * Draws an entity as an e.w by e.h sprite centred on its position, added to w.tiles, with sheet
 * rows counted from 63. It does not advance e.frame.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace PlatformerPrototype
{
	public class SmallSpriteRenderer : Renderer
	{
		int count = 0;
		public SmallSpriteRenderer ()
		{
		}

		


		public void draw (Entity e, World w)
		{


			// count only advances while flash is set. Counts 1 and 2 draw; counts 3 to 5 skip, and
			// 5 resets, so 2 of every 5 calls draw.
			if (e.flash && ++count > 2) {
				if (count == 5)
					count = 0;
				return;
			}

			int ex = (int)e.x - e.w / 2 - w.xoffset;
			int ey = (int)e.y - e.h / 2 - w.yoffset;
			RawSpriteTile srt = new RawSpriteTile (
									new TRS (
										new Bounds2 (new Sce.PlayStation.Core.Vector2 (ex, (16 * AppMain.tile_h) - ey - e.h), new Vector2 (ex + e.w, (16 * AppMain.tile_h) - ey))
								), new Vector2i (e.tilex + e.frame / 5, (63 - e.tiley)), false, false);
			if (!e.faceLeft)
				srt.FlipU = true;
			w.tiles.Sprites.Add (srt);
		}
	}
}
