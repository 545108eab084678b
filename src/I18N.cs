/*
 * Looks up UI text by index: each constant is a zero-based line number in
 * /Application/resources/strings.txt. The file is read in full on the first getString call.
 */
using System;
using System.IO;

namespace PlatformerPrototype
{
	public class I18N
	{
		/// <summary>
		/// Null until the first load; after that it holds one entry per line of the file.
		/// </summary>
		private static string[] strings=null;
		

		//loading and title screen
		public const int LOADING=0;
		public const int JALSANEX_PRESENTS=1;
		
		public const int PRESS_START=2;
		
		public const int GET_ALL_CARTS=3;
		public const int GET_ALL_PAGES=4;
		
		//pause menu
		public const int PAUSED=5;
		public const int PAUSED_CONTINUE=6;
		public const int PAUSED_QUIT_LEVEL=7;
		public const int PAUSED_QUIT_GAME=8;
		
		//savegame menu
		public const int SAVE_LOAD=9;
		public const int SAVE_CANCEL=10;
		public const int SAVE_DELETE=11;
		
		//hub
		public const int HUB_FIRST_TIME=12;
		public const int HUB_WISE_CRACK=13;
			
		public const int TUTORIAL=33;
		public const int LEVEL_COMPLETE=34;
		public const int INTRO_PAGE_0=35;
		
		public const int DEAD_RETRY=53;
		public const int DEAD_QUIT=54;
		public const int PAUSED_RESTART_LEVEL=55;
		
		public const int PAUSED_GLITCH=56;
		public const int PAUSED_FULL=57;
		public const int PAUSED_LOW=58;
		public const int PAUSED_OFF=59;
		
		public const int CREDITS_PAGE_0=60;
		
		public const int CREDITS_TITLE=70;
		public const int CREDITS_CREDITS=71;
		public const int CREDITS_NAME=72;
		
		public const int WHERE_HAVE_YOU_BEEN=73;
		
		public const int PAUSED_MUSIC=83;
		public const int PAUSED_SCAN_LINES=84;
		public const int PAUSED_ON=85;
		public const int PAUSED_SHOW_CREDITS=86;
		
		public const int BUILDING=87;
		public const int BOSS_PAGE_0=88;

		
		
		static void load(){
			strings=File.ReadAllLines("/Application/resources/strings.txt");
			for(int i=0;i<strings.Length;i++){
				// A literal backslash-n in the file becomes a real newline, so one file line can
				// hold multi-line text.
				strings[i]=strings[i].Replace("\\n","\n");
			}
		}
		public static string getString(int num){
			if(strings==null)load();
			// An index past the last line throws IndexOutOfRangeException; lines between
			// constants, such as 14 to 32, can be reached only by raw number.
			return strings[num];
		}
	}
}
