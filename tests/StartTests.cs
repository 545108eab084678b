/*
 * Checks that a fresh start lands on stage select with the first-visit hub speech, and that the
 * save written when the hub loads is read back by a second Start that keeps it.
 */
using System.Linq;

using Xunit;
using static PlatformerPrototype.Tests.Game;

namespace PlatformerPrototype.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsOnStageSelectWithTheHubSpeech()
		{
			var w = Start();
			string shown = Play(N(400));
			Assert.Equal(-1, w.currentLevelNumber);
			Assert.Same(AppMain.player, w.player);
			foreach (string line in I18N.getString(I18N.HUB_FIRST_TIME).Split('\n'))
				Assert.Contains(": " + line + "\n", shown);
		}

		[Fact]
		public void StageSelectSavesTheStateAndTheNextStartReadsIt()
		{
			var w = Start();
			w.gameState.levelData[2, GameState.HAS_COMPLETED] = true;
			w.gameState.levelTimes[2, 0] = 12345;
			w.gameState.lastLevel = 3;
			// Loading the hub writes the save; Start(true) leaves the file, so the new World reads
			// the completed flag and time back.
			w.loadLevel(-1);

			var again = Start(true);
			Assert.NotSame(w, again);
			Assert.True(again.gameState.levelData[2, GameState.HAS_COMPLETED]);
			Assert.Equal(12345, again.gameState.levelTimes[2, 0]);
			Play(N(2));
			// Door 3 stands at tile 24; the player starts there, beside its completed badge.
			Assert.Equal(24 * 16 + 8, AppMain.player.x);
			Assert.Contains(again.inert, e => e.tilex == 11 && e.tiley == 3 && e.x == AppMain.player.x);
		}
	}
}
