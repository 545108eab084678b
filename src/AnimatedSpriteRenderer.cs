/*
 * Draws an entity as one sprite tile centred on its position, relative to the world scroll offset,
 * and advances the entity's animation. The box size is the entity's own e.w and e.h, or render_w
 * and render_h when useRenderWidth is set. While the entity is invulnerable, every second call
 * draws nothing, which makes it blink.
 */
namespace PlatformerPrototype
{
	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;

	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Graphics;

	public class AnimatedSpriteRenderer : Renderer
	{

		public bool useRenderWidth = false;
		public int render_w = 0, render_h = 0;

		/// <summary>
		/// Number of draw calls each animation frame is held. The sheet column is tilex + e.frame /
		/// frameo.
		/// </summary>
		public int frameo = 5;
		/// <summary>
		/// Counts calls on this renderer instance, not per entity, so the blink phase depends on
		/// every entity drawn through it.
		/// </summary>
		int frame = 0;

		public AnimatedSpriteRenderer () :
			base ()
		{

		}

		public AnimatedSpriteRenderer (int frameo)
		{
			this.frameo = frameo;
		}

		public void draw (Entity e, World wo)
		{

			frame++;

			if (e.invisible) {
				return;
			} else {

				if (e.invunerable > 0 && frame % 2 == 0)
					return;

				int ew, eh;
				if (useRenderWidth) {
					ew = render_w;
					eh = render_h;
				} else {
					ew = e.w;
					eh = e.h;
				}
				int ex = (int)e.x - wo.xoffset - ew / 2; 
				int ey = (int)e.y - wo.yoffset -  eh / 2;
				// The y bounds are flipped with 16 * tile_h because the world y grows downward and
				// the sprite bounds grow upward. Sheet rows are counted from 31.
				RawSpriteTile srt = new RawSpriteTile (
							new TRS (
								new Bounds2 (new Sce.PlayStation.Core.Vector2 (ex, (16 * AppMain.tile_h) - ey - eh), new Vector2 (ex + ew, (16 * AppMain.tile_h) - ey))
						), new Vector2i (e.tilex + e.frame / frameo, (31 - e.tiley)), false, false);
				if (!e.faceLeft)
					srt.FlipU = true;
				if (e.yflip)
					srt.FlipV = true;
				wo.spriteList.Sprites.Add (srt);

				e.frame++;
				// With frameMax 3 and frameo 5, e.frame cycles 0..14 and the column offset steps
				// 0, 1, 2.
				if (e.frame == e.frameMax * frameo)
					e.frame = 0;
			}
		}
	}
}
