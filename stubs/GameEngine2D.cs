// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.GameEngine2D): scenes hold nodes and nothing
// is drawn; Director.Render prints the text of the running scene's labels when it changes.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	/// <summary>
	/// Scenes keep their children as a plain list that Director.Render scans each frame. Only Label
	/// nodes leave a trace, and tile lists just hold the sprites the game fills in.
	/// </summary>
	public class Node
	{
		public List<Node> Children = new List<Node>();

		/// <summary>
		/// The order is dropped: GameEngine2D draws children by it, but here the list keeps only
		/// the order of the calls.
		/// </summary>
		public void AddChild(Node child, int order) {
			Children.Add(child);
		}

		public void RemoveAllChildren(bool cleanup) {
			Children.Clear();
		}
	}

	public class Scene : Node
	{
	}

	public class Label : Node
	{
		public string Text;
		public Vector2 Position;
		public Vector4 Color;

		public Label(string text, FontMap map) {
			Text = text;
		}
	}

	public class CharData
	{
		public Vector2 PixelSize;
	}

	/// <summary>
	/// One glyph for each character of the set, as wide as the font draws it.
	/// </summary>
	public class FontMap
	{
		public Dictionary<char, CharData> CharSet = new Dictionary<char, CharData>();
		public float CharPixelHeight;
		public Texture2D Texture = new Texture2D();

		public FontMap(Font font, string charset, int fontsize) {
			CharPixelHeight = fontsize;
			foreach (char c in charset)
				CharSet[c] = new CharData { PixelSize = new Vector2(font.GetTextWidth(c.ToString()), fontsize) };
		}
	}

	public class TextureInfo
	{
		public Texture2D Texture;
		public Vector2i NumTiles;

		public TextureInfo(Texture2D texture, Vector2i numTiles) {
			Texture = texture;
			NumTiles = numTiles;
		}
	}

	public class GraphicsContextAlpha
	{
		public GraphicsContext Context = new GraphicsContext();
	}

	public class Director
	{
		public static Director Instance;

		public GraphicsContextAlpha GL = new GraphicsContextAlpha();
		public Scene CurrentScene;
		int frame;
		string shown;

		/// <summary>
		/// The game's first call: the host's folders are laid out here.
		/// </summary>
		public static void Initialize() {
			SystemEvents.Mount();
			Instance = new Director();
		}

		/// <summary>
		/// manualUpdate is ignored, while in GameEngine2D true leaves updating to the game's own
		/// calls.
		/// </summary>
		public void RunWithScene(Scene scene, bool manualUpdate) {
			CurrentScene = scene;
		}

		public void ReplaceScene(Scene scene) {
			CurrentScene = scene;
		}

		public void Update() {
		}

		/// <summary>
		/// Prints the frame number and the texts of the running scene's labels when they differ
		/// from the last ones printed.
		/// </summary>
		public void Render() {
			frame++;
			var texts = new List<string>();
			foreach (Node n in CurrentScene.Children)
				if (n is Label)
					texts.Add(((Label)n).Text);
			string text = string.Join(" | ", texts);
			if (text != shown)
				Console.WriteLine(frame + ": " + text);
			shown = text;
		}

		public void PostSwap() {
		}
	}
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	public class TRS
	{
		public Bounds2 Bounds;

		public TRS(Bounds2 bounds) {
			Bounds = bounds;
		}
	}

	public class RawSpriteTile
	{
		public TRS Quad;
		public Vector2i TileIndex2D;
		public bool FlipU, FlipV;

		public RawSpriteTile(TRS quad, Vector2i tileIndex, bool flipU, bool flipV) {
			Quad = quad;
			TileIndex2D = tileIndex;
			FlipU = flipU;
			FlipV = flipV;
		}
	}

	public class RawSpriteTileList : Node
	{
		public TextureInfo TextureInfo;
		public List<RawSpriteTile> Sprites = new List<RawSpriteTile>();

		public RawSpriteTileList(TextureInfo info) {
			TextureInfo = info;
		}
	}

	/// <summary>
	/// The pad as SystemEvents.CheckEvents last read it.
	/// </summary>
	public static class Input2
	{
		public struct ButtonState
		{
			public bool Down, Press, Release;

			internal ButtonState(GamePadButtons b) {
				var held = Core.Input.GamePad.held;
				var last = Core.Input.GamePad.last;
				Down = (held & b) != 0;
				Press = Down && (last & b) == 0;
				Release = !Down && (last & b) != 0;
			}
		}

		public class GamePad
		{
			public ButtonState Left { get { return new ButtonState(GamePadButtons.Left); } }
			public ButtonState Right { get { return new ButtonState(GamePadButtons.Right); } }
			public ButtonState Up { get { return new ButtonState(GamePadButtons.Up); } }
			public ButtonState Down { get { return new ButtonState(GamePadButtons.Down); } }
			public ButtonState Cross { get { return new ButtonState(GamePadButtons.Cross); } }
			public ButtonState Circle { get { return new ButtonState(GamePadButtons.Circle); } }
			public ButtonState Square { get { return new ButtonState(GamePadButtons.Square); } }
			public ButtonState Triangle { get { return new ButtonState(GamePadButtons.Triangle); } }
			public ButtonState L { get { return new ButtonState(GamePadButtons.L); } }
			public ButtonState R { get { return new ButtonState(GamePadButtons.R); } }
		}

		public static GamePad GamePad0 = new GamePad();
	}
}
