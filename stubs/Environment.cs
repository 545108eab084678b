// Stand-in for the PSM SDK (Sce.PlayStation.Core.Environment): the host's folders, and one line of
// standard input a frame as the buttons held and the text typed into a dialog.
using System;
using System.IO;
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.Core.Environment
{
	public enum TextInputMode { Url }

	public enum CommonDialogState { None, Running, Finished }

	public enum CommonDialogResult { OK, Canceled }

	public static class SystemEvents
	{
		internal static TextInputDialog dialog;

		/// <summary>
		/// Reads one input line: the text for an open dialog, else the names of the buttons held
		/// this frame. The program ends with 0 at the end of input.
		/// </summary>
		public static void CheckEvents() {
			string line = Console.In.ReadLine();
			if (line == null)
				System.Environment.Exit(0);
			if (dialog != null) {
				dialog.Type(line);
				dialog = null;
				return;
			}
			GamePad.last = GamePad.held;
			GamePad.held = 0;
			foreach (string name in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				GamePad.held |= Enum.Parse<GamePadButtons>(name, true);
		}

		/// <summary>
		/// Lays out the folders as on the device: /Application is the program's folder,
		/// /Documents is writable, and the current folder is /.
		/// </summary>
		internal static void Mount() {
			var link = new DirectoryInfo("/Application");
			if (link.LinkTarget != null)
				File.Delete(link.FullName);
			if (!link.Exists)
				Directory.CreateSymbolicLink("/Application", AppContext.BaseDirectory);
			Directory.CreateDirectory("/Documents");
			Directory.SetCurrentDirectory("/");
		}
	}

	/// <summary>
	/// While open, the next input line is what the user types: an empty line keeps the offered
	/// text, "&lt;cancel&gt;" cancels, anything else replaces the text.
	/// </summary>
	public class TextInputDialog
	{
		public const string CancelLine = "<cancel>";

		public string Text = "";
		public TextInputMode Mode;
		public CommonDialogState State = CommonDialogState.None;
		public CommonDialogResult Result;

		public void Open() {
			State = CommonDialogState.Running;
			SystemEvents.dialog = this;
			Console.WriteLine("dialog: " + Text);
		}

		internal void Type(string line) {
			if (line == CancelLine) {
				Result = CommonDialogResult.Canceled;
			} else {
				if (line != "")
					Text = line;
				Result = CommonDialogResult.OK;
			}
			State = CommonDialogState.Finished;
		}
	}
}
