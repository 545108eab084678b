// Stand-in for the PSM SDK (Sce.PlayStation.Core.Imaging): a fixed-width font that measures text.
namespace Sce.PlayStation.Core.Imaging
{
	public enum FontAlias { System }

	public enum FontStyle { Bold }

	public class Font
	{
		public int Size;

		public Font(FontAlias alias, int size, FontStyle style) {
			Size = size;
		}

		/// <summary>
		/// Every glyph is half the font size wide.
		/// </summary>
		public int GetTextWidth(string text) {
			return text.Length * Size / 2;
		}
	}
}
