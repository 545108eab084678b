/*
 * Every fourth call to Perform asks the world to corrupt around the entity, using corruptFarther
 * when creap is set and corrupt otherwise; count holds the step between triggers.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;

namespace PlatformerPrototype
{
	public class CorruptBehaviour : Behaviour
	{
		private int count = 0;
		public bool creap = false;
		
		public CorruptBehaviour ()
		{
		}
		
		#region Behaviour implementation
		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			// The post-increment compares the old value, so this passes when count was 3, which is
			// calls 4, 8, 12 and so on.
			if (count++ == 3) {
				count = 0;
				if (creap) {
					w.corruptFarther(e);
				} else{
					w.corrupt(e, false);
				}
			}
		}
		#endregion

	}
}
