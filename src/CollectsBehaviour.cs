/*
 * Lets an entity pick up any collectable it overlaps that is neither collected nor invulnerable.
 * The item loses its first Bounce or Bob behaviour, is marked collected, and gets a
 * CollectedBehaviour that draws it into the collector. Its collectValue then picks the reward.
 * Only gun, SD and balloon values have cases; other values only get collected.
 */
using System.Collections.Generic;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace PlatformerPrototype
{
	public class CollectsBehaviour : Behaviour
	{
		public const int
			COLLECT_HEART = 1,
			COLLECT_CRACKED_HEART = 2,
			COLLECT_ORB = 3,
			COLLECT_SD = 4,
			COLLECT_BALLOON = 5,
			COLLECT_GUN = 6;

		public CollectsBehaviour ()
		{
		}

		public void Perform (Entity e, World w, List<Behaviour> lbr, List<Entity> ler)
		{
			foreach (Entity ce in w.collectables) {
				if (!ce.collected && ce.invunerable == 0  && ce.instersects (e)) {
					//it collects

					// remove bounce or bob behaviour
					foreach (Behaviour cb in ce.mind) {
						if (cb is BounceBehaviour) {
							ce.mind.Remove (cb);
							break;
						} else if (cb is BobBehaviour) {
							ce.mind.Remove (cb);
							break;
						}
					}

					ce.collected = true;
					ce.addBehaviour (new CollectedBehaviour (e));

					switch (ce.collectValue) {
					case CollectsBehaviour.COLLECT_GUN:
						AppMain.gulp.Play ();
						// Guns are capped at 2.
						if (w.gameState.guns < 2)
							w.gameState.guns++;
						break;
					case CollectsBehaviour.COLLECT_SD:
						AppMain.gulp.Play ();
						AppMain.licky.Play ();
						w.sdCollected++;
						// The collected SD's position becomes the respawn point that
						// IsHurtByGuysBehaviour uses.
						w.startx = (int)ce.x;
						w.starty = (int)ce.y;
						// Collecting the last SD shows the message and opens the exit door.
						if (w.sdCollected == w.sdCount) {
							//do the finish action
							w.faceAppear (w.player, I18N.getString(I18N.GET_ALL_CARTS), w.currentLevelNumber == -2);
							AppMain.door.Play();

							w.exitDoor ();
						}
						// Lives are capped at 4.
						if (w.gameState.lives < 4)
							w.gameState.lives++;

						w.licky (w.player);
						break;

					case CollectsBehaviour.COLLECT_BALLOON:
						w.baloonCollected++;
						if (w.baloonCollected == w.baloonCount) {
							//do the finish action
							w.faceAppear (w.player, I18N.getString(I18N.GET_ALL_PAGES), w.currentLevelNumber == -2);
						}
						AppMain.gulp.Play ();
						break;
				}
				}				
			}
		}
	}
}
