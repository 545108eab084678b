/*
 * Draws a floating label above a level-select entity while the player overlaps it and no face
 * overlay is showing. Levels 21 to 23 show a name. Other levels show "Level world-stage" with four
 * stages per world, plus the three stored times for that level. Positions are converted to screen
 * space by subtracting the world offsets.
 */
using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace PlatformerPrototype
{
		
	
	public class LevelTimesRenderer : Renderer
	{
		
		private static Vector4 red = new Vector4(1.0f,0.5f,0.5f,1.0f);
		private static Vector4 green = new Vector4(0.5f,1.0f,0.5f,1.0f);
		private static Vector4 blue = new Vector4(0.5f,0.5f,1.0f,1.0f);
		int level;
		public LevelTimesRenderer (int level)
		{
			this.level = level;
		}
		
		void drawTime(long ms, float x, float y, Vector4 v){
			
			// Times of 9999999 ms or more show as a white placeholder.
			if (ms >= 9999999) {
				AppMain.th.drawCenter("--:--", (int)x, (int)y, Vector4.One, AppMain.scene);
				return;
			}
			
			// A time equal to the par time is shown in red, whatever colour was passed in.
			if (ms==GameState.parTimes[level]) {
				v = red;
			}
			AppMain.th.drawCenter(timeString(ms), (int)x, (int)y, v, AppMain.scene);
		}
		
		/// <summary>
		/// Formats milliseconds as seconds, then hundredths padded to two digits. For example,
		/// 12345 gives "12:34" and 5070 gives "5:07".
		/// </summary>
		public static string timeString(long ms){
			long seconds = ms / 1000;			
			long remainder = ((ms - seconds*1000)/10);						
			return ""+seconds+":"+(remainder<10?"0":"")+remainder;
		}
		#region Renderer implementation
		public void draw (Entity e, World w)
		{
			int height = 94;
			
			if (w.faceShowing) return;
			
			if (e.instersects(w.player)) {	
				if (level == 21) {
					AppMain.th.drawCenter("Random Challenge", (int)(-w.xoffset+e.x), (int)(-w.yoffset+e.y)-44, blue, AppMain.scene);
					return;
				}										
				if (level == 22) {
					AppMain.th.drawCenter("Random Swing", (int)(-w.xoffset+e.x), (int)(-w.yoffset+e.y)-44, blue, AppMain.scene);
					return;
				}				
				if (level == 23) {
					AppMain.th.drawCenter("Changing Room", (int)(-w.xoffset+e.x), (int)(-w.yoffset+e.y)-44, blue, AppMain.scene);
					return;
				}
				
				// Four stages per world; for example, level 5 gives world 2, stage 2.
				int l = level/4 + 1;
				int s = level % 4 + 1;
				
				AppMain.th.drawCenter("Level "+l+"-"+s, (int)(-w.xoffset+e.x), (int)(-w.yoffset+e.y)-height-24, blue, AppMain.scene);				
				
				// The first time is green once par has been beaten and red before that.
				drawTime(w.gameState.levelTimes[level, 0], -w.xoffset+e.x, -w.yoffset+e.y-height, (w.gameState.levelData[level, GameState.HAS_BEAT_PAR])?green:red);
				drawTime(w.gameState.levelTimes[level, 1], -w.xoffset+e.x, -w.yoffset+e.y-height+16, Vector4.One);
				drawTime(w.gameState.levelTimes[level, 2], -w.xoffset+e.x, -w.yoffset+e.y-height+32, Vector4.One);
				
			}
		}
		#endregion
	}
}
