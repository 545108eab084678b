/*
 * Per-frame Behaviours for level hazards: a crusher that drops when the player comes near, lasers
 * that extend until they meet solid tiles, blocks that blink on a timer or crumble once their
 * collected flag is set, and a blade with an empty Perform. Each keeps its phase in private fields
 * and counts time in calls to Perform. Tile tests read layer 3 of the level in 16-pixel tiles.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;


//stuff what I made
using PlatformerPrototype;
using GModel;

namespace PlatformerPrototype
{
	/// <summary>
	/// Cycle: fall at spd until the tile 16 pixels below y is solid, rest 30 calls, rise 1 pixel
	/// per call back to the starting y, then wait until the player is within 64 pixels
	/// horizontally. It starts in the falling state, so it drops once on its own; tiley rises by 2
	/// on landing and drops by 2 when it arms.
	/// </summary>
	public class ThwompBehaviour:Behaviour{
		int stt=-1;
		bool falling=true;
		bool rising=false;
		int spd;
		int wait;
		int sleep;
		 public ThwompBehaviour(int spd){
			this.spd=spd;
			}
		static bool isSolid(float x ,float y,World w){
			return !(w.level.getTileId((int)x/16,(int)y/16,3)==0);
		}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			// The first call records the resting y that rising returns to.
			if(stt==-1)stt=(int)e.y;
			if(sleep>0){
				sleep--;
				}			
			else if(wait>0){
				wait--;
				// The 10-call shake runs wait from 9 down to 0: five odd values move +2 and five
				// even values move -2, so x ends where it started.
				if(wait%2==0)e.x-=2;else e.x+=2;
				}else if(falling){
				e.y+=spd;
				if(isSolid(e.x,e.y+16,w)){
					// Snaps back to a tile boundary: e.y of 37 becomes 37-5 = 32.
					e.y-=e.y%16;
					falling=false;
					rising=true;
					AppMain.hardland.Play();
					e.tiley+=2;
					sleep=30;
					}
			}else if(rising){
				e.y-=1;
				if(e.y<=stt){
				rising=false;
				}
			}else{
				if(Math.Abs(w.player.x-e.x)<64){
				e.tiley-=2;
				falling=true;
				AppMain.dropheart.Play();
				wait=10;
				}
			}
		}
			
	}
	/// <summary>
	/// Beam that grows downward: each falling call adds spd to y and 2*spd to h, so the midpoint
	/// y+h/2 moves 2*spd, until that midpoint is in a solid tile. It then holds for 22 calls,
	/// retracts until y is back at its start, holds for 42 calls and falls again. lazerfire is
	/// called at the midpoint on every call.
	/// </summary>
	public class LazerBehaviour:Behaviour{
		int spd;
		int stt=-1;
		bool falling=true;
		bool rising=false;
		int cnt=0;
		 public LazerBehaviour(int spd){
			this.spd=spd;
			}
		static bool isSolid(float x ,float y,World w){
			return !(w.level.getTileIdHardEdge((int)x/16,(int)y/16,3)==0);
		}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			w.lazerfire((int)e.x,(int)e.y+e.h/2);
			if(stt==-1)stt=(int)e.y;
			if(falling){
				e.y+=spd;
				e.h+=spd*2;
				if(isSolid(e.x,e.y+e.h/2,w)){
					falling=false;
				}
			}else if(rising){
			if(e.y<=stt){
				cnt++;
					if(cnt>41){				
					cnt=0;
					rising=false;
					falling=true;
					}
			}else{
				e.y-=spd/2;
				e.h-=spd;
			}
			}else{
			cnt++;
				if(cnt>21){				
				cnt=0;
				rising=true;
				}
			}
		}
	}
	/// <summary>
	/// Same cycle as LazerBehaviour along the x axis, extending to the right from the starting x.
	/// </summary>
	public class LazerBehaviourRight:Behaviour{
		int spd;
		int stt=-1;
		bool falling=true;
		bool rising=false;
		int cnt=0;
		 public LazerBehaviourRight(int spd){
			this.spd=spd;
			}
		static bool isSolid(float x ,float y,World w){
			return !(w.level.getTileIdHardEdge((int)x/16,(int)y/16,3)==0);
		}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			w.lazerfire((int)e.x+e.w/2,(int)e.y);
			if(stt==-1)stt=(int)e.x;
			if(falling){
				e.x+=spd;
				e.w+=spd*2;
				if(isSolid(e.x+e.w/2,e.y,w)){
					falling=false;
				}
			}else if(rising){
			if(e.x<=stt){
				cnt++;
					if(cnt>41){				
					cnt=0;
					rising=false;
					falling=true;
					}
			}else{
				e.x-=spd/2;
				e.w-=spd;
			}
			}else{
			cnt++;
				if(cnt>21){				
				cnt=0;
				rising=true;
				}
			}
		}
	}
	/// <summary>
	/// Uses invunerable as a countdown starting at off: it drops by one each call and restarts at
	/// 100 once below -100. It therefore runs 99 down to -101, a 201-call cycle, and off shifts
	/// each block within that cycle.
	/// </summary>
	public class AppearBlockBehaviour:Behaviour{
		bool setOff=false;
		int off=0;
		 public AppearBlockBehaviour(int off){
			this.off=off;
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			if(!setOff){
				e.invunerable=off;
				setOff=true;
				}
			if(e.invunerable<-100)e.invunerable=100;
			e.invunerable--;
		}
		}
		/// <summary>
		/// Once collected is set, the block plays a sound, shifts its tile frame by one on x and y,
		/// and counts life down from 20. At 0 it calls w.dead and, if single, is queued in ler. It
		/// then stays invisible, with invunerable held at 10, for 102 calls before restoring its
		/// flags, life and tile frame.
		/// </summary>
		public class CrumbleBlockBehaviour:Behaviour{
		int dead=0;
		int life=20;
		bool single=false;
		 public CrumbleBlockBehaviour(){
			}
		public CrumbleBlockBehaviour(bool single){
			this.single=single;
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			// life reaches 0 after 20 collected calls; while collected stays set, the same call
			// then takes it to -1, which starts the hidden phase.
			if(life==0){
				w.dead(e);
				if(single)ler.Add(e);
				}
			if(e.invunerable>0)e.invunerable--;
			if(life<0){
				e.invisible=true;
				e.invunerable=10;		
			dead++;
			if(dead>101){
				dead=0;
				e.invisible=false;
				e.collected=false;
				life=20;
				e.tilex-=1;
				e.tiley-=1;
			}
			
			}else{
			if(e.collected==true){
				if(life==20){
				AppMain.missile.Play();
				e.tilex+=1;
				e.tiley+=1;
				}
				life--;
			}
			}
		}
		}
		public class BladesBehaviour:Behaviour{
		 public BladesBehaviour(){
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
		}
		}

}
