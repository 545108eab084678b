using System;
using System.IO;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using GModel;

namespace PlatformerPrototype {
	/// <summary>
	/// The program's start: builds the world, the player and the scene, then runs one frame for
	/// each pass of the loop, and shows the menu screens.
	/// </summary>
	public class AppMain {
		public const int offscreenWidth = 480;
		public const int offscreenHeight = 272;
		/// <summary>
		/// Screen height in 16-pixel tiles.
		/// </summary>
		public const int tile_h = offscreenHeight / 16;

		public static World world;
		public static Entity player;
		public static Model gbm;
		public static Bgm bgm;
		public static BgmPlayer bgmPlayer;
		public static float musicVolume = 1f;
		public static TextHandler th;
		public static Scene scene;
		/// <summary>
		/// The scene the menu screens are shown in.
		/// </summary>
		public static Scene layout;
		public static SoundPlayer anger, badshoot, death_1, death_2, door, dropheart, explode, face, gulp, hardland,
			hit, jump, licky, missile, orbget, pop, preptodie, sawblade, shoot, softland;

		static string text = "";
		static int countdownFrames;
		static int transitionFrames;
		static FSQ fsq;
		static SmokeTrail trail;
		static NetworkTools net;
		static Entity ghost = new Entity(32, 32);

		/// <summary>
		/// Screen pixels, bottom up, for the effects drawn over the game.
		/// </summary>
		static Matrix4 screenMatrix = Matrix4.Ortho(0, offscreenWidth, 0, offscreenHeight, -1, 1);
		/// <summary>
		/// The handheld's 960x544 face with the game screen in its middle.
		/// </summary>
		static Matrix4 frameMatrix = Matrix4.Ortho(-offscreenWidth / 2, offscreenWidth * 3 / 2, -offscreenHeight / 2, offscreenHeight * 3 / 2, -1000, 1000);

		public static void Main(string[] args) {
			Initialize();
			while (true) {
				SystemEvents.CheckEvents();
				Update();
				Render();
			}
		}

		public static void Initialize() {
			Director.Initialize();
			scene = new Scene();
			layout = new Scene();
			Director.Instance.RunWithScene(scene, true);
			th = new TextHandler("system", 16);
			anger = sound("anger"); badshoot = sound("badshoot"); death_1 = sound("death_1"); death_2 = sound("death_2");
			door = sound("door"); dropheart = sound("dropheart"); explode = sound("explode"); face = sound("face");
			gulp = sound("gulp"); hardland = sound("hardland"); hit = sound("hit"); jump = sound("jump");
			licky = sound("licky"); missile = sound("missile"); orbget = sound("orbget"); pop = sound("pop");
			preptodie = sound("preptodie"); sawblade = sound("sawblade"); shoot = sound("shoot"); softland = sound("softland");

			world = new World();
			world.gameState = loadState(0);
			// The sheet is 32 sprites of 32 pixels square, or 64 tiles of 16.
			var sheet = new Texture2D("/Application/resources/sprites.png", false);
			world.sprites = new TextureInfo(sheet, new Vector2i(32, 32));
			world.spriteList = new RawSpriteTileList(world.sprites);
			world.tiles = new RawSpriteTileList(new TextureInfo(sheet, new Vector2i(64, 64)));
			world.background = new RawSpriteTileList(world.tiles.TextureInfo);

			player = new Entity(32, 32);
			player.frameMax = 1;
			player.addBehaviour(new PlatformerBehaviour());
			player.addBehaviour(new CollectsBehaviour());
			player.addBehaviour(new IsHurtByGuysBehaviour());
			player.addRenderer(new PlayerRenderer());
			world.player = player;

			gbm = new Model("rom");
			fsq = new FSQ();
			trail = new SmokeTrail(8);
			// One socket for the whole run, however often the game is set up.
			if (net == null)
				net = new NetworkTools();
			bgm = new Bgm("/Application/resources/sounds/bgm04.mp3");
			bgmPlayer = bgm.CreatePlayer();
			world.loadLevel(-1);
		}

		static SoundPlayer sound(string name) {
			return new Sound("/Application/resources/sounds/" + name + ".wav").CreatePlayer();
		}

		/// <summary>
		/// Runs the world, then moves the camera, the countdown and the ghost.
		/// </summary>
		public static void Update() {
			if (world.update() && world.countdown)
				countdownFrames = 180;
			if (world.countdown && --countdownFrames <= 0) {
				world.countdown = false;
				player.freeze = false;
			}
			// The camera keeps the player in the middle but stays inside the map.
			world.xoffset = Math.Max(0, Math.Min((int)player.x - offscreenWidth / 2, world.level.Width * 16 - offscreenWidth));
			world.yoffset = Math.Max(0, Math.Min((int)player.y - offscreenHeight / 2, world.level.Height * 16 - offscreenHeight));
			if (world.thunder > 0) {
				world.xoffset += world.r.Next(-world.thunder, world.thunder + 1);
				world.yoffset += world.r.Next(-world.thunder, world.thunder + 1);
			}

			net.sendMessage(world);
			net.checkForMessages(world);
			// Between packets the ghost goes on at its last speed.
			world.ghost_x += world.ghost_xv;
			world.ghost_y += world.ghost_yv;
			ghost.x = world.ghost_x;
			ghost.y = world.ghost_y;
			world.ghostPlayer(ghost, 1);
		}

		/// <summary>
		/// Draws the map, every entity list, the text, the handheld, the smoke trail and the
		/// transition, then shows the frame.
		/// </summary>
		public static void Render() {
			scene.RemoveAllChildren(true);
			world.background.Sprites.Clear();
			world.tiles.Sprites.Clear();
			world.spriteList.Sprites.Clear();
			scene.AddChild(world.background, 0);
			scene.AddChild(world.tiles, 1);
			scene.AddChild(world.spriteList, 1);

			for (int layer = 0; layer < 5; layer++)
				for (int y = world.yoffset / 16; y <= (world.yoffset + offscreenHeight) / 16; y++)
					for (int x = world.xoffset / 16; x <= (world.xoffset + offscreenWidth) / 16; x++) {
						int id = world.level.getTileId(x, y, layer);
						if (id == 0) continue;
						int ex = x * 16 - world.xoffset;
						int ey = y * 16 - world.yoffset;
						world.background.Sprites.Add(new RawSpriteTile(new TRS(new Bounds2(new Vector2(ex, 16 * tile_h - ey - 16), new Vector2(ex + 16, 16 * tile_h - ey))),
							new Vector2i((id - 1) % 64, 63 - (id - 1) / 64), false, false));
					}
			Entity.drawAll(world.canBeStoodOn, world);
			Entity.drawAll(world.inert, world);
			Entity.drawAll(world.collectables, world);
			Entity.drawAll(world.guys, world);
			Entity.drawAll(world.bullets, world);

			if (world.countdown)
				th.drawCenter("" + (countdownFrames / 60 + 1), offscreenWidth / 2, offscreenHeight / 2, Vector4.One, scene);
			if (text != "")
				th.drawCenter(text, offscreenWidth / 2, offscreenHeight - 32, Vector4.One, scene);

			var gl = Director.Instance.GL.Context;
			trail.addPoint(player.x - world.xoffset, 16 * tile_h - (player.y - world.yoffset));
			trail.draw(gl, screenMatrix);
			gbm.draw(gl, frameMatrix, true);
			if (transitionFrames > 0)
				fsq.draw(gl, transitionFrames--, screenMatrix);
			showFrame();
		}

		static void showFrame() {
			Director.Instance.Update();
			Director.Instance.Render();
			Director.Instance.GL.Context.SwapBuffers();
			Director.Instance.PostSwap();
		}

		/// <summary>
		/// The line of speech shown under the game; "" shows none.
		/// </summary>
		public static void showText(string s) {
			text = s;
		}

		public static void setVolume() {
			bgmPlayer.Volume = musicVolume;
		}

		/// <summary>
		/// Starts the full-screen effect, drawn over the next 30 frames.
		/// </summary>
		public static void transition() {
			transitionFrames = 30;
		}

		public static void drawLoadingComplete(World w, TextHandler th) {
			drawMessage(I18N.getString(I18N.LOADING));
		}

		public static void drawBuilding(World w) {
			drawMessage(I18N.getString(I18N.BUILDING));
		}

		static void drawMessage(string s) {
			scene.RemoveAllChildren(true);
			th.drawCenter(s, offscreenWidth / 2, offscreenHeight / 2, Vector4.One, scene);
			showFrame();
		}

		static string savePath(int number) {
			return "/Documents/save" + number + ".dat";
		}

		public static void saveState(GameState gs) {
			using (var bw = new BinaryWriter(File.Create(savePath(gs.stateNumber)))) {
				bw.Write(gs.guns);
				bw.Write(gs.lives);
				bw.Write(gs.intro);
				bw.Write(gs.hasGun);
				bw.Write(gs.lastLevel);
				for (int i = 0; i < 20; i++)
					for (int j = 0; j < 3; j++) {
						bw.Write(gs.levelData[i, j]);
						bw.Write(gs.levelTimes[i, j]);
					}
			}
		}

		/// <summary>
		/// The saved state of that number, or a new one when there is no save.
		/// </summary>
		public static GameState loadState(int number) {
			var gs = new GameState(number);
			if (!File.Exists(savePath(number)))
				return gs;
			using (var br = new BinaryReader(File.OpenRead(savePath(number)))) {
				gs.guns = br.ReadInt32();
				gs.lives = br.ReadInt32();
				gs.intro = br.ReadBoolean();
				gs.hasGun = br.ReadBoolean();
				gs.lastLevel = br.ReadInt32();
				for (int i = 0; i < 20; i++)
					for (int j = 0; j < 3; j++) {
						gs.levelData[i, j] = br.ReadBoolean();
						gs.levelTimes[i, j] = br.ReadInt64();
					}
			}
			return gs;
		}

		/// <summary>
		/// A w by h entity standing on the bottom of tile (x, y), as its map mark is placed.
		/// </summary>
		static Entity make(int w, int h, int x, int y, int tilex, int tiley, int frameMax) {
			var e = new Entity(w, h);
			e.x = x * 16 + 8;
			e.y = (y + 1) * 16 - h / 2;
			e.tilex = tilex;
			e.tiley = tiley;
			e.frameMax = frameMax;
			return e;
		}

		/// <summary>
		/// Layer 5, items and marks, one recipe an id:
		///   1 the player's start (startx, starty)
		///   2 the end mark, where exitDoor puts the exit (endx, endy)
		///   3 cart, COLLECT_SD, counted into sdCount
		///   4 page, COLLECT_BALLOON, counted into baloonCount
		///   5 heart, 6 orb, 7 gun
		///   101 to 123 the stage-select door to stage id - 100, with its name and times
		/// Items bob until they are taken.
		/// </summary>
		public static void makeCollectables(World w) {
			w.sdCount = w.sdCollected = w.baloonCount = w.baloonCollected = 0;
			Entity lastDoor = null;
			var l = w.level;
			for (int y = 0; y < l.Height; y++)
				for (int x = 0; x < l.Width; x++) {
					int id = l.getTileId(x, y, 5);
					if (id == 0) continue;
					if (id == 1) {
						player.x = w.startx = x * 16 + 8;
						player.y = w.starty = y * 16;
					} else if (id == 2) {
						w.endx = x * 16 + 8;
						w.endy = y * 16;
					} else if (id > 100) {
						int level = id - 100;
						var door = make(64, 64, x, y, 4, 3, 2);
						door.addBehaviour(new LoadsLevelBehaviour(level));
						door.addRenderer(new AnimatedSpriteRenderer());
						door.addRenderer(new LevelTimesRenderer(level > 20 ? level : level - 1));
						w.inert.Add(door);
						if (level <= 20) {
							if (w.gameState.levelData[level - 1, GameState.HAS_COMPLETED]) w.levelCompleted(door);
							if (w.gameState.levelData[level - 1, GameState.HAS_ALL_PAGES]) w.baloonCompleted(door);
							if (w.gameState.levelData[level - 1, GameState.HAS_BEAT_PAR]) w.parCompleted(door);
						}
						if (level == w.gameState.lastLevel) lastDoor = door;
					} else {
						var item = make(32, 32, x, y, id, 2, 1);
						item.collectValue = new int[] { 0, 0, 0, CollectsBehaviour.COLLECT_SD, CollectsBehaviour.COLLECT_BALLOON,
							CollectsBehaviour.COLLECT_HEART, CollectsBehaviour.COLLECT_ORB, CollectsBehaviour.COLLECT_GUN }[id];
						if (id == 3) w.sdCount++;
						if (id == 4) w.baloonCount++;
						item.addBehaviour(new BobBehaviour());
						item.addRenderer(new AnimatedSpriteRenderer());
						w.collectables.Add(item);
					}
				}
			if (w.currentLevelNumber == -1 && lastDoor != null) {
				player.x = w.startx = (int)lastDoor.x;
				player.y = w.starty = (int)lastDoor.y + 16;
			}
		}

		/// <summary>
		/// Layer 6, enemies, hazards and platforms, one recipe an id. Enemies join guys and are
		/// hurt by bullets:
		///   1 walker, 2 flyer, 3 jumper (PlatformCrawlerBehaviour)
		///   4 turret shooting at the player, 5 turret shooting two straight ahead
		///   6 bomber, 7 bomber whose bombs bounce (BombDropperBehaviour, flying)
		///   8 walker spawner (SpawnWalkersBehvaiour)
		///   9 floater (BobBehaviour, SparkleUpBehaviour): it may stand anywhere
		///  10 portal (PortalBehaviour)
		///  11 blob whose box pulses, 12 eye whose picture pulses (PulseBehaviour)
		/// Hazards join guys and take no hurt:
		///  13 blade (BladesBehaviour, hits within its disk; also in blades)
		///  14 thwomp, 15 laser down, 16 laser right, 17 fixed laser
		/// Platforms join canBeStoodOn:
		///  18 appearing block, 19 crumbling block that comes back, 20 one that does not
		/// Others join inert:
		///  21 jump pad up, 22 jump pad left, 23 jump pad right
		///  24 credits door (OpensCreditsBehaviour), 25 sign that goes away (PeaceOutBehaviour)
		/// Bosses join guys as World.boss:
		///  30 HeadBossCoreBehaviour, 31 HeadBossOneCoreBehaviour, 32 HeadBossMegaCoreBehaviour,
		///  33 HeadBossFinalCoreBehaviour, 34 HeadBossFinalCoreBehaviourExtra (with their slaves)
		/// </summary>
		public static void makeMonsters(World w) {
			var l = w.level;
			for (int y = 0; y < l.Height; y++)
				for (int x = 0; x < l.Width; x++) {
					int id = l.getTileId(x, y, 6);
					if (id == 0) continue;
					Entity e;
					if (id <= 12) {
						e = make(32, 32, x, y, 0, 19 + id, 2);
						e.health = 30;
						e.faceLeft = true;
						e.addRenderer(new AnimatedSpriteRenderer());
						e.addBehaviour(new IsHurtByBulletsBehaviour(id == 4 || id == 8 || id == 10));
						switch (id) {
						case 1: e.addBehaviour(new PlatformCrawlerBehaviour(false)); break;
						case 2: e.addBehaviour(new PlatformCrawlerBehaviour(true)); break;
						case 3: e.addBehaviour(new PlatformCrawlerBehaviour(false, true)); break;
						case 4: e.addBehaviour(new ShootAtPlayerBehvaiour(60, 0, true)); break;
						case 5:
							var straight = new ShootAtPlayerBehvaiour(90, 45, false);
							straight.number = 2;
							e.addBehaviour(straight);
							break;
						case 6:
						case 7:
							e.addBehaviour(new PlatformCrawlerBehaviour(true));
							e.addBehaviour(new BombDropperBehaviour(60, 0, id == 7));
							break;
						case 8:
							e.health = 100;
							e.addBehaviour(new SpawnWalkersBehvaiour(120, 0));
							break;
						case 9:
							e.addBehaviour(new BobBehaviour());
							e.addBehaviour(new SparkleUpBehaviour(10, 0, 0));
							break;
						case 10:
							e.w = e.h = 64;
							e.health = 100;
							e.addBehaviour(new PortalBehaviour(40, 0, false));
							break;
						case 11: e.addBehaviour(new PulseBehaviour(null, 32, 8, true, true)); break;
						case 12:
							var anim = new AnimatedSpriteRenderer();
							anim.useRenderWidth = true;
							e.eyes[0] = anim;
							e.addBehaviour(new PulseBehaviour(anim, 32, 8, true, true));
							break;
						}
						w.guys.Add(e);
					} else if (id <= 17) {
						e = make(16, 16, x, y, 6, 20, 1);
						e.addRenderer(new AnimatedSpriteRenderer());
						if (id == 13) {
							e.disk = true;
							e.addBehaviour(new BladesBehaviour());
							w.blades.Add(e);
						} else if (id == 14) {
							e.w = e.h = 32;
							e.y -= 8;
							e.addBehaviour(new ThwompBehaviour(8));
						} else if (id == 15) {
							e.h = 0;
							e.addBehaviour(new LazerBehaviour(4));
						} else if (id == 16) {
							e.w = 0;
							e.addBehaviour(new LazerBehaviourRight(4));
						} else {
							e.addBehaviour(new LazerPermBehaviour());
						}
						w.guys.Add(e);
					} else if (id <= 20) {
						e = make(32, 16, x, y, 0, 10, 1);
						e.addRenderer(new AnimatedSpriteRenderer());
						if (id == 18) e.addBehaviour(new AppearBlockBehaviour(0));
						else e.addBehaviour(id == 19 ? new CrumbleBlockBehaviour() : new CrumbleBlockBehaviour(true));
						w.canBeStoodOn.Add(e);
					} else if (id <= 25) {
						// The credits door is a door's size; the pads and the sign are flat.
						e = id == 24 ? make(64, 64, x, y, 4, 3, 2) : make(32, 16, x, y, 8, 10, 1);
						e.addRenderer(new AnimatedSpriteRenderer());
						if (id == 21) e.addBehaviour(new JumpPadBehaviour());
						if (id == 22 || id == 23) e.addBehaviour(new JumpPadBehaviour(id == 22));
						if (id == 24) e.addBehaviour(new OpensCreditsBehaviour());
						if (id == 25) e.addBehaviour(new PeaceOutBehaviour());
						w.inert.Add(e);
					} else {
						e = make(64, 64, x, y, 0, 12, 2);
						e.health = 1000;
						e.addRenderer(new AnimatedSpriteRenderer());
						e.addBehaviour(new IsHurtByBulletsBehaviour(true));
						Entity slave = make(32, 32, x, y, 2, 12, 1);
						slave.addRenderer(new AnimatedSpriteRenderer());
						if (id == 30) e.addBehaviour(new HeadBossCoreBehaviour());
						if (id == 31) e.addBehaviour(new HeadBossOneCoreBehaviour());
						if (id == 32) e.addBehaviour(new HeadBossMegaCoreBehaviour());
						if (id == 33) e.addBehaviour(new HeadBossFinalCoreBehaviour(slave));
						if (id == 34) e.addBehaviour(new HeadBossFinalCoreBehaviourExtra(slave));
						if (id >= 33) w.guys.Add(slave);
						w.guys.Add(e);
						w.boss = e;
					}
				}
		}

		/// <summary>
		/// Shows the lines in s, one frame for each input line, until Cross is pressed.
		/// </summary>
		static void showPage(Scene s, TextHandler th, params string[] lines) {
			lines = string.Join("\n", lines).Split('\n');
			Director.Instance.ReplaceScene(s);
			do {
				SystemEvents.CheckEvents();
				s.RemoveAllChildren(true);
				for (int i = 0; i < lines.Length; i++)
					th.drawCenter(lines[i], offscreenWidth / 2, 64 + i * 24, Vector4.One, s);
				showFrame();
			} while (!Input2.GamePad0.Cross.Press);
			Director.Instance.ReplaceScene(scene);
		}

		/// <summary>
		/// The stage's time and, for stages 1 to 20, whether it beat par; Cross ends it.
		/// </summary>
		public static void endofLevel(World w, Scene layout) {
			string par = "";
			if (w.currentLevelNumber <= 20)
				par = w.justBeatPar ? "Par beaten!" : "Par " + LevelTimesRenderer.timeString(GameState.parTimes[w.currentLevelNumber - 1]);
			showPage(layout, th, I18N.getString(I18N.LEVEL_COMPLETE), LevelTimesRenderer.timeString(w.levelTimer.ElapsedMilliseconds), par);
		}

		/// <summary>
		/// Up and Down choose, Cross takes the choice: retry loads the same stage again, quit
		/// loads stage select.
		/// </summary>
		public static void gameOverMenu(World w, Scene layout) {
			bool retry = true;
			Director.Instance.ReplaceScene(layout);
			do {
				SystemEvents.CheckEvents();
				if (Input2.GamePad0.Up.Press) retry = true;
				if (Input2.GamePad0.Down.Press) retry = false;
				layout.RemoveAllChildren(true);
				th.drawCenter((retry ? "> " : "") + I18N.getString(I18N.DEAD_RETRY), offscreenWidth / 2, 100, Vector4.One, layout);
				th.drawCenter((retry ? "" : "> ") + I18N.getString(I18N.DEAD_QUIT), offscreenWidth / 2, 124, Vector4.One, layout);
				showFrame();
			} while (!Input2.GamePad0.Cross.Press);
			Director.Instance.ReplaceScene(scene);
			w.loadLevel(retry ? w.currentLevelNumber : -1);
		}

		public static void runBossWin(World w, int n) {
			showPage(layout, th, I18N.getString(I18N.BOSS_PAGE_0 + n));
		}

		public static void runCredits(World w, Scene scene, TextHandler th) {
			showPage(scene, th, I18N.getString(I18N.CREDITS_TITLE), I18N.getString(I18N.CREDITS_CREDITS), I18N.getString(I18N.CREDITS_NAME));
			for (int i = I18N.CREDITS_PAGE_0; i < I18N.CREDITS_TITLE; i++)
				showPage(scene, th, I18N.getString(i));
		}
	}
}
