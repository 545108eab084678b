/*
 * Acts as a jump pad that launches the player on contact, but only while its box overlaps the
 * visible screen area. A neutral pad sends the player straight up with yv -20 and xv 0. A
 * directional pad also sets xv to ±10, turns the player to face that way, and sets hookVel. Every
 * launch plays a sound and triggers hurtFlash on the pad.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;

			
	

namespace PlatformerPrototype
{
	public class JumpPadBehaviour : Behaviour
	{
		private bool left, right;
		
		public JumpPadBehaviour ()
		{
			left = false;
			right = false;
		}
		
		/// <summary>
		/// This constructor always sets exactly one of left and right, so only the parameterless
		/// one makes a neutral pad.
		/// </summary>
		public JumpPadBehaviour (bool left)
		{
			this.left = left;
			right = !left;
		}
		#region Behaviour implementation
		public void Perform (Entity e, World wo, List<Behaviour> lbr, List<Entity> ler)
		{		
			int xoffset = wo.xoffset;
			int yoffset = wo.yoffset;
			int screenWidth = AppMain.offscreenWidth;
			int screenHeight = AppMain.offscreenHeight;
		
			// The box is skipped only when it lies wholly beyond one screen edge; partial overlap
			// still counts.
			if (e.x > xoffset+screenWidth || e.x+e.w < xoffset || e.y > yoffset+screenHeight || e.y+e.h < yoffset) {
				return;
			}
		
			if (wo.player.instersects(e))
				{
					if (!left && !right) {
						wo.player.yv = -20;
						wo.player.xv = 0;
						AppMain.orbget.Play();
						wo.hurtFlash(e);
					}else if (left) {
						wo.player.xv = -10;
						wo.player.yv = -20;
						wo.player.faceLeft = true;
						wo.player.hookVel = true;
						AppMain.orbget.Play();
						wo.hurtFlash(e);
					} else if (right) {
						wo.player.xv = 10;
						wo.player.yv = -20;
						wo.player.faceLeft = false;
						wo.player.hookVel = true;
						AppMain.orbget.Play();
						wo.hurtFlash(e);
					}
				}
		}
		#endregion
	}
}
