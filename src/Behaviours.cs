/*
 * Per-frame Behaviour classes that each drive one Entity by changing its position, size, tile
 * frame and flags, and by calling World and AppMain for effects, sounds, text and level changes.
 * Every Perform gets the entity, the world and two lists; finished entities are added to ler, and
 * lbr is not used here. The spawners share one pattern: they skip calls where the entity lies
 * wholly outside the view rectangle, and they fire when a counter reaches its rate. Time is
 * counted in calls to Perform, and all state is held in instance fields, so an instance shared by
 * two entities would share its counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	/// Fires number projectiles through badFire every rate visible calls, all in the same call;
	/// atPlayer passes the player as the target, otherwise null.
	/// </summary>
	public class ShootAtPlayerBehvaiour:Behaviour{
		int rate;
		int count;
		bool atPlayer;
		public int number=1;
		/// <summary>
		/// start sets the phase: with rate 60 and start 50, the first volley comes after 10 visible
		/// calls and then every 60.
		/// </summary>
		public ShootAtPlayerBehvaiour(int rate,int start,bool atPlayer){
			this.rate=rate;
			this.count=start;
			this.atPlayer=atPlayer;
		}
		public void Perform(Entity e ,World wo,List<Behaviour> lbr,List<Entity> ler){
			int xoff=wo.xoffset;int yoff=wo.yoffset;
			int wid=AppMain.offscreenWidth;int het=AppMain.offscreenHeight;
			  // Cull test: return when the entity box is wholly outside the view at
			  // xoffset,yoffset, sized offscreenWidth by offscreenHeight, so the counter advances
			  // only while the entity is visible.
			  if (e.x > xoff + wid){
				return;
				}
				if (e.x + e.w < xoff){
					return;
				}
				if (e.y > yoff + het){
					return;
				}
				if (e.y + e.h < yoff){
					return;
				}
			if(++count==rate){
				count=0;
				for(int i=0;i<number;i++)wo.badFire(e,atPlayer?wo.player:null);
			}
		}
	}
	public class DiesOnGroundBehaviour:Behaviour{
		 public DiesOnGroundBehaviour(){
			}
		/// <summary>
		/// Any x or y below 16, including negative values, counts as solid, so the entity also dies
		/// at the top and left edges of the map. Otherwise, a non-zero id on tile layer 3 of the
		/// 16-pixel tile under the point means solid.
		/// </summary>
		static bool isSolid(float x ,float y,World w){
			if(x/16<1||y/16<1)return true;
			return !(w.level.getTileId((int)x/16,(int)y/16,3)==0);
		}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			  if(isSolid(e.x,e.y,w)){
				ler.Add(e);
				w.wallHit(e);
				w.wallHit(e);
				w.wallHit(e);
				w.wallHit(e);
				}
		}
			
	}
	/// <summary>
	/// Shows a talking face. The entity widens to 64, then steps tilex up to 9, then shows each
	/// newline-separated line of e.s through showText, then narrows and is queued in ler. While
	/// freeze is set, the player is re-frozen every call and released only when the face has gone.
	/// </summary>
	public class FaceAppearBehaviour:Behaviour{
		bool away=false;
		int line=0;
		int cct;
		int sayfor=0;
		bool freeze=false;
		public FaceAppearBehaviour(bool freeze){
			AppMain.face.Play();
			this.freeze=freeze;
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			int spd=4;
			if(freeze)w.player.freeze=true;
			if(away){
				// Shrinks by the larger of spd and a tenth of the width, so w can pass below 0
				// before removal, e.g. 3 - 4 = -1.
				if(e.w>0)e.w-=Math.Max(spd,e.w/10);
				else {
					w.faceShowing=false;
					w.player.freeze=false;
					ler.Add(e);
					}
				}else if(e.tilex<9){
				// Grows by the larger of 4 and a tenth of the remaining gap: at w 10 the step is
				// (64-10)/10 = 5, and at w 62 it is 4, giving 66.
				if(e.w<64)e.w+=Math.Max(spd,(64-e.w)/10);
				else {
				// Holds each tilex frame for six calls: cct counts up to 5, then tilex advances
				// and cct resets.
				if(cct<5){cct++;}
				else{
				e.tilex++;
				cct=0;
				}
				}
				}else{
				if(e.w<64)e.w+=Math.Max(spd,(64-e.w)/10);else{
				e.frameMax=3;
				// sayfor is the remaining display time of the current line; a 5-character line
				// stays for 5*2+30 = 40 calls before the next line is split out and shown.
				if(sayfor==0){
				string[] lines=e.s.Split('\n');
					if(line>=lines.Length){
						AppMain.showText("");
						away=true;
						}else{
					AppMain.showText(lines[line]);
					sayfor=(lines[line].Length*2)+30;
					line++;
				}
				}else{
					sayfor--;
					}
				}
				}
		}
	}
	public class BobBehaviour:Behaviour{
		 public BobBehaviour(){
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			  // Moves y by a sine of foffset plus the world's floater, at most one pixel per call;
			  // foffset gives each entity its own phase.
			  e.y+=(float)Math.Sin(e.foffset+w.floater);
		}
			
	}
	/// <summary>
	/// On player contact, and only while w.grav is set, loads level. The value -1 finishes the
	/// current level: it records completion, pages and times, and may run boss and credit
	/// sequences. Any other value is stored as lastLevel first.
	/// </summary>
	public class LoadsLevelBehaviour:Behaviour{
		int level;
		public LoadsLevelBehaviour(int level){
			this.level=level;
			}
		/// <summary>
		/// Inserts time into the ascending row times[level,0..2] and returns its rank 0 to 2, or 3
		/// if it is not below the third. Example: row {100,200,300} and time 150; 150&lt;300 gives
		/// {100,200,150} and rank 2, then 150&lt;200 gives {100,150,200} and rank 1, and 150 is not
		/// below 100, so the rank is 1.
		/// </summary>
		int newTime(long time,long[,] times,int level){
			int rt=3;
				if(time<times[level,2]){
					times[level,2]=time;
					rt=2;
					}
				if(times[level,2]<times[level,1]){
					times[level,2]=times[level,1];
					times[level,1]=time;
					rt=1;
					}
				if(times[level,1]<times[level,0]){
					times[level,1]=times[level,0];
					times[level,0]=time;
					rt=0;
					}
			return rt;
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			if(!w.grav)return;
			if(e.instersects(w.player)){
				if(level==-1){
					if(w.currentLevelNumber>0){
						w.levelTimer.Stop();
						// Only levels 1 to 20 update saved data; the data index is
						// currentLevelNumber-1.
						if(w.currentLevelNumber<21){
						// Times and completion count only when every sd item was collected; rank 0
						// is a new best and marks par.
						if(w.sdCount==w.sdCollected){
							int rank=newTime(w.levelTimer.ElapsedMilliseconds,w.gameState.levelTimes,w.currentLevelNumber-1);
							if(rank==0){
								w.gameState.levelData[w.currentLevelNumber-1,GameState.HAS_BEAT_PAR]=true;
								w.justBeatPar=true;
								}else w.justBeatPar=false;
							w.gameState.levelData[w.currentLevelNumber-1,GameState.HAS_COMPLETED]=true;
						}
						if(w.baloonCount==w.baloonCollected)w.gameState.levelData[w.currentLevelNumber-1,GameState.HAS_ALL_PAGES]=true; //get all pages
						}
						AppMain.endofLevel(w,AppMain.layout);
						}
					// Boss win sequences follow levels 4, 8, 12 and 16, and the last also runs the
					// credits; these checks sit outside the currentLevelNumber>0 test.
					if(w.currentLevelNumber==4)AppMain.runBossWin(w,0);
					if(w.currentLevelNumber==8)AppMain.runBossWin(w,1);
					if(w.currentLevelNumber==12)AppMain.runBossWin(w,2);
					if(w.currentLevelNumber==16){
						AppMain.runBossWin(w,3);
						AppMain.runCredits(w,AppMain.scene,AppMain.th);
						}
				}else{ //move to new level
					w.gameState.lastLevel=level;
				}
				AppMain.door.Play();
				w.lastRandom=-1;
				// Called with -1 as well as with real level numbers.
				w.loadLevel(level);
			}
		}
			
	}
	/// <summary>
	/// Uses the same culling and rate counter as the shooter; each trigger drops one bomb through
	/// badBomb, passing the bounce flag.
	/// </summary>
	public class BombDropperBehaviour:Behaviour{
		int rate;
		int count;
		bool bounce;
		 public BombDropperBehaviour(int rate,int start,bool bounce){
		 	 count=start;
			this.rate=rate;
			this.bounce=bounce;
			}
		public void Perform(Entity e ,World wo,List<Behaviour> lbr,List<Entity> ler){
			int xoff=wo.xoffset;int yoff=wo.yoffset;
			int wid=AppMain.offscreenWidth;int het=AppMain.offscreenHeight;
			  if (e.x > xoff + wid){
				return;
				}
				if (e.x + e.w < xoff){
					return;
				}
				if (e.y > yoff + het){
					return;
				}
				if (e.y + e.h < yoff){
					return;
				}
			if(++count==rate){
				count=0;
				wo.badBomb(e,bounce);
			}
		}
			
	}
	/// <summary>
	/// Calls bling every rate visible calls, culled like the spawners above.
	/// </summary>
	public class SparkleBehaviour:Behaviour{
		int rate;
		int count;
		 public SparkleBehaviour(int rate,int start){
		 	 count=start;
			this.rate=rate;
			}
		public void Perform(Entity e ,World wo,List<Behaviour> lbr,List<Entity> ler){
					int xoff=wo.xoffset;int yoff=wo.yoffset;
			int wid=AppMain.offscreenWidth;int het=AppMain.offscreenHeight;
			  if (e.x > xoff + wid){
				return;
				}
				if (e.x + e.w < xoff){
					return;
				}
				if (e.y > yoff + het){
					return;
				}
				if (e.y + e.h < yoff){
					return;
				}
			if(++count==rate){
				count=0;
				wo.bling(e);
			}
		}
			
	}
	/// <summary>
	/// Wobbles its size every call. After the player touches it (bounce set) and shape passes 60,
	/// it shrinks by 5 per call until w reaches 0, then calls superDeath and is queued in ler.
	/// superDeathSm runs every rate visible calls.
	/// </summary>
	public class PortalBehaviour:Behaviour{
		int shape=0;
		int rate;
		int count;
		bool bounce;
		 public PortalBehaviour(int rate,int start,bool bounce){
		 	 count=start;
			this.rate=rate;
			this.bounce=bounce;
			}
		public void Perform(Entity e ,World wo,List<Behaviour> lbr,List<Entity> ler){
			shape++;
			  // The (int) cast truncates, so each step is usually -2 to 2 and reaches ±3 only at
			  // the sine peaks; shape/10 gives one full wobble about every 63 calls.
			  e.w+=(int)(Math.Sin(shape/10f)*3);
			  e.h+=(int)(Math.Cos(shape/10f)*3);
			if(bounce){
			    if(shape>60){
			   e.w-=5;e.h-=5;
			    }
			}
			if(wo.player.instersects(e)){
				bounce=true;
				}
			if(e.w<=0){
				ler.Add(e);
				wo.superDeath(e);
			}
				// Culling comes after the resize and removal, so the portal keeps changing size
				// off screen; only the effect is skipped.
				int xoff=wo.xoffset;int yoff=wo.yoffset;
			int wid=AppMain.offscreenWidth;int het=AppMain.offscreenHeight;
			  if (e.x > xoff + wid){
				return;
				}
				if (e.x + e.w < xoff){
					return;
				}
				if (e.y > yoff + het){
					return;
				}
				if (e.y + e.h < yoff){
					return;
				}
			if(++count==rate){
				count=0;
				wo.superDeathSm(e);
			}
		}
			
	}
	public class OpensCreditsBehaviour:Behaviour{
		 public OpensCreditsBehaviour(){
			}
		public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
			if(!w.grav)return;
			// Fires on every call in which the player overlaps, not just the first.
			if(e.instersects(w.player)){
				AppMain.door.Play();
				AppMain.drawLoadingComplete(w,AppMain.th );
			}
		}
			
	}
	/// <summary>
	/// Sets width and/or height to size plus sin(foffset+floater)*ammount; size 32 with ammount 4
	/// swings between 28 and 36. With an anim, only render_w and render_h change and the entity box
	/// stays as it is.
	/// </summary>
	public class PulseBehaviour:Behaviour {
		bool h;
		bool v;
		int ammount;
		float size;
		AnimatedSpriteRenderer anim=null;
		float variable;
		 public PulseBehaviour(AnimatedSpriteRenderer anim,int size,int ammount,bool v,bool h){
		 	 this.anim=anim;
			this.ammount=ammount;
		 	this.v=v;
			this.h=h;
			this.size=size;
			}
		 public void Perform(Entity e,World w,List<Behaviour> lbr,List<Entity> ler){
					variable=(float)Math.Sin(e.foffset+w.floater)*ammount;
					if(anim!=null){
						if(h)anim.render_w=(int)(size+variable);
						if(v)anim.render_h=(int)(size+variable);
					}else{
						if(h)e.w=(int)(size+variable);
						if(v)e.h=(int)(size+variable);
					}
					}
		}
		/// <summary>
		/// Culled rate counter like the shooter. Each trigger launches a face through badFace with
		/// left-1; once left is 0, it calls superDeath instead.
		/// </summary>
		public class ShootFacesAtPlayerBehvaiour:Behaviour{
		int rate;
		int count;
		bool atPlayer;
		int left=0;
		 public ShootFacesAtPlayerBehvaiour(int rate,int start,bool atPlayer,int left){
			this.rate=rate;
			this.count=start;
			this.atPlayer=atPlayer;
			this.left=left;
		}
		public void Perform(Entity e ,World wo,List<Behaviour> lbr,List<Entity> ler){
					int xoff=wo.xoffset;int yoff=wo.yoffset;
			int wid=AppMain.offscreenWidth;int het=AppMain.offscreenHeight;
			  if (e.x > xoff + wid){
				return;
				}
				if (e.x + e.w < xoff){
					return;
				}
				if (e.y > yoff + het){
					return;
				}
				if (e.y + e.h < yoff){
					return;
				}
			if(++count==rate){
				count=0;
				if(left>0)wo.badFace(e,atPlayer?wo.player:null,left-1);
				else wo.superDeath(e);
			}
		}
			
	}
	
}
