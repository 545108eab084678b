/*
 * Contract for per-entity logic: each implementation receives the entity, the world and two lists,
 * one of behaviours and one of entities.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace PlatformerPrototype
{
	public interface Behaviour
	{
		void Perform(Entity e, World w, List<Behaviour> removeBehaviour, List<Entity> removeEntity);
	}
}
