/*
 * Turns the entity into a beam that extends along y until it meets a solid tile. It is rebuilt
 * from its base every call and marks the impact point with lazerfire.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;



namespace PlatformerPrototype
{
	public class LazerPermBehaviour : Behaviour
	{
		
		private int spd = 4;
		/// <summary>
		/// Converts world coordinates to 16-unit tiles and treats any nonzero id in tile layer 3 as
		/// solid.
		/// </summary>
		private static bool isSolid(float x, float y, World w){
			return w.level.getTileId((int)x / 16,(int)y / 16, 3) != 0;
		}
		#region Behaviour implementation
		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// Each step adds 4 to y and 8 to h, so subtracting half of h undoes the last call's
			// growth and restores the base y.
			e.y -= e.h / 2;
			e.h = 0;
			// The probe point y+h/2 moves 8 units per step, which gives at most 3200 units of
			// reach; with no hit, the beam stays at full length.
			for (int i=0;i<400;i++){
				e.y+=spd;
				e.h+=spd*2;
				if (isSolid(e.x,e.y+e.h/2,w)) {
					w.lazerfire((int)e.x,(int)e.y+e.h/2);
					return;
				}
			}
		}
		#endregion




	}
}
