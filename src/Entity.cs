/*
 * Entity holds the position, velocity, animation and combat state of one game object, while its
 * mind behaviours drive updates and its eyes renderers draw it. updateAll runs every entity's
 * behaviours, which queue entities into a shared removal list that is applied only after the loop.
 * drawAll culls each entity by testing its box against one shared screen-sized entity placed at
 * the world offset.
 */
using System;
using System.Collections.Generic;

namespace PlatformerPrototype
{
	public class Entity
	{
		/// <summary>
		/// One Random is shared by all entities, so objects created in the same frame still get
		/// different animation phases.
		/// </summary>
		static Random r = new Random();

		//position
		public int tilex, tiley;
		
		//animation
		public int frame, frameMax;
		public int ioffset;
		public float foffset;

		public float rot;
		
		public bool faceLeft = false;
		public bool flash=false;
		public bool yflip = false;
		
		//velocity
		public float xv, yv;
		
		//location
		public float x, y;
		
		public float health;
		public float dammage;
		public bool collected=false;

		public bool freeze = false;
		public bool invisible = false;
		public bool disk = false;
		
		public int invunerable=0; //amout of time invunerable
		
		public float hookx, hooky;
		public bool hookOn = false;
		public bool hookFired = false;
		public bool hookVel = false;
		public float alen;
		
		//Score
		public string s = null;
		public int collectValue = 0;
		
		//AI and rendering
		public List< Behaviour > mind;
		public List< Renderer > eyes;
		public int hc; //length of behaviours
		public Object rend;
		
		//Bounding box, w-width, h-height
		public bool slide;
		public int w,h;

		//on screen entity
		
		static Entity screene = null;

		public Entity(int w, int h)
		{
			this.w = w;
			this.h = h;
			
			mind = new List<Behaviour>();
			eyes = new List<Renderer>();
			
			// The random phase in [0, 2π) and start frame 0 to 3 keep entities from animating in
			// lockstep.
			foffset = (float)(r.NextDouble() * 2 * Math.PI);
			frame = r.Next( 4 );

		}
		
		public void addBehaviour( Behaviour b )
		{
			mind.Add( b );
		}
		
		///Are we colliding with an object e?
		public bool instersects( Entity e )
		{
			float ex1, ey1, ex2, ey2;
			float ax1, ay1, ax2, ay2;
			
			// x and y are the box centre, and the half size uses integer division: w=5 gives 2, so
			// the box runs from x-2 to x+3.
			ex1 = e.x - e.w / 2;
			ey1 = e.y - e.h / 2;
			ex2 = ex1 + e.w;
			ey2 = ey1 + e.h;
			
			ax1 = x - w / 2;
			ay1 = y - h / 2;
			ax2 = ax1 + w;
			ay2 = ay1 + h;
			
			// Strict comparisons make boxes that only touch at an edge count as intersecting.
			return !( ex1 > ax2 || ex2 < ax1 || ey1 > ay2 || ey2 < ay1 );
		}
		
		public bool diskIntersects( Entity e )
		{
			float dx,dy;
			float radius;

			// Only this entity's width sets the radius: w=16 gives 32. Comparing squared distances
			// avoids a square root.
			radius = w+16;
			dx = e.x - x;
			dy = e.y - y;

			dx = Math.Abs(dx);
			dy = Math.Abs(dy);
		
			if((dx*dx)+(dy*dy) < radius*radius)
				return true;
			else
				return false;

		}
		
		public void addRenderer( Renderer r )
		{
			eyes.Add( r );
		}
		
		public static void updateAll( List< Entity > el, World w )
		{
			List< Entity > removeEntity = new List<Entity>();
			
			foreach( Entity e in el )
			{
				e.behave( w, removeEntity );
			}
			
			foreach( Entity e in removeEntity )
			{
				el.Remove( e );
			}
		}
		
		public void behave( World w, List< Entity > removeEntity )
		{
			// Behaviours are removed after the loop, because removing from mind while it is
			// enumerated would throw.
			List< Behaviour > removeBehaviours= new List<Behaviour>();
			// Invulnerability drops by one per behave call, before the behaviours run.
			if(invunerable>0)invunerable--;
			foreach( Behaviour e in mind )
			{
				e.Perform( this, w, removeBehaviours, removeEntity);
			}
			
			foreach( Behaviour e in removeBehaviours )
			{
				mind.Remove( e );
			}
		}
		
		public bool isOnScreen( World w )
		{
			// The screen entity is built once and then moved on each call so that its top-left
			// corner sits at the world offset.
			if( screene == null )
				screene = new Entity( AppMain.offscreenWidth, AppMain.offscreenHeight);
				
			screene.x = w.xoffset + screene.w / 2;
			screene.y = w.yoffset + screene.h / 2;
			
			return screene.instersects( this );
		}
		
		public static void drawAll( List< Entity > el, World w )
		{
			foreach( Entity e in el )
			{
				if( e.isOnScreen( w ) )
					e.draw(w);
			}
		}
		
		public void draw( World w )
		{
			foreach( Renderer r in eyes )
			{
				r.draw( this, w );
			}
		}
	}
}
