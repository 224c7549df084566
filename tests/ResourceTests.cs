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
				TestData.WhenShown<MainForm>(f => f.Close());
				main.ShowDialog();
				Assert.Equal("Network Connections", main.Text);
			}
			using (AboutForm about = new AboutForm()) {
				TestData.WhenShown<AboutForm>(f => f.Close());
				about.ShowDialog();
				Assert.Equal("About", about.Text);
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
