/*
 * Holds the live state of one platformer level and runs its frame loop. loadLevel opens a map and
 * starts its music, then sets clearAndSpawn. On the next call, update empties the entity lists and
 * asks AppMain to repopulate them instead of running a normal frame. The many small spawner
 * methods each build one Entity, or a burst of them, with a position, velocity, sprite tile,
 * behaviours and a lifetime. Most of them queue the result in a toBeAddedTo list, which update
 * merges into the live lists after every list has been updated. All of them share the one Random
 * in r.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using TiledMax;
using Sce.PlayStation.HighLevel.GameEngine2D;
using System.Diagnostics;
using Sce.PlayStation.Core.Environment;

namespace PlatformerPrototype {
    /// <summary>
    /// Shared mutable game state: AppMain, the behaviours and the entities read and write these
    /// public fields directly.
    /// </summary>
    public class World {
        /// <summary>
        /// Replaced by a fresh, already running Stopwatch on every respawn pass of update, so it
        /// measures time since the level was last reset.
        /// </summary>
        public Stopwatch levelTimer;

        /// <summary>
        /// Exit position; exitDoor places its door at (endx, endy - 16).
        /// </summary>
        public int endx;
        public int endy;
        public int startx;
        public int starty;

        public float ghost_x;
        public float ghost_y;
        public float ghost_xv;
        public float ghost_yv;

        /// <summary>
        /// Persistent progress. update resets guns and lives on every respawn, shoot scales bullets
        /// by guns, and loadLevel saves it when entering the hub or a generated level.
        /// </summary>
        public GameState gameState;

        public TextureInfo sprites;

        /// <summary>
        /// The current map, replaced wholesale by loadLevel; written as this.level there because
        /// that method's parameter shares the name.
        /// </summary>
        public TiledMax.Map level;
        public RawSpriteTileList spriteList;
        public RawSpriteTileList background;
        public RawSpriteTileList tiles;

        /// <summary>
        /// Input flags, refreshed at the start of each normal frame. left, right and fire reflect
        /// buttons held down, while jump, jumpRelease, grav and shift hold only on the frame the
        /// button changes.
        /// </summary>
        public bool left = false;
        public bool right = false;
        public bool jump = false;
        public bool jumpRelease = false;
        public bool fire = false;
        public bool shift = false;
        public bool grav = false;

        public int xoffset = 0;
        public int yoffset = 0;

        public Entity player;

        public int sdCount = 0;
        public int sdCollected = 0;
        public int baloonCount = 0;
        public int baloonCollected = 0;

        public long time = 0;
        public Stopwatch st;
        public int currentLevelNumber = -1;

        public bool lickyOn = false;
        public bool countdown = false;

        /// <summary>
        /// Unseeded generator used for effects and dialog suggestions; generated levels build their
        /// own Random from the stored seed so their layout repeats.
        /// </summary>
        public Random r = new Random();
        /// <summary>
        /// Grows by 0.2 per update and is reset to 0 by loadLevel.
        /// </summary>
        public float floater = 0f;

        /// <summary>
        /// Decays by one per update and is clamped to 10; shoot adds 2 per shot.
        /// </summary>
        public int thunder = 0;
        public int delay = 0;

        /// <summary>
        /// Pending list: spawners add here during a frame, and update moves the contents into guys
        /// after all lists have been updated.
        /// </summary>
        public List<Entity> toBeAddedToGuys = new List<Entity>();
        /// <summary>
        /// Live lists, each passed to Entity.updateAll once per frame. Only guys, inert and bullets
        /// have pending lists; collectables, canBeStoodOn and blades are filled directly.
        /// </summary>
        public List<Entity> guys = new List<Entity>();
        public List<Entity> toBeAddedToInert = new List<Entity>();
        public List<Entity> inert = new List<Entity>();
        public List<Entity> collectables = new List<Entity>();
        public List<Entity> bullets = new List<Entity>();
        public List<Entity> toBeAddedToBullets = new List<Entity>();
        public List<Entity> canBeStoodOn = new List<Entity>();
        public List<Entity> blades = new List<Entity>();

        /// <summary>
        /// Starts true so the first update call performs a full spawn before any normal frame runs.
        /// </summary>
        public bool clearAndSpawn = true;
        public bool newHigh = false;
        public Entity touchBlock = null;


        public Entity boss = null;
        public bool justBeatPar = false;

		/// <summary>
		/// -1 means no seed has been chosen yet. Once set, levels 21 and 22 reuse it without asking
		/// again, rebuilding the same layout.
		/// </summary>
		public int lastRandom = -1;
		public string lastRandomString = null;

        /// <summary>
        /// Toggles between 0 and 1 each time level 23 is requested, selecting which model loadLevel
        /// creates.
        /// </summary>
        public int face = 0;
        /// <summary>
        /// Guards faceAppear so only one face is on screen at a time; loadLevel clears it.
        /// </summary>
        public bool faceShowing = false;

		public World() {

		}

        /// <summary>
        /// Returns true on a respawn frame, when no input or entity update happens, and false on a
        /// normal frame.
        /// </summary>
        public bool update() {
            // Decrement before clamping. For example, 12 after several shots becomes 11 and is
            // then clamped to 10.
            if (thunder > 0) thunder--;
            if (thunder > 10) thunder = 10;
            floater += 0.2f;
            // Respawn pass requested by loadLevel. The live lists are emptied before AppMain
            // refills them, so nothing from the previous map survives.
            if (clearAndSpawn) {
                AppMain.showText("");
                clearAndSpawn = false;
                collectables.Clear();
                guys.Clear();
                inert.Clear();
                bullets.Clear();
                canBeStoodOn.Clear();
                blades.Clear();
                AppMain.makeMonsters(this);
                AppMain.makeCollectables(this);
                // The player is added after makeMonsters and makeCollectables, so it sits after
                // the monsters in guys. Its motion and hook state are cleared so it does not carry
                // speed into the new map.
                guys.Add(AppMain.player);
                AppMain.player.collected = false;
                AppMain.player.xv = 0;
                AppMain.player.yv = 0;
                AppMain.player.yflip = false;
                AppMain.player.hookOn = false;
                AppMain.player.hookFired = false;

                gameState.guns = 0;
                gameState.lives = 4;

                // Hub (-1) shows the first-visit line until level 0's completion flag is set.
                // After that it shows one of 20 consecutive wisecrack entries, picked by adding
                // r.Next(20) to HUB_WISE_CRACK. Level 1 shows the tutorial line.
                if (currentLevelNumber == -1 && !gameState.levelData[0, GameState.HAS_COMPLETED]) {
                    faceAppear(player, I18N.getString(I18N.HUB_FIRST_TIME), false);
                } else if (currentLevelNumber == -1){
                    faceAppear(player, I18N.getString(I18N.HUB_WISE_CRACK + r.Next(20)), false);
                } else if (currentLevelNumber == 1) faceAppear(player, I18N.getString(I18N.TUTORIAL), false);
                levelTimer = new Stopwatch();
                levelTimer.Start();
                // Every positive level number, generated levels 21 and 22 included, starts frozen
                // behind a countdown; the hub and level 0 start unfrozen.
                if (currentLevelNumber > 0) {
                    countdown = true;
                    player.freeze = true;
                } else {
                    countdown = false;
                    player.freeze = false;
                }
                return true;
            }
            left = Input2.GamePad0.Left.Down;
            right = Input2.GamePad0.Right.Down;
            jump = Input2.GamePad0.Cross.Press;
            jumpRelease = Input2.GamePad0.Cross.Release;
            fire = Input2.GamePad0.Square.Down || Input2.GamePad0.R.Down;
            grav = Input2.GamePad0.Triangle.Press;
            shift = Input2.GamePad0.Circle.Press || Input2.GamePad0.L.Press;

            // Each list is updated in turn, guys first. Spawns made during these passes land in
            // the pending lists, so a new entity is first updated on the next frame.
            Entity.updateAll(guys, this);
            Entity.updateAll(inert, this);
            Entity.updateAll(bullets, this);
            Entity.updateAll(collectables, this);
            Entity.updateAll(canBeStoodOn, this);
            Entity.updateAll(blades, this);


            // The pending lists are merged and then emptied, so each spawned entity is added
            // exactly once.
            guys.AddRange(toBeAddedToGuys);
            inert.AddRange(toBeAddedToInert);
            bullets.AddRange(toBeAddedToBullets);

            toBeAddedToGuys.Clear();
            toBeAddedToBullets.Clear();
            toBeAddedToInert.Clear();

            return false;
        }
		/// <summary>
		/// Switches to a level number: -1 is the hub, 21 and 22 are generated from a seed, 23 is
		/// treated as the hub after toggling the face model, and any other number opens a numbered
		/// map file. The map is swapped now, but entities are only respawned on the next update.
		/// </summary>
		public void loadLevel(int level) {
			// The stored seed is kept unless a new one is typed below.
			var seed = lastRandom;
			// Level 23 is turned into -1 here, so everything below treats it exactly as the hub.
			if (level == 23) {
				level = -1;
                face++;
                if (face == 2) face = 0;
                switch (face) {
                    case 0:
                        AppMain.gbm = new GModel.Model("rom");
                        break;
                    case 1:
                        AppMain.gbm = new GModel.Model("psp");
                        break;
                }
			}
			// First visit to a generated level. An 8-letter suggestion is built from r.Next(26) +
			// 65, giving capitals A to Z.
			if ((level == 21 || level == 22) && (lastRandom == -1)) {
				string offered = "";
				for (int i = 0; i < 8; i++) {
					offered += (char) (r.Next(26) + 65);
				}
				TextInputDialog dialog = new TextInputDialog();
				dialog.Text = offered;
				dialog.Mode = TextInputMode.Url;
				dialog.Open();
				// The dialog does not block, so this loop keeps pumping system events and
				// rendering frames until the user closes it.
				while (dialog.State != CommonDialogState.Finished) {
					SystemEvents.CheckEvents();
					Director.Instance.Update();
					Director.Instance.Render();
					Director.Instance.GL.Context.SwapBuffers();
					Director.Instance.PostSwap();
				}
				// A cancelled dialog returns before any level state is touched, so the current
				// level keeps running and lastRandom stays -1.
				if (dialog.Result != CommonDialogResult.OK) {
					return;
				}
				// Input is cut to 32 characters, then every character that is not a letter or
				// digit is dropped. For example "AB-12 x" becomes "AB12x". The string's hash
				// becomes the seed.
				lastRandomString = dialog.Text.Substring(0, Math.Min(dialog.Text.Length, 32));
				string builder = "";
				for (int i = 0; i < lastRandomString.Length; i++) {
					if (char.IsLetterOrDigit(lastRandomString[i]))
						builder += lastRandomString[i];
				}
				lastRandomString = builder;
				seed = lastRandomString.GetHashCode();
				lastRandom = seed;
			}
            // Common reset for every level. The old music is stopped and disposed before
            // drawLoadingComplete runs, and every branch below creates a new Bgm and player.
            floater = 0;
            boss = null;
            player.faceLeft = false;
            faceShowing = false;
            currentLevelNumber = level;
            AppMain.bgmPlayer.Stop();
            AppMain.bgmPlayer.Dispose();
            AppMain.bgm.Dispose();
            AppMain.drawLoadingComplete(this, AppMain.th);
            // Hub: progress is saved each time it is entered, and it uses the stage-select map
            // with track 04.
            if (level == -1) {
                AppMain.saveState(gameState);
                AppMain.bgm = new Sce.PlayStation.Core.Audio.Bgm("Application/resources/sounds/bgm04.mp3");
                AppMain.bgmPlayer = AppMain.bgm.CreatePlayer();
                AppMain.bgmPlayer.Loop = true;
                this.level = Map.Open("/Application/resources/stageselect.tmx");
                AppMain.setVolume();
                AppMain.bgmPlayer.Play();
            } else if (level == 21) {
                // Seeded generator, so the same seed always picks the same slices and the same
                // extra cells.
                var random = new Random(seed);
                AppMain.drawBuilding(this);
                AppMain.saveState(gameState);
                AppMain.bgm = new Sce.PlayStation.Core.Audio.Bgm("Application/resources/sounds/bgm01.mp3");
                AppMain.bgmPlayer = AppMain.bgm.CreatePlayer();
                AppMain.bgmPlayer.Loop = true;
                AppMain.drawBuilding(this);
                this.level = Map.Open("/Application/resources/levels/empty.tmx");
                AppMain.drawBuilding(this);
                // Builds a tall level from 27 random slices. Each is burned at row offset i * 28
                // (28, 56, ..., 756) and chosen from files 01 to 30, zero-padded, so j = 7 opens
                // slice07.tmx.
                for (int i = 1; i < 28; i++) {
                    var j = random.Next(30) + 1;
                    var map = Map.Open("/Application/resources/levels/slice" + (j < 10 ? "0" : "") + j + ".tmx");
                    
                    this.level.burn(i * 28, map);
                    AppMain.drawBuilding(this);
                }
                // Writes 50 cells of layer 6 to tile 9 at random positions, with the first index
                // below 60 and the second below 800. Repeats are possible.
                for (int i = 0; i < 50; i++) {
                    this.level.Layers[6].Data[random.Next(60), random.Next(800)] = 9;
                }


                AppMain.setVolume();
                AppMain.bgmPlayer.Play();

            } else if (level == 22) {
				var random = new Random(seed);
				AppMain.drawBuilding(this);
				AppMain.saveState(gameState);
				AppMain.bgm = new Sce.PlayStation.Core.Audio.Bgm("Application/resources/sounds/bgm01.mp3");
				AppMain.bgmPlayer = AppMain.bgm.CreatePlayer();
				AppMain.bgmPlayer.Loop = true;
				AppMain.drawBuilding(this);
				this.level = Map.Open("/Application/resources/levels/512.tmx");
				AppMain.drawBuilding(this);
				// Generated level 22: a 128 by 128 RandomBackground, built from the seeded
				// generator, is burned into the 512 template map.
				var rb = new RandomBackground(128, 128, random);
				AppMain.drawBuilding(this);
				this.level.burn(rb);



				AppMain.setVolume();
				AppMain.bgmPlayer.Play();
			} else {
				// Numbered levels cycle through four tracks by level % 4 + 1, so level 5 plays
				// bgm02 and level 3 plays bgm04. The map name is zero-padded: level 7 opens
				// level07.tmx. Unlike the hub and generated levels, this branch does not save
				// state.
				AppMain.bgm = new Sce.PlayStation.Core.Audio.Bgm("Application/resources/sounds/bgm0" + ((level % 4) + 1) + ".mp3");
                AppMain.bgmPlayer = AppMain.bgm.CreatePlayer();
                AppMain.bgmPlayer.Loop = true;
                this.level = Map.Open("/Application/resources/levels/level" + (level < 10 ? "0" : "") + level + ".tmx");
                AppMain.setVolume();
                AppMain.bgmPlayer.Play();
            }

            // Entities are not rebuilt here; the next update call sees this flag and respawns them
            // for the new map.
            clearAndSpawn = true;
            AppMain.transition();

        }

        /// <summary>
        /// Small puff at the given entity. The sideways speed is a fifth of the entity's own plus
        /// the difference of two values in [0, 6), so the spread is about ±6 and centred near 0.
        /// The vertical speed lies between -9 and -3.
        /// </summary>
        public void dust(Entity player) {
            var smoke = new Entity(16, 16);
            smoke.x = player.x;
            smoke.y = player.y;
            smoke.xv = ((player.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
            smoke.yv = -((float)r.NextDouble() * 6) - 3;
            smoke.tiley = 1;
            smoke.tilex = 13;
            smoke.addBehaviour(new BounceBehaviour(4));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(80));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Same motion as dust, but with tile 14 on row 1 and a 100-tick life.
        /// </summary>
        public void grass(Entity player) {
            var smoke = new Entity(16, 16);
            smoke.x = player.x;
            smoke.y = player.y ;
            smoke.xv = ((player.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
            smoke.yv = -((float)r.NextDouble() * 6) - 3;
            smoke.tiley = 1;
            smoke.tilex = 14;
            smoke.addBehaviour(new BounceBehaviour(4));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(100));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Same motion as grass, drawn from row 2 of the sheet.
        /// </summary>
        public void leaf(Entity player) {
            var smoke = new Entity(16, 16);
            smoke.x = player.x;
            smoke.y = player.y;
            smoke.xv = ((player.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
            smoke.yv = -((float)r.NextDouble() * 6) - 3;
            smoke.tiley = 2;
            smoke.tilex = 14;
            smoke.addBehaviour(new BounceBehaviour(4));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(100));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Starts at a random x across the offscreen width and the given entity's height. It picks
        /// its tile from a 64 by 64 range of the sheet and lives 300 ticks.
        /// </summary>
        public void fallLeaf(Entity player) {
            var smoke = new Entity(16, 16);
            smoke.x = r.Next(AppMain.offscreenWidth);
            smoke.y = player.y;
            smoke.xv = ((player.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
            smoke.yv = ((float)r.NextDouble() * 3);
            smoke.tiley = r.Next(64);
            smoke.tilex = r.Next(64);
            smoke.addBehaviour(new VeclocityBehaviour(false, true));
            smoke.addBehaviour(new DriftBehaviour(true));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(300));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Very short-lived beam piece, lasting 3 ticks. xv = r.Next(3) - 2 gives -2 to 0, and yv
        /// gives -4 to -2.
        /// </summary>
        public void lazerfire(int x, int y) {
            var beam = new Entity(16, 16);
            beam.x = x;
            beam.y = y;
            beam.xv = r.Next(3) - 2;
            beam.yv = -r.Next(3) - 2;
            beam.tiley = 21;
            beam.tilex = 6;
			beam.addBehaviour(new VeclocityBehaviour(true, true));
            beam.addRenderer(new SmallSpriteRenderer());
            beam.addBehaviour(new TimeOutBehvaiour(3));
            toBeAddedToInert.Add(beam);
        }

        /// <summary>
        /// Burst of 16 dust-like particles, each randomly drawn with tile 10 or tile 11.
        /// </summary>
        public void spark(Entity player) {
            for (int i = 0; i < 16; i++) {
                var smoke = new Entity(16, 16);
                smoke.x = player.x;
                smoke.y = player.y;
                smoke.xv = ((player.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
                smoke.yv = -((float)r.NextDouble() * 6) - 3;
                smoke.tiley = 1;
                smoke.tilex = 10 + ((r.NextDouble() > 0.5) ?0:1);
                smoke.addBehaviour(new BounceBehaviour(4));
                smoke.addRenderer(new SmallSpriteRenderer());
                smoke.addBehaviour(new TimeOutBehvaiour(100));
                toBeAddedToInert.Add(smoke);
            }
        }
        public void bling(Entity player) {
            var smoke = new Entity(16, 16);
            smoke.x = player.x;
            smoke.y = player.y;
            // r.Next(-1, 1) excludes its upper bound, so each offset is only -1 or 0.
            smoke.xv = ((player.xv / 5) + r.Next(-1, 1));
            smoke.yv = ((player.yv / 5) + r.Next(-1, 1));
            smoke.tiley = 1;
            smoke.tilex = 10 + ((r.NextDouble() > 0.5) ? 0:1);
            smoke.addBehaviour(new VeclocityBehaviour(true, true));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(10));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Starts within 16 pixels either side of the entity. It drifts sideways at the caller's xv
        /// plus up to ±0.5 and rises at 5 to 9 pixels per tick.
        /// </summary>
        public void blingUp(Entity player, int xv) {
            var smoke = new Entity(16, 16);
            smoke.x = player.x - 16 + r.Next(32);
            smoke.y = player.y;
            smoke.xv = (((float)r.NextDouble() - 0.5f) + xv);
            smoke.yv = -(5 +  r.Next(5));
            smoke.tiley = 1;
            smoke.tilex = 10 + r.Next(2);
            smoke.addBehaviour(new VeclocityBehaviour(true, true));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(10));
            toBeAddedToInert.Add(smoke);
        }

        /// <summary>
        /// Afterimage shifted sideways by i pixels, with a fixed 15-tick life and invulnerability.
        /// </summary>
        public void ghostPlayerAt(Entity player, int i) {
            var ghost = new Entity(32, 32);
            ghost.x = player.x + i;
            ghost.y = player.y;
            ghost.tiley = 4;
            ghost.tilex = 1;
            ghost.frameMax = 1;
            ghost.invunerable = 15;
            ghost.faceLeft = !player.faceLeft;
            ghost.yflip = player.yflip;
            ghost.addBehaviour(new TimeOutBehvaiour(15));
            ghost.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(ghost);
        }
        /// <summary>
        /// Afterimage at the player's position, where i is both its lifetime and its
        /// invulnerability count.
        /// </summary>
        public void ghostPlayer(Entity player, int i) {
            var ghost = new Entity(32, 32);
            ghost.x = player.x;
            ghost.y = player.y;
            ghost.tiley = 4;
            ghost.tilex =1;
            ghost.frameMax = 1;
            ghost.invunerable = i;
            ghost.faceLeft = !player.faceLeft;
            ghost.yflip = player.yflip;
            ghost.addBehaviour(new TimeOutBehvaiour(i));
            ghost.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(ghost);
        }

        /// <summary>
        /// Collectable dropped from the entity. It goes straight into collectables rather than a
        /// pending list, and expires after 300 ticks if not picked up.
        /// </summary>
        public void crackedHeart(Entity player) {
            var heart = new Entity(32, 32);
            heart.x = player.x - 16;
            heart.y = player.y;
            heart.xv = ((float)r.NextDouble() * 8) - ((float)r.NextDouble() * 8);
            heart.yv = -8;
            heart.tiley = 2;
            heart.tilex = 8;
            heart.frameMax = 1;
            heart.invunerable = 30;
            heart.collectValue = CollectsBehaviour.COLLECT_CRACKED_HEART;
            heart.addBehaviour(new BounceBehaviour(32));
            heart.addRenderer(new AnimatedSpriteRenderer());
            heart.addBehaviour(new TimeOutBehvaiour(300));
            collectables.Add(heart);
        }
        /// <summary>
        /// Collectable gun pickup with a 4-frame animation; like crackedHeart it is added directly
        /// to collectables.
        /// </summary>
        public void gunDrop(Entity player) {
            var gun = new Entity(32, 32);
            gun.x = player.x - 16;
            gun.y = player.y;
            gun.xv = ((float)r.NextDouble() * 8) - ((float)r.NextDouble() * 8);
            gun.yv = -8;
            gun.tiley = 9;
            gun.tilex = 0;
            gun.frameMax = 4;
            gun.collectValue = CollectsBehaviour.COLLECT_GUN;
            gun.addBehaviour(new BounceBehaviour(32));
            gun.addRenderer(new AnimatedSpriteRenderer());
            gun.addBehaviour(new TimeOutBehvaiour(300));
            collectables.Add(gun);
        }

        /// <summary>
        /// Two decorative pieces with the same sprite. The second is mirrored through faceLeft and
        /// uses BounceBehaviour(32) instead of 16.
        /// </summary>
        public void brokenHeart(Entity player) {
            var bheart = new Entity(32, 32);
            bheart.x = player.x;
            bheart.y = player.y;
            bheart.xv = ((float)r.NextDouble() * 8) - ((float)r.NextDouble() * 8);
            bheart.yv = -((float)r.NextDouble() * 6) - 3;
            bheart.tiley = 2;
            bheart.tilex = 9;
            bheart.frameMax = 1;
            bheart.addBehaviour(new BounceBehaviour(16));
            bheart.addRenderer(new AnimatedSpriteRenderer());
            bheart.addBehaviour(new TimeOutBehvaiour(100));
            toBeAddedToInert.Add(bheart);
            bheart = new Entity(32, 32);
            bheart.x = player.x;
            bheart.y = player.y;
            bheart.xv = ((float)r.NextDouble() * 8) - ((float)r.NextDouble() * 8);
            bheart.yv = -((float)r.NextDouble() * 6) - 3;
            bheart.tiley = 2;
            bheart.tilex = 9;
            bheart.frameMax = 1;
            bheart.faceLeft = ! bheart.faceLeft;
            bheart.addBehaviour(new BounceBehaviour(32));
            bheart.addRenderer(new AnimatedSpriteRenderer());
            bheart.addBehaviour(new TimeOutBehvaiour(100));
            toBeAddedToInert.Add(bheart);
        }

        /// <summary>
        /// Puff where a bullet hit a wall, kicked back against the bullet's travel at a fifth of
        /// its speed.
        /// </summary>
        public void wallHit(Entity bullet) {
            var dust = new Entity(16, 16);
            dust.x = bullet.x;
            dust.y = bullet.y;
            // x is nudged by x % 16 depending on travel direction. Moving right from x = 37 gives
            // 32, while moving left gives 42.
            if (bullet.xv > 0)
                dust.x -=  bullet.x % 16;
            else
                dust.x +=  bullet.x % 16;
            // One coin flip picks both the taller hop (3 more upward speed) and tile 13 instead of
            // tile 10.
            bool b = r.NextDouble() > 0.5;
            dust.xv = ((bullet.xv/5) * -1);
            dust.yv = -((float)r.NextDouble() * 6) - 3 - (b ? 3: 0);
            dust.tiley = 1;
            dust.tilex = 10 + (b ? 3:0);
            dust.addBehaviour(new BounceBehaviour(4));
            dust.addRenderer(new SmallSpriteRenderer());
            dust.addBehaviour(new TimeOutBehvaiour(40));
            toBeAddedToInert.Add(dust);
        }
        public void dammage(Entity bullet) {
            var dust = new Entity(16, 16);
            dust.x = bullet.x;
            dust.y = bullet.y;
            dust.xv = (float)(r.NextDouble() * 8 - r.NextDouble() * 8);
            dust.yv = -((float)r.NextDouble() * 6) - 3;
            dust.tiley = 1;
            dust.tilex = 12;
            dust.addBehaviour(new BounceBehaviour(4));
            dust.addRenderer(new SmallSpriteRenderer());
            dust.addBehaviour(new TimeOutBehvaiour(80));
            toBeAddedToInert.Add(dust);
        }
        /// <summary>
        /// Enemy shot, spawned into guys. Atan2 takes dx first, so the angle is measured from the y
        /// axis, and sin gives x while cos gives y. A target straight along x gives xv 6, yv 0. A
        /// diagonal gives 0.707 * 6 = 4.24, which the int cast cuts to 4 on each axis.
        /// </summary>
        public void badFire(Entity shooter, Entity at) {
            AppMain.badshoot.Play();
            var bullet = new Entity(8, 8);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
			float angle;
            if (at != null) {
                angle = (float)Math.Atan2(at.x - shooter.x, at.y - shooter.y);
                bullet.xv = (int)(Math.Sin(angle) * 6);
                bullet.yv = (int)(Math.Cos(angle) * 6);
            } else {
                // With no target the shot only gets a horizontal speed, taken from the shooter's
                // facing.
                bullet.xv = shooter.faceLeft ? -6 : 6;
            }
            bullet.tiley = 5;
            bullet.tilex = 7;
            bullet.frameMax = 1;
            // The second VeclocityBehaviour argument is true only while no boss is set.
            bullet.addBehaviour(new VeclocityBehaviour(false, boss == null));
            bullet.addBehaviour(new DiesOnGroundBehaviour());
            bullet.addBehaviour(new SparkleBehaviour(2, 0));
	                // Drawn at 32 by 32 although the entity's box is 8 by 8.
	                var renderer = new     AnimatedSpriteRenderer();
                renderer.render_h = 32;
                renderer.render_w = 32;
                renderer.useRenderWidth = true;
            bullet.addRenderer(renderer);
            bullet.addBehaviour(new TimeOutBehvaiour(120));
            toBeAddedToGuys.Add(bullet);
        }
        /// <summary>
        /// Aimed like badFire but at speed 10. It has 10 health and can be shot down; the left
        /// argument is passed straight to ShootFacesAtPlayerBehvaiour. It times out after 11 ticks.
        /// </summary>
        public void badFace(Entity shooter, Entity at, int left) {
			var bullet = new Entity(26, 26);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
			if (at != null) {
                var angle = (float)Math.Atan2(at.x - shooter.x, at.y - shooter.y);
                bullet.xv = (int)(Math.Sin(angle) * 10);
                bullet.yv = (int)(Math.Cos(angle) * 10);
            } else {
                bullet.xv = shooter.faceLeft ? -6 : 6;
            }
            bullet.tilex = -1;
            bullet.health = 10f;
            bullet.addBehaviour(new VeclocityBehaviour(true, false));
            bullet.addBehaviour(new ShootFacesAtPlayerBehvaiour(10, 0, true, left));
            bullet.addBehaviour(new DiesOnGroundBehaviour());
            bullet.addBehaviour(new SparkleBehaviour(2,0));
            bullet.addBehaviour(new TimeOutBehvaiour(11));
            bullet.addBehaviour(new IsHurtByBulletsBehaviour(true));
            toBeAddedToGuys.Add(bullet);
        }

        public void badBomb(Entity shooter, bool bounce) {
            var bullet = new Entity(8, 8);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
			// r.Next(-4, 4) gives -4 to 3, since the upper bound is excluded.
			bullet.xv = r.Next(-4, 4);
            bullet.tiley = 5;
            bullet.tilex = 7;
            bullet.frameMax = 1;
            bullet.addBehaviour(new VeclocityBehaviour(false, true));
            if (bounce) bullet.addBehaviour(new BounceBehaviour(8));
            bullet.addBehaviour(new DiesOnGroundBehaviour());
            bullet.addBehaviour(new SparkleBehaviour(2, 0));
            var renderer = new AnimatedSpriteRenderer();
            renderer.render_h = 32;
            renderer.render_w = 32;
            renderer.useRenderWidth = true;
            bullet.addRenderer(renderer);
            bullet.addBehaviour(new TimeOutBehvaiour(120));
            toBeAddedToGuys.Add(bullet);
        }
        /// <summary>
        /// Unlike badBomb, no renderer or DiesOnGroundBehaviour is attached; tilex is set to -2.
        /// </summary>
        public void badCyclone(Entity shooter, bool bounce) {
			AppMain.sawblade.Play();
			var bullet = new Entity(8, 8);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
			bullet.xv = r.Next(-4, 4);
            bullet.tilex = -2;
            bullet.frameMax = 1;
            bullet.addBehaviour(new VeclocityBehaviour(false, false));
            if (bounce) bullet.addBehaviour(new BounceBehaviour(8));
            bullet.addBehaviour(new SparkleBehaviour(2, 0));
            bullet.addBehaviour(new TimeOutBehvaiour(120));
            toBeAddedToGuys.Add(bullet);
        }
        /// <summary>
        /// Returns the bare entity, already queued in toBeAddedToGuys, so the caller attaches its
        /// behaviours and renderer before the next merge.
        /// </summary>
        public Entity badFist(Entity shooter, bool bounce) {
			var bullet = new Entity(8, 8);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
			bullet.tilex = -1;
            bullet.frameMax = 1;
            toBeAddedToGuys.Add(bullet);
            return bullet;
        }
        /// <summary>
        /// Ring of 10 enemy shots, spaced 2π/10 apart (36°) at speed 8. i = 0 gives xv 0, yv 8.
        /// They go into guys, so they stay dangerous.
        /// </summary>
        public void superDeath(Entity shooter) {
            
            AppMain.explode.Play();
            int sets = 10;
            for (int i = 0; i < sets; i++) {
                var bullet = new Entity(8, 8);
                bullet.x = shooter.x;
                bullet.y = shooter.y;
				float angle = (float)Math.PI * 2 * i / sets;
                bullet.xv = (float)Math.Sin(angle)* 8;
                bullet.yv = (float)Math.Cos(angle) * 8;
                bullet.tiley = 5;
                bullet.tilex = 7;
                bullet.frameMax = 1;
                bullet.addBehaviour(new VeclocityBehaviour(false, false));
                bullet.addBehaviour(new DiesOnGroundBehaviour());
                bullet.addBehaviour(new SparkleBehaviour(2, 0));
                var renderer = new     AnimatedSpriteRenderer();
                renderer.render_h = 32;
                renderer.render_w = 32;
                renderer.useRenderWidth = true;
                bullet.addRenderer(renderer);
                bullet.addBehaviour(new TimeOutBehvaiour(120));
                toBeAddedToGuys.Add(bullet);
            }
        }
        /// <summary>
        /// Ring of 20 shots, 18° apart, queued as inert. They have no DiesOnGroundBehaviour and
        /// vanish after 18 ticks.
        /// </summary>
        public void superDeathSm(Entity shooter) {
            
            int sets = 20;
            for (int i = 0; i < sets; i++) {
                var bullet = new Entity(8, 8);
                bullet.x = shooter.x;
                bullet.y = shooter.y;
                float angle = (float)Math.PI * 2 * i / sets;
                bullet.xv = (float)Math.Sin(angle) * 8;
                bullet.yv = (float)Math.Cos(angle) * 8;
                bullet.tiley = 5;
                bullet.tilex = 7;
                bullet.frameMax = 1;
                bullet.addBehaviour(new VeclocityBehaviour(false, true));
                bullet.addBehaviour(new SparkleBehaviour(2, 0));
                bullet.addBehaviour(new TimeOutBehvaiour(18));
                toBeAddedToInert.Add(bullet);
            }
        }
        public void balls(Entity shooter) {
            var bullet = new Entity(8, 8);
            bullet.x = shooter.x;
            bullet.y = shooter.y;
            // NextDouble is used directly as radians, so the angle is 0 to about 57°. That gives
            // xv between 0 and 6.7 and yv between 4.3 and 8.
            double angle = r.NextDouble();
            bullet.xv = (float)Math.Sin(angle) * 8;
            bullet.yv = (float)Math.Cos(angle) * 8;
            bullet.tiley = 5;
            bullet.tilex = 7;
            bullet.frameMax = 1;
            bullet.addBehaviour(new VeclocityBehaviour(false, true));
            bullet.addBehaviour(new DiesOnGroundBehaviour());
            bullet.addBehaviour(new SparkleBehaviour(2, 0));
            var renderer = new AnimatedSpriteRenderer();
            renderer.render_h = 32;
            renderer.render_w = 32;
            renderer.useRenderWidth = true;
            bullet.addRenderer(renderer);
            bullet.addBehaviour(new TimeOutBehvaiour(120));
            toBeAddedToInert.Add(bullet);
        }
        /// <summary>
        /// Breaks any entity into four pieces. For the player it also resets the sprite column and
        /// detaches the hook.
        /// </summary>
        public void dead(Entity monster) {
            if (monster == player) {
                player.tilex = 0;
                player.hookOn = false;
                player.hookFired = false;
            }
            for (int i = 0; i < 4; i++) {
                var debris = new Entity(16, 16);
                debris.x = monster.x;
                debris.y = monster.y;
                debris.xv = (float)(r.NextDouble() * 8 - r.NextDouble() * 8);
                debris.yv = -((float)r.NextDouble() * 3) - 6;
                // Pieces use the small-sprite sheet at double the entity's tile coordinates plus
                // (i % 2, i / 2). For example tilex 3, tiley 4 yields (6,8), (7,8), (6,9) and
                // (7,9).
                debris.tiley = monster.tiley * 2 +(i/2);
                debris.tilex = monster.tilex * 2 + (i%2);
                debris.addBehaviour(new BounceBehaviour(16));
                debris.addRenderer(new SmallSpriteRenderer());
                debris.addBehaviour(new TimeOutBehvaiour(80));
                debris.addBehaviour(new CorruptBehaviour());
                toBeAddedToInert.Add(debris);
            }
        }

        /// <summary>
        /// Flash at a random point inside the entity's box, from x - w/2 up to just under x + w/2.
        /// </summary>
        public void hurtFlashR(Entity player) {
            var flash = new Entity(64, 64);
            flash.x = player.x - player.w / 2  + r.Next(player.w);
            flash.y = player.y - player.h / 2  + r.Next(player.h);
            flash.tiley = 3;
            flash.tilex = 7;
            flash.frameMax = 4;
            flash.addRenderer(new AnimatedSpriteRenderer(1));
            flash.addBehaviour(new TimeOutBehvaiour(4));
            toBeAddedToInert.Add(flash);
        }
        /// <summary>
        /// Flash offset by 0 to 7 pixels right and down from the entity's position.
        /// </summary>
        public void hurtFlash(Entity player) {
            var flash = new Entity(64, 64);
            flash.x = player.x + r.Next(8);
            flash.y = player.y + r.Next(8);
            flash.tiley = 3;
            flash.tilex = 7;
            flash.frameMax = 4;
            flash.addRenderer(new AnimatedSpriteRenderer(1));
            flash.addBehaviour(new TimeOutBehvaiour(4));
            toBeAddedToInert.Add(flash);
        }
        /// <summary>
        /// Reads the Up button itself, matching the check in shoot. It sits 32 pixels above the
        /// player when up is held, or 32 to the facing side otherwise, and moves at the player's
        /// velocity for its 4 ticks.
        /// </summary>
        public void muzzle(Entity player) {
            var flash = new Entity(64, 64);
            var up = Input2.GamePad0.Up.Down;
            if (up) {
                flash.x = player.x;
                flash.y = player.y - 32;
            } else {
                flash.x = player.x + (player.faceLeft ? -32 : 32);
                flash.y = player.y + 3;
            }
            flash.faceLeft = player.faceLeft;
            flash.tiley = 3;
            flash.tilex = 7;
            flash.frameMax = 4;
            flash.xv = player.xv;
            flash.yv = player.yv;
            flash.addBehaviour(new VeclocityBehaviour(false, true));
            flash.addRenderer(new AnimatedSpriteRenderer(1));
            flash.addBehaviour(new TimeOutBehvaiour(4));
            toBeAddedToInert.Add(flash);
        }
        /// <summary>
        /// Player shot with a muzzle flash and sound panned toward the facing side. Holding Up
        /// fires straight up at speed 32 with slight sideways jitter; otherwise the shot goes
        /// sideways at 32.
        /// </summary>
        public void shoot(Entity player) {
			thunder += 2;
            var up = Input2.GamePad0.Up.Down;
                muzzle(player);
                AppMain.shoot.Pan = player.faceLeft ? -0.5f : 0.5f;
                AppMain.shoot.Play();
                var bullet = new Entity(16, 16);
                bullet.x = player.x + (player.faceLeft ? -16 : 16);
                bullet.y = player.y + 3;
                if (up) {
                    bullet.y -= 16;
                    bullet.yv = -32;
                    bullet.xv = (float)r.NextDouble() - (float)r.NextDouble();
                } else {
                    bullet.xv = player.faceLeft ? -32 : 32;
                    bullet.yv = (float)r.NextDouble() - (float)r.NextDouble();
                }
                bullet.faceLeft = player.faceLeft;
                bullet.tiley = 1 + (up ? 1 : 0);
                bullet.tilex = 9;
                // Each gun level adds 8 to both sides of the box and 20 damage. With guns = 2 a
                // sideways shot is 80 by 48 and deals 60.
                bullet.w = ((up ? 32 : 64)) + gameState.guns * 8;
                bullet.h = ((up ? 64 : 32)) + gameState.guns * 8;
                bullet.dammage = 20 + 20*gameState.guns;
                bullet.addBehaviour(new VeclocityBehaviour(false, true));
                bullet.addBehaviour(new BulletBehaviour());
                bullet.addRenderer(new SmallSpriteRenderer());
                bullet.addBehaviour(new TimeOutBehvaiour(80));
                bullet.addBehaviour(new CorruptBehaviour());
                toBeAddedToBullets.Add(bullet);
                // While hooked, each shot pushes the player 2 against the facing direction.
                if (player.hookOn)
                    player.xv += player.faceLeft ? 2 : -2;
        }

        /// <summary>
        /// Walking enemy with 30 health that can be shot. frameMax is set twice, and the later
        /// value of 2 is the one kept.
        /// </summary>
        public void spawnWalker(Entity spawner) {
            var guy = new Entity(8, 8);
            guy.x = spawner.x;
            guy.y = spawner.y;
            var renderer = new AnimatedSpriteRenderer();
            renderer.useRenderWidth = true;
            renderer.render_h = 32;
            renderer.render_w = 32;
            guy.addRenderer(renderer);
            guy.frameMax = 1;
            guy.tiley = 20;
            guy.tilex = 0;
            guy.frameMax = 2;
            guy.health = 30;
            guy.addBehaviour(new PlatformCrawlerBehaviour(false, true));
            guy.addBehaviour(new IsHurtByBulletsBehaviour());
            guy.addBehaviour(new CorruptBehaviour());
            toBeAddedToGuys.Add(guy);
        }

        /// <summary>
        /// Only one is created while lickyOn stays true; the flag is set below, after queuing.
        /// </summary>
        public void licky(Entity player) {
            if (lickyOn) return;
            var red = new Entity(32, 32);
            red.x = player.x;
            red.y = player.y - 132;
            red.tiley = 5;
            red.tilex = 9;
            red.frameMax = 2;
            red.addBehaviour(new TrackBehaviour(player.x, player.y, 80));
            red.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(red);
            lickyOn = true;
        }
		/// <summary>
		/// Door at the level end whose behaviour loads level -1, the hub.
		/// </summary>
		public void exitDoor() {
			var door = new Entity(64, 64);
			door.x = endx;
			door.y = endy - 16;
			door.tiley = 3;
			door.tilex = 4;
			door.frameMax = 2;
			door.addBehaviour(new LoadsLevelBehaviour(-1));
			door.addRenderer(new AnimatedSpriteRenderer());
			toBeAddedToInert.Add(door);
		}
		/// <summary>
		/// Badge 48 pixels above the door; baloonCompleted and parCompleted put theirs 48 pixels to
		/// the left and right.
		/// </summary>
		public void levelCompleted(Entity door) {
            var badge = new Entity(32, 32);
            badge.x = door.x ;
            badge.y = door.y - 32-16;
            badge.tiley = 3;
            badge.tilex = 11;
            badge.frameMax = 1;
            badge.faceLeft = true;
            badge.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(badge);
        }
        public void baloonCompleted(Entity door) {
            var badge = new Entity(32, 32);
            badge.x = door.x - 32 - 16;
            badge.y = door.y ;
            badge.tiley = 5;
            badge.tilex = 8;
            badge.frameMax = 1;
            badge.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(badge);
        }
        public void parCompleted(Entity door) {
            var badge = new Entity(32, 32);
            badge.x = door.x + 32 + 16;
            badge.y = door.y;
            badge.tiley = 5;
            badge.tilex = 11;
            badge.frameMax = 1;
            badge.addRenderer(new AnimatedSpriteRenderer());
            toBeAddedToInert.Add(badge);
        }

        public void lickspittle(Entity e) {
            var smoke = new Entity(16, 16);
            smoke.x = e.x;
            smoke.y = e.y;
            smoke.xv = ((e.xv / 5) + ((float)r.NextDouble() * 6f) - ((float)r.NextDouble() * 6f));
            smoke.yv = -((float)r.NextDouble() * 6) - 3;
            smoke.tiley = 11;
            smoke.tilex = 22;
            smoke.addBehaviour(new BounceBehaviour(4));
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(100));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Picks a random point inside e's box and snaps it to the centre of its 16-pixel cell: 37
        /// becomes 32, then 40. C# % keeps the sign, so -5 becomes 0 and then 8. With farther set,
        /// the piece gets a CorruptBehaviour with creap enabled.
        /// </summary>
        public void corrupt(Entity e, bool farther) {
            var smoke = new Entity(16, 16);
            smoke.x = e.x  - e.w / 2 + r.Next(e.w);
            smoke.y = e.y - e.h / 2 + r.Next(e.h);
            smoke.x -= smoke.x % 16;
            smoke.y -= smoke.y % 16;
            smoke.x += 8;
            smoke.y += 8;
            smoke.tiley =  6 + r.Next(4);
            smoke.tilex = 2 + r.Next(5);
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(20));
            if (farther) {
                var cb = new CorruptBehaviour();
                cb.creap = true;
                smoke.addBehaviour(cb);
            }
            toBeAddedToInert.Add(smoke);
        }
        public void corruptFarther(Entity e) {
            var smoke = new Entity(16, 16);
            // r.Next(-1, 2) gives -1, 0 or 1, so the piece lands in one of the nine cells around
            // e, including its own. Unlike corrupt, it is not snapped to the grid.
            smoke.x = e.x + 16 * r.Next(-1, 2);
            smoke.y = e.y + 16 * r.Next(-1, 2);
            smoke.tiley = 6 + r.Next(4);
            smoke.tilex = 2 + r.Next(5);
            smoke.addRenderer(new SmallSpriteRenderer());
            smoke.addBehaviour(new TimeOutBehvaiour(120));
            toBeAddedToInert.Add(smoke);
        }
        /// <summary>
        /// Shows the text s in a face that follows the player. The call is skipped entirely while
        /// another face is showing; holdPlayer is passed to FaceAppearBehaviour.
        /// </summary>
        public void faceAppear(Entity player, string s, bool holdPlayer) {
            if (faceShowing) return;
            faceShowing = true;
            var face = new Entity(0, 64);
            face.addRenderer(new AnimatedSpriteRenderer());
            face.addBehaviour(new TrackBehaviour(player, -1));
			face.addBehaviour(new FaceAppearBehaviour(holdPlayer));
            face.x = player.x;
            face.y = player.y;
            face.frameMax = 1;
            face.tiley = 4;
            face.tilex = 5;
            face.s = s;
            toBeAddedToInert.Add(face);
        }
    }
}
