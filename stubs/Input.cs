// Stand-in for the PSM SDK (Sce.PlayStation.Core.Input): the buttons held in this frame and the
// last, as SystemEvents.CheckEvents reads them.
using System;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1, Up = 2, Right = 4, Down = 8,
		Square = 16, Cross = 32, Circle = 64, Triangle = 128,
		L = 256, R = 512, Start = 1024, Select = 2048
	}

	public static class GamePad
	{
		internal static GamePadButtons held, last;
	}
}
