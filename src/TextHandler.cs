/*
 * Draws text as Labels added to a scene at layer 2, using a font map built from a fixed character
 * set in the system bold font. Callers give y top-down, and it becomes scene y through
 * offscreenHeight. Text can be anchored top-left, top-right or centre.
 */
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace PlatformerPrototype
{
	public class TextHandler
	{
		FontMap fm;
		Font f;
		public int height;
		public TextHandler (string name, int size)
		{
			height = size;
			f = new Font (FontAlias.System, height, FontStyle.Bold);

			// Only these characters get glyphs in the map.
			fm = new FontMap (f, "0123456789ABC△DEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz:[]{}/.,!?'-%>< \"@_&#", height);

			// Turns off texture filtering on the glyph texture.
			fm.Texture.SetFilter (TextureFilterMode.Disabled);

			f = new Font (FontAlias.System, height, FontStyle.Bold);

		}

		public void drawStringTopLeft (string s, int x, int y, Vector4 col, Scene scene)
		{
			Label la = new Label (s, fm);
			// With y 10 and height 20, the label sits at offscreenHeight - 30.
			la.Position = new Vector2 (x, AppMain.offscreenHeight - y - height);

			la.Color = col;
			scene.AddChild (la, 2);
		}

		public void drawStringTopRight (string s, int x, int y, Vector4 col, Scene scene)
		{
			Label la = new Label (s, fm);
			// Right alignment measures with the Font's own text width, not stringWidth.
			la.Position = new Vector2 (x - f.GetTextWidth (s), AppMain.offscreenHeight - y - height);

			la.Color = col;
			scene.AddChild (la, 2);
		}

		/// <summary>
		/// Sums each glyph's pixel width plus 1 per character.
		/// </summary>
		int stringWidth (string s)
		{
			int w = 0;
			foreach (char c in s) {
				w += (int)fm.CharSet [c].PixelSize.X + 1;
			}

			return w;
		}

		public void drawCenter (string s, int x, int y, Vector4 col, Scene scene)
		{
			Label la = new Label (s, fm);
			// Compared with drawStringTopLeft at the same y, the label sits one character height
			// higher in scene coordinates.
			la.Position = new Vector2 (x - stringWidth (s) / 2, AppMain.offscreenHeight
                                       - (y - fm.CharPixelHeight) - height);

			la.Color = col;
			scene.AddChild (la, 2);
		}
	}
}
