using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Sce.PlayStation.Core.Environment;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlatformerPrototype.Tests
{
	/// <summary>
	/// Drives the program as its Main does: one frame for each input line that no dialog or menu
	/// takes.
	/// </summary>
	static class Game
	{
		public static Entity player { get { return AppMain.player; } }

		/// <summary>
		/// Starts the program afresh, from no save unless keepSave.
		/// </summary>
		public static World Start(bool keepSave = false)
		{
			Environment.SetEnvironmentVariable("GHOST_ADDRESS", "127.0.0.1");
			if (!keepSave && File.Exists("/Documents/save0.dat"))
				File.Delete("/Documents/save0.dat");
			Console.SetOut(new StringWriter());
			AppMain.Initialize();
			return AppMain.world;
		}

		public static IEnumerable<string> N(int n, string line = "")
		{
			return Enumerable.Repeat(line, n);
		}

		/// <summary>
		/// Runs the frames and returns what the program printed meanwhile.
		/// </summary>
		public static string Play(params IEnumerable<string>[] parts)
		{
			var input = new StringReader(string.Join("\n", parts.SelectMany(p => p)) + "\n");
			var output = new StringWriter();
			Console.SetIn(input);
			Console.SetOut(output);
			while (input.Peek() != -1) {
				SystemEvents.CheckEvents();
				AppMain.Update();
				AppMain.Render();
			}
			return output.ToString();
		}

		public static IEnumerable<string> Lines(params string[] lines)
		{
			return lines;
		}

		/// <summary>
		/// Loads a stage and runs its countdown out.
		/// </summary>
		public static World Enter(int level)
		{
			AppMain.world.loadLevel(level);
			Play(N(182));
			return AppMain.world;
		}

		public static Entity With<T>(List<Entity> list)
		{
			return list.First(e => e.mind.Any(b => b is T));
		}

		/// <summary>
		/// Puts the player on the stage's cart, then at its exit, and enters it; the lines after
		/// answer the screens that follow.
		/// </summary>
		public static string Finish(params string[] after)
		{
			var w = AppMain.world;
			var cart = w.collectables.First(e => e.collectValue == CollectsBehaviour.COLLECT_SD);
			AppMain.player.x = cart.x;
			AppMain.player.y = cart.y;
			Play(N(2));
			AppMain.player.x = w.endx;
			AppMain.player.y = w.endy;
			return Play(Lines("Triangle"), after);
		}
	}
}
