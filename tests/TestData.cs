using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CellularDataSetup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CellularDataSetup.Tests {
	/// <summary>Files and state that the tests start from.</summary>
	static class TestData {
		public static readonly string AppDir = Path.GetDirectoryName(typeof(AppData).Assembly.Location);

		public const string Carriers = @"<serviceproviders version=""2"">
  <location name=""East"">
    <provider name=""Acme Mobile"">
      <plan name=""Picture Messaging"" apn=""mms.acme"" username=""u"" password=""p"" />
      <plan name=""Web"" apn=""web.acme"" typical=""yes"" />
    </provider>
    <provider name=""Verizon""><plan name=""Dial"" phone=""#777"" typical=""yes"" csp=""CM_PPPEntries"" /></provider>
  </location>
  <location name=""West"">
    <provider name=""Acme Mobile""><plan name=""Web"" apn=""west.acme"" typical=""yes"" /></provider>
  </location>
</serviceproviders>";

		/// <summary>
		/// Removes the provider files, the config file and the connection manager's store, then
		/// imports the carrier file as `./start Import` does.
		/// </summary>
		public static void Reset() {
			foreach (string f in Directory.GetFiles(AppDir, "ServiceProviders2*.xml")) File.Delete(f);
			File.Delete(Path.Combine(AppDir, "ConfigManagerStore.xml"));
			Directory.CreateDirectory("/SystemPart");
			File.Delete(AppData.ConfigFile);
			AppData.CurrentConfig = new AppConfig();
			File.WriteAllText(Path.Combine(AppDir, "ServiceProviders.xml"), Carriers);
			AppData.ImportServiceProviders();
			AppData.SaveServiceProviders();
		}

		public static ConnectionSetup Connection(string name) {
			return AppData.FindConnectionSetupByName(name);
		}

		/// <summary>Runs act on the first open form of type T that is shown after the given milliseconds.</summary>
		public static Timer WhenShown<T>(Action<T> act, int after = 200) where T : Form {
			Timer timer = new Timer();
			timer.Interval = after;
			timer.Tick += delegate {
				foreach (Form f in Application.OpenForms) {
					if (f is T && f.Visible) {
						timer.Stop();
						act((T)f);
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>
		/// Closes every message box that opens while the returned timer runs, by its button named
		/// answer where it has one, and adds the message's text to shown.
		/// </summary>
		public static Timer CloseMessageBoxes(string answer = null, List<string> shown = null) {
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach (Form f in Application.OpenForms) {
					if (f.GetType().Assembly == typeof(Form).Assembly && f.Visible) {
						// Mono's message box keeps its text in this field.
						if (shown != null) shown.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
						foreach (Control c in f.Controls) {
							if (c is Button && c.Text == answer) { ((Button)c).PerformClick(); return; }
						}
						f.Close();
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		public static T Find<T>(Form form, string name) where T : Control {
			return (T)form.Controls.Find(name, true)[0];
		}
	}
}
