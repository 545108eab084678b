/*
 * Drives the player each call from World input flags. It fires bullets on a cooldown, swings on a
 * grapple hook, accelerates and brakes sideways, and applies gravity, which reverses under yflip.
 * It resolves collisions against layer-3 tiles and entities in canBeStoodOn. Movement is applied
 * before the ground and wall checks, so the acceleration choices use onGround from the previous
 * call. Collisions and jumping run only when not yflipped.
 */
namespace PlatformerPrototype
{
	using System;
	using System.Collections.Generic;

	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.Core.Environment;

	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;

	public class PlatformerBehaviour : Behaviour
	{
		/// <summary>
		/// Shared 1x1 probe moved to each queried point to test intersection with standable
		/// entities.
		/// </summary>
		static Entity ch = new Entity (1, 1);
		
		public PlatformerBehaviour () :
			base ()
		{

		}

		static bool isSolid (float x, float y, World w)
		{
			return isSolid (x, y, false, w);
		}

		static bool isSolid (float x, float y, bool crumble, World w)
		{
			foreach (Entity ce in w.canBeStoodOn) {
				if (ce.invunerable > 0)
					continue;
				ch.x = (x / 16f) * 16f;
				ch.y = (y / 16f) * 16f;

				if (ce.instersects (ch)) {
					// Only the ground probes pass crumble, marking an entity that is stood on as
					// collected.
					if (crumble)
						ce.collected = true;
					return true;
				}
			}
			

			return w.level.getTileId ((int)x / 16, (int)y / 16, 3) != 0;
		}

		static bool isOnGrass (float x, float y, World w)
		{
			return w.level.getTileId ((int)x / 16, (int)(y - 8) / 16, 2) != 0;
		}

		int tick = 0;
		bool onGround = false;


		/// <summary>
		/// The frame resets only when the column changes, so a running animation is not restarted
		/// every call.
		/// </summary>
		public static void toAnimate (Entity e, int x, int max)
		{
			if (e.tilex == x)
				return;

			e.tilex = x;
			e.frameMax = max;
			e.frame = 0;
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			int jump = 12;
			int max = 7;
			float approach = 0.8f;

			
			if (e.freeze) {
				toAnimate (e, 2, 1);
				return;
			}
			if (e.collected)
				return;

			// shoot

			if (w.gameState.hasGun && w.fire && tick < 0) {
				// Fires when tick is below 0. With 0 guns it fires every 6 calls; with 2 guns,
				// every 4.
				tick = 5 - w.gameState.guns;
				w.shoot (e);
			}

			tick--;

			// grapple stuff
			Sce.PlayStation.Core.Vector2 cp = new Sce.PlayStation.Core.Vector2 (e.x, e.y);
			if (e.hookOn) {
				int leng = (int)e.alen;
				Sce.PlayStation.Core.Vector2 cc = new Sce.PlayStation.Core.Vector2 (e.xv, e.yv);
				Sce.PlayStation.Core.Vector2 ce = cp + cc;
				Sce.PlayStation.Core.Vector2 cf = new Sce.PlayStation.Core.Vector2 (e.hookx, e.hooky);
				Sce.PlayStation.Core.Vector2 cd = (ce - cf);

				// When the next position would pass the rope length, it is pulled back onto the
				// circle around the hook. Velocity becomes the move made. Hook at (0,0), length
				// 100, next (0,120) gives (0,100).
				if (cd.Length () > leng) {
					// set the velocty to go tangent
					Sce.PlayStation.Core.Vector2 posh = (cd.Normalize () * leng) + cf;
					e.x = posh.X;
					e.y = posh.Y;

					Sce.PlayStation.Core.Vector2 ie = (posh - cp);
					e.xv = ie.X;
					e.yv = ie.Y;
				}
			}

			e.x += e.xv;
			e.y += e.yv;

			// firing this thing

			if (w.shift) {
				e.hookFired = true;
				e.hookOn = false;
				e.hookx = e.x;
				e.hooky = e.y;
				AppMain.pop.Play();
			}

			// The hook tip probes up to 32 diagonal pixels per tick toward the up-forward corner,
			// forward being the way the player faces.
			// It gives up past 288 pixels and attaches at the first solid point. Very short ropes
			// are lengthened to 96.
			if (e.hookFired && !e.hookOn) {
				int line = 32;
				for (int i = 0; i < line; i++) {
					int f = e.faceLeft ? -i : i;
					e.alen = new Sce.PlayStation.Core.Vector2 (e.x, e.y).Distance (new Sce.PlayStation.Core.Vector2 (e.hookx + f, e.hooky - i));
					if (e.alen > 288) {
						e.hookFired = false;
					} else if (isSolid (e.hookx + f, e.hooky - i, w)) {
						e.hookx += f;
						e.hooky -= i;
						e.hookOn = true;
						AppMain.hit.Play();
						if (e.alen < 96)
							e.alen = 96;
						break;
					}
				}
				// After a miss, the tip moves 32 pixels up-forward so the next call probes
				// further.
				if (e.hookFired && !e.hookOn) {
					e.hookx += e.faceLeft ? -line : line;
					e.hooky -= line;
				}

			}

			// only grapple extend jump.
			if (e.hookOn && w.jump) {
				e.yv = -jump;
				AppMain.jump.Play ();
				e.hookVel = true;
				e.hookOn = false;
				e.hookFired = false;
			}


			// can move regardless.
			if (e.hookOn && !onGround) {
				// hookOn
				if (w.left) {
					e.faceLeft = true;
				}else if (w.right) {
					e.faceLeft = false;
				}
			}else if (w.left) {
				if (e.xv > -max) {
					// Air acceleration is 1.6 per call against 0.8 on the ground, applied while
					// under max 7.
					if (onGround)
						e.xv -= approach;
					else
						e.xv -= approach * 2;
				}
				e.faceLeft = true;
				toAnimate (e, 3, 2);
			} else if (w.right) {
				if (e.xv < max) {
					if (onGround)
						e.xv += approach;
					else
						e.xv += approach * 2;
				}
				e.faceLeft = false;
				toAnimate (e, 3, 2);
			} else if (onGround) {
				e.hookVel = false;
				if (e.xv > 0f) {
					e.xv -= approach * 4f;
					if (e.xv < 0f)
						e.xv = 0f;
				}else if (e.xv < 0f) {
					e.xv += approach * 4f;
					if (e.xv > 0f)
						e.xv = 0f;
				}
				toAnimate (e, 2, 1);
			} else if (!e.hookVel) {
				if (e.xv > 0f) {
					e.xv -= approach;
					if (e.xv < 0f)
						e.xv = 0f;
				}else if (e.xv < 0f) {
					e.xv += approach;
					if (e.xv > 0f)
						e.xv = 0f;
				}
			}
			// Gravity is 0.8 per call up to 12, upward instead under yflip.
			if (!onGround) {
				if (!e.yflip) {
					if (e.yv < jump)
						e.yv += approach;
				} else {
					if (e.yv > -jump)
						e.yv -= approach;
				}
				toAnimate (e, 1, 1);
			}

			if (!e.yflip) {
				// Three probes one tile below, at the centre and ±7, may crumble what they find.
				// Landing snaps y to a multiple of 16.
				if (isSolid (e.x, e.y + 16, true, w) || isSolid (e.x - 7, e.y + 16, true, w) || isSolid (e.x + 7, e.y + 16, true, w)) {
					if (!onGround)
						AppMain.softland.Play ();
					e.yv = 0;
					e.y -= e.y % 16f;
					onGround = true;
				} else {
					onGround = false;
				}
				if (e.xv < 0) {
					if (isSolid (e.x - 15, e.y, w) || isSolid (e.x - 15, e.y + 12, w)) {
						e.xv = 0;
						// Puts x 2 pixels before the next tile boundary. x 37 becomes 46.
						e.x += 16 - ((e.x) % 16) - 2;
					}
				}
				if (e.xv > 0) {
					if (isSolid (e.x + 15, e.y, w) || isSolid (e.x + 15, e.y + 12, w)) {
						e.xv = 0;
						// Puts x 1 pixel past the tile boundary. x 45 becomes 33.
						e.x -= (e.x) % 16f - 1;
					}
				}
				
				if (onGround && w.jump) {
					
					AppMain.jump.Play ();
					// Clearing w.jump consumes the press.
					w.jump = false;
					e.yv = -jump;
				}
				// Releasing jump early caps upward speed at 8, which shortens the jump.
				if (!onGround && w.jumpRelease) {
					if (e.yv < -8)
						e.yv = -8;
				}
				e.slide = false;
				// Ceiling probes at the centre and ±7 stop upward motion.
				if (isSolid (e.x, e.y - 16, w) || isSolid (e.x - 7, e.y - 16, w) || isSolid (e.x + 7, e.y - 16, w)) {
					if (e.yv < 0)
						e.yv = 0;
				}
			}
		}
	}
}
