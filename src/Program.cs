/*
 * Entry point: reads the command-line flags, optionally waits for other setup windows, and then
 * runs ProviderForm as the main form.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Serialization;

namespace CellularDataSetup {
	static class Program {
		[DllImport("coredll.dll", EntryPoint = "FindWindowW", SetLastError = true)]
		private static extern IntPtr FindWindowCE(string lpClassName, string lpWindowName);

		public static bool Import = false;
		public static bool Startup = false;

		[MTAThread]
		static void Main(string[] args) {
			foreach(string arg in args) {
				if(arg == "Import") {
					Program.Import = true;
				} else if(arg == "Startup") {
					Program.Startup = true;
					// On Startup, if a TSetup window is open, waits for it to close. It then gives
					// a WELCOME window up to 500 short polls to appear and waits for that to close
					// too, so this program's form comes up only after both are gone.
					if(IntPtr.Zero != FindWindowCE(null, "TSetup")) {
						Cursor.Current = Cursors.Default;
						while(IntPtr.Zero != FindWindowCE(null, "TSetup")) {
							Thread.Sleep(250);
						}
						int MAX_WAIT_BEFORE_WELCOME_500MS = 500; // Wait a maximum of 5s before starting
						while(IntPtr.Zero == FindWindowCE("WELCOME", null) && MAX_WAIT_BEFORE_WELCOME_500MS-- > 0) {
							Thread.Sleep(10);
						}
						while(IntPtr.Zero != FindWindowCE("WELCOME", null)) {
							Thread.Sleep(250);
						}
						Cursor.Current = Cursors.WaitCursor;
					}
				}
			}

			Application.Run(new ProviderForm());
		}
	}
}
