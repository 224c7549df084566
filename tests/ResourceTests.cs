/*
 * Three tests check that the app's forms, help page and resource strings are in place. The form
 * test resets the stored files through TestData, then opens MainForm and AboutForm modally, one
 * after the other, each closed by a timer. It then checks their titles and the XML file version
 * label.
 */
using System.IO;
using System.Windows.Forms;
using CellularDataSetup;
using CellularDataSetup.Properties;
using Xunit;

namespace CellularDataSetup.Tests {
	public class ResourceTests {
		[Fact]
		public void MainFormAndAboutFormOpenWithTheirResources() {
			TestData.Reset();
			AppData.CurrentConfig.Provider = "Acme Mobile";
			AppData.CurrentConfig.Plan = "Acme Mobile-East";
			using (MainForm main = new MainForm()) {
				// The timer must be started before ShowDialog, which blocks until the form closes;
				// without it the test would hang.
				TestData.WhenShown<MainForm>(f => f.Close());
				main.ShowDialog();
				Assert.Equal("Network Connections", main.Text);
			}
			// Set before AboutForm is built, so the label can show 7.7 once the form opens.
			AppData.theServiceProvidersFile.Version = "7.7";
			using (AboutForm about = new AboutForm()) {
				TestData.WhenShown<AboutForm>(f => f.Close());
				about.ShowDialog();
				Assert.Equal("About", about.Text);
				Assert.Equal("7.7", TestData.Find<Label>(about, "lblXmlFileVersion").Text);
			}
		}

		[Fact]
		public void HelpPageBesideTheExeHoldsEveryBookmark() {
			string page = File.ReadAllText(Path.Combine(TestData.AppDir, "CellStartHelp.htm"));
			foreach (string mark in new[] { "SelectProvider", "PhoneInfo", "NetworkConnections", "EditProviders", "EditAProvider", "EditPlan", "EditConnection", "ConfigBands" }) {
				// Each bookmark must appear as a name="..." attribute in the page beside the
				// assembly.
				Assert.Contains("name=\"" + mark + "\"", page);
			}
		}

		[Fact]
		public void EveryResourceStringTheCodeReadsIsThere() {
			foreach (string s in new[] { Resources.MissingCellstartConnection, Resources.CellStartAutoPickError, Resources.NCAutoPickError,
				Resources.DefaultConnMissConf, Resources.DefaultConnNotSame, Resources.ClickFix, Resources.Disclaimer }) {
				Assert.False(string.IsNullOrEmpty(s));
			}
		}
	}
}
