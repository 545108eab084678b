/*
 * Contract for drawing an entity, given the world it belongs to.
 */
namespace PlatformerPrototype
{
	public interface Renderer
	{
		void draw(Entity e,World w);
	}
}
