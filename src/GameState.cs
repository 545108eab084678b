/*
 * Holds one save's progress: guns, lives and flags, plus three flags and three times for each of
 * 20 levels.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace PlatformerPrototype
{
	public class GameState
	{
		/// <summary>
		/// Par time per level index. The constructor copies it into column 0 of levelTimes.
		/// </summary>
		public static long[] parTimes = new long[]{
			31000, 17000, 18000,
			37000, 21000, 53000,
			30000, 60000, 120000,
			80000, 45000, 90000,
			52000, 125000, 63000,
			52000, 99999, 99999,
			99999, 99999
		};

		/// <summary>
		/// Column indexes into levelData, as in the comment below.
		/// </summary>
		public static int HAS_COMPLETED = 0;
		public static int HAS_ALL_PAGES = 1;
		public static int HAS_BEAT_PAR = 2;
		public int stateNumber = -1;

		public int guns = 0;
		public int lives = 3;

		public bool intro = false;

		public bool hasGun = true;


		public int lastLevel = 0;
		/*
		 * 0 has completed
		 * 1 has all pages
		 * 2 has beat by par
		 */
		public bool[,] levelData = new bool[20, 3];

		public long[,] levelTimes = new long[20, 3];


		public GameState (int saveNumber)
		{
			this.stateNumber = saveNumber;
			for (int i = 0; i < 20; i++) {
				levelTimes[i, 0] = parTimes[i];
				// Columns 1 and 2 start at 99999999, above every par value.
				levelTimes[i, 1] = 99999999;
				levelTimes[i, 2] = 99999999;
			}
		}
	}
}
